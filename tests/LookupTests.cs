/*
 * Tests the plug-in's three lookup buttons, each on a new database. Each test logs on, adds
 * records linked in different ways, opens a detail view and clicks a lookup. It then asserts which
 * names land in the host's current list and that the matching list view is shown. The last test
 * covers a lookup that finds nothing: it must show one dialog and leave both the list and the view
 * as they were.
 */
using System;
using Act.UI.Companies.Views;
using Act.UI.Groups.Views;
using Act.UI.OpportunityView;
using Xunit;

namespace NoAssociatedContacts.Tests
{
    public class LookupTests : HostTest
    {
        [Fact]
        public void CompanyLookupListsOnlyTheCompanyWithNoContacts()
        {
            LogOn();
            var byColumn = Insert("COMPANY", "By column");
            // Ann links the company through her own row's company column. Bob's row has no company
            // value and links only through COMPANY_CONTACT, so both companies count as having
            // contacts.
            Insert("CONTACT", "Ann", byColumn);
            var byTable = Insert("COMPANY", "By table");
            Insert("COMPANY_CONTACT", byTable, Insert("CONTACT", "Bob", DBNull.Value));
            Insert("COMPANY", "Alone");
            App.ShowView(new CompanyDetailView());

            Click("Company");

            Assert.Equal(new[] { "Alone" }, Names(App.ApplicationState.CurrentCompanyList));
            Assert.IsType<CompanyListView>(App.CurrentView);
        }

        [Fact]
        public void GroupLookupSkipsGroupsWithSubgroupsCriteriaOrContacts()
        {
            LogOn();
            // Only having subgroups rules a group out. So "Parent" is skipped, while "Subgroup" is
            // expected in the result even though it has a parent.
            Insert("TBL_GROUP", "Subgroup", Insert("TBL_GROUP", "Parent", DBNull.Value));
            Insert("GROUP_CRITERIA", Insert("TBL_GROUP", "With criteria", DBNull.Value), "State = CA");
            Insert("GROUP_CONTACT", Insert("TBL_GROUP", "With contact", DBNull.Value),
                Insert("CONTACT", "Ann", DBNull.Value));
            Insert("TBL_GROUP", "Empty", DBNull.Value);
            App.ShowView(new GroupDetailView());

            Click("Group");

            Assert.Equal(new[] { "Empty", "Subgroup" }, Names(App.ApplicationState.CurrentGroupList));
            Assert.IsType<GroupListView>(App.CurrentView);
        }

        [Fact]
        public void OpportunityLookupSkipsTheOneWithAContact()
        {
            LogOn();
            Insert("CONTACT_OPPORTUNITY", Insert("CONTACT", "Ann", DBNull.Value), Insert("OPPORTUNITY", "With contact"));
            Insert("OPPORTUNITY", "Alone");
            App.ShowView(new OpportunityDetailView());

            Click("Opportunity");

            Assert.Equal(new[] { "Alone" }, Names(App.ApplicationState.CurrentOpportunityList));
            Assert.IsType<OpportunityListView>(App.CurrentView);
        }

        [Fact]
        public void LookupThatFindsNothingShowsItsMessageAndKeepsTheList()
        {
            LogOn();
            var linked = Insert("COMPANY", "Linked");
            Insert("CONTACT", "Ann", linked);
            // This list holds only a company the lookup would never pick, so Assert.Same below
            // shows the lookup did not replace it.
            var before = App.ActFramework.Companies.GetCompaniesByID(null, new[] { linked });
            App.ApplicationState.CurrentCompanyList = before;
            App.ShowView(new CompanyDetailView());

            // The dialog closer is armed before the click, so its timer is already running when
            // the message form opens.
            CloseNextDialog();
            Click("Company");

            Assert.Equal(1, ClosedDialogs);
            Assert.Same(before, App.ApplicationState.CurrentCompanyList);
            Assert.IsType<CompanyDetailView>(App.CurrentView);
        }
    }
}
