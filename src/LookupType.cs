/*
 * Names the four kinds of record a lookup can target.
 */
namespace NoAssociatedContacts;

public enum LookupType
{
    Contact,
    Company,
    Group,
    Opportunity
}
