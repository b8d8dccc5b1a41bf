/*
 * Fixes what the static Parser helpers return for typed values, booleans, GUIDs, numbers, exact
 * dates and text. Each case covers ordinary input as well as DBNull, null or unparsable text, and
 * names the fallback expected.
 */
using System;
using Xunit;

namespace NoAssociatedContacts.Tests
{
    public class ParserTests
    {
        [Fact]
        public void SetRecordValueReadsByTypeName()
        {
            Assert.Null(Parser.SetRecordValue(DBNull.Value, "Character", 0));
            // Getting "abc" from " abcdef" with length 4 means the text is cut to four characters,
            // " abc", before the space is trimmed. Trimming first would give "abcd".
            Assert.Equal("abc", Parser.SetRecordValue(" abcdef", "Character", 4));
            Assert.Equal(12.5m, Parser.SetRecordValue("$12.50", "Currency", 0));
            Assert.Equal(new DateTime(2024, 1, 31), ((DateTimeReturn)Parser.SetRecordValue("20240131", "Date", 0)!).DateTimeValue);
            Assert.Equal(42, Parser.SetRecordValue("42", "Number", 0));
            // "Tinyint" yields a short, and 300 fits even though it exceeds a byte.
            Assert.Equal((short)300, Parser.SetRecordValue("300", "Tinyint", 0));
            Assert.Equal(true, Parser.SetRecordValue("yes", "Yes/No", 0));
            // An unknown type name falls back to the value's text, so 12 comes back as "12".
            Assert.Equal("12", Parser.SetRecordValue(12, "Unknown type", 0));
        }

        [Fact]
        public void BoolWordsAreReadWithoutCaseAndAnythingElseIsFalse()
        {
            foreach (var word in new[] { "true", "YES", "1", "t", "Y" })
            {
                Assert.True(Parser.GetBoolValue(word));
            }

            // "2" is false, so only the listed words count, and any other number is not read as
            // true.
            foreach (var word in new object[] { "false", "No", "0", "2", DBNull.Value })
            {
                Assert.False(Parser.GetBoolValue(word));
            }
        }

        [Fact]
        public void GuidsFromBadTextOrNullAreEmpty()
        {
            var id = Guid.NewGuid();
            // The braced form parses, and a boxed Guid is passed through unchanged.
            Assert.Equal(id, Parser.GetGuid("{" + id + "}"));
            Assert.Equal(id, Parser.GetGuid((object)id));
            Assert.Equal(Guid.Empty, Parser.GetGuid(""));
            Assert.Equal(Guid.Empty, Parser.GetGuid("not a guid"));
            Assert.Equal(Guid.Empty, Parser.GetGuid((string?)null));
            Assert.Equal(Guid.Empty, Parser.GetGuid((object?)null));
            Assert.Equal(Guid.Empty, Parser.GetGuid((object)DBNull.Value));
        }

        [Fact]
        public void NumbersFallBackToTheirDefaults()
        {
            Assert.Equal(1234.5m, Parser.GetDecimal("$1234.50"));
            Assert.Equal(0m, Parser.GetDecimal("ten"));
            Assert.Equal(0m, Parser.GetDecimal(DBNull.Value));
            // "3.5" is not a whole number, so the given default 7 comes back rather than a rounded
            // 3 or 4.
            Assert.Equal(7, Parser.GetIntValue("3.5", 7));
            Assert.Equal(7, Parser.GetIntValue(null!, 7));
            // 70000 is above the short maximum of 32767, so the fallback 0 is returned.
            Assert.Equal(0, Parser.GetTinyIntValue("70000"));
        }

        [Fact]
        public void ExactDatesNeedCompactText()
        {
            var date = Parser.GetDateValueExact("20240131");
            Assert.True(date.IsValidDateTime);
            Assert.Equal(new DateTime(2024, 1, 31), date.DateTimeValue);

            // The dashed form fails the exact compact pattern. The result is marked invalid but
            // still carries the fixed fallback date asserted below, not a default DateTime.
            var bad = Parser.GetDateValueExact("2024-01-31");
            Assert.False(bad.IsValidDateTime);
            Assert.Equal(new DateTime(1980, 1, 1), bad.DateTimeValue);
        }

        [Fact]
        public void TextHelpers()
        {
            // Only the digits are kept: the 14 characters of "(555) 123-4567" become 10.
            Assert.Equal("5551234567", Parser.GetRawPhoneNumber("(555) 123-4567"));
            Assert.Equal("Acme Corp", Parser.ToTitleCase("ACME CORP"));
            // The ampersand becomes a space and the outer spaces are trimmed, while the dot is
            // kept. Null gives an empty string.
            Assert.Equal("a b.c", Parser.CleanInput(" a&b.c "));
            Assert.Equal("", Parser.CleanInput(null));
            Assert.Equal("abc", Parser.GetCorrectedString("abcdef", 3));
            // A length of 0 cuts nothing, so only the spaces are trimmed.
            Assert.Equal("abcdef", Parser.GetCorrectedString(" abcdef ", 0));
            Assert.Equal("", Parser.GetCorrectedString(DBNull.Value, 3));
        }
    }
}
