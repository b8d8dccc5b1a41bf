using System;
using Act.UI.Companies.Views;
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
            Insert("CONTACT", "Ann", byColumn);
            var byTable = Insert("COMPANY", "By table");
            Insert("COMPANY_CONTACT", byTable, Insert("CONTACT", "Bob", DBNull.Value));
            Insert("COMPANY", "Alone");
            App.ShowView(new CompanyDetailView());

            Click("Company");

            Assert.Equal(new[] { "Alone" }, Names(App.ApplicationState.CurrentCompanyList));
            Assert.IsType<CompanyListView>(App.CurrentView);
        }
    }
}
