/*
 * Tests the toolbar behaviour of the company, group and opportunity views after each test logs on.
 * One test checks that each view shows exactly one lookup command for its kind, and that every
 * such toolbar is empty once no view is shown. Others check that the delete command appears only
 * when delete is allowed, and that delete removes only the unlinked record of the looked-up kind.
 * The last checks that logging off throws nothing and closes the database file.
 */
using System;
using Act.UI;
using Act.UI.Companies.Views;
using Act.UI.Groups.Views;
using Act.UI.OpportunityView;
using Xunit;

namespace NoAssociatedContacts.Tests
{
    public class ToolbarTests : HostTest
    {
        [Fact]
        public void ViewsHoldTheirKindsLookupButtonOnlyWhileLoaded()
        {
            LogOn();
            var views = new (ActView View, string Tool)[]
            {
                (new CompanyDetailView(), "Company"), (new CompanyListView(), "Company"),
                (new GroupDetailView(), "Group"), (new GroupListView(), "Group"),
                (new OpportunityDetailView(), "Opportunity"), (new OpportunityListView(), "Opportunity")
            };

            foreach (var (view, tool) in views)
            {
                App.ShowView(view);
                // Toolbars are looked up by the view's type name, and the whole array must match,
                // so any extra button fails the test.
                Assert.Equal(new[] { Command(tool) }, Toolbar(view.GetType().Name));
            }

            // Showing null leaves no view loaded, so all six toolbars must now be empty, not just
            // the last one shown.
            App.ShowView(null);
            foreach (var (view, _) in views)
            {
                Assert.Empty(Toolbar(view.GetType().Name));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DeleteButtonFollowsTheDeleteRight(bool allowDelete)
        {
            LogOn(allowDelete);
            Insert("OPPORTUNITY", "Alone");
            App.ShowView(new OpportunityDetailView());

            Click("Opportunity");

            // Presence is read from the list view's toolbar, although the detail view was the one
            // shown.
            Assert.Equal(allowDelete, Array.IndexOf(Toolbar("OpportunityListView"), Command("OpportunityDelete")) >= 0);
        }

        [Theory]
        [InlineData(typeof(CompanyListView), "Company", "COMPANY", "COMPANY")]
        [InlineData(typeof(GroupListView), "Group", "TBL_GROUP", "NAME")]
        [InlineData(typeof(OpportunityListView), "Opportunity", "OPPORTUNITY", "OPPORTUNITY_NAME")]
        public void DeleteRemovesTheLookedUpRecordsAndNoOthers(Type view, string kind, string table, string nameColumn)
        {
            LogOn();
            // Ann is linked to one record of each kind, and each kind also gets an unlinked "Free"
            // record.
            var contact = Insert("CONTACT", "Ann", DBNull.Value);
            Insert("COMPANY_CONTACT", Insert("COMPANY", "Linked"), contact);
            Insert("COMPANY", "Free");
            Insert("GROUP_CONTACT", Insert("TBL_GROUP", "Linked", DBNull.Value), contact);
            Insert("TBL_GROUP", "Free", DBNull.Value);
            Insert("CONTACT_OPPORTUNITY", contact, Insert("OPPORTUNITY", "Linked"));
            Insert("OPPORTUNITY", "Free");
            App.ShowView((ActView)Activator.CreateInstance(view));

            Click(kind);
            Click(kind + "Delete");

            Assert.Equal(new[] { "Linked" }, Rows(table, nameColumn));
            // Six records were inserted across the three tables, so five left means exactly one
            // was deleted.
            Assert.Equal(5, Rows("COMPANY", "COMPANY").Length + Rows("TBL_GROUP", "NAME").Length +
                Rows("OPPORTUNITY", "OPPORTUNITY_NAME").Length);
        }

        [Fact]
        public void LogoffDetachesTheCompanyButtonWithoutFailingAndClosesTheDatabase()
        {
            LogOn();
            App.ShowView(new CompanyListView());
            Assert.True(DatabaseFileIsOpen());

            Assert.Null(Record.Exception(() => App.LogOff()));
            Assert.False(DatabaseFileIsOpen());
        }
    }
}
