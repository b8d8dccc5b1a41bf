// The start: plays the host's part on the stand-in in stubs/Act, and no more. It fills a demo
// database, loads the plug-in, logs on, clicks the plug-in's buttons on each kind's views and
// prints what the host holds after each step.
using System;
using System.Data;
using System.IO;
using System.Linq;
using Act.Shared.Collections;
using Act.UI;
using Act.UI.Companies.Views;
using Act.UI.Core;
using Act.UI.Groups.Views;
using Act.UI.OpportunityView;
using NoAssociatedContacts;

namespace Example
{
    internal static class Program
    {
        /// <summary>
        /// Making this object also sets ActApplication.Instance. Each view finds its toolbar
        /// through Instance, so this object must exist before any view's GetCommandBarCollection is
        /// called.
        /// </summary>
        private static readonly ActApplication App = new ActApplication();

        private static void Main()
        {
            var databaseFile = Path.Combine(Path.GetTempPath(), "NoAssociatedContacts-demo.db");
            // Each run starts from an empty file; deleting a file that is not there does not
            // throw.
            File.Delete(databaseFile);
            // The database is opened before logon so the demo rows can be inserted. OpenDatabase
            // also runs schema.sql to make the tables; without it, Insert would have no connection
            // string.
            App.ActFramework.OpenDatabase(databaseFile);
            FillDemoDatabase();

            // The plug-in is loaded before LogOn, so whatever it attaches to AfterLogon, which
            // LogOn raises, is in place when the user logs on.
            new NoAssociatedContactsPlugin().OnLoad(App);
            App.LogOn(databaseFile, true);
            Console.WriteLine("Logged on with the delete right.");

            // The current list is passed as a getter because the lookup click replaces it, and
            // reading it earlier would give the old list. The table and name column are used only
            // for the printout after the delete.
            Run(new CompanyListView(), "Company", () => App.ApplicationState.CurrentCompanyList, "COMPANY", "COMPANY");
            Run(new GroupListView(), "Group", () => App.ApplicationState.CurrentGroupList, "TBL_GROUP", "NAME");
            Run(new OpportunityListView(), "Opportunity", () => App.ApplicationState.CurrentOpportunityList,
                "OPPORTUNITY", "OPPORTUNITY_NAME");

            Console.WriteLine();
            App.ShowView(new CompanyDetailView());
            Console.WriteLine("Opened the company detail view; its toolbar: " + Toolbar("CompanyDetailView"));
            // Passing null unloads the detail view and raises ViewUnloaded. The next line then
            // shows what is left on that bar once its view is gone.
            App.ShowView(null);
            Console.WriteLine("Closed it; its toolbar: " + Toolbar("CompanyDetailView"));

            App.LogOff();
            Console.WriteLine("Logged off.");
        }

        private static void Run(ActView listView, string tool, Func<EntityList> currentList, string table, string nameColumn)
        {
            // The class name is also the name of the Explorer bar that serves as this view's
            // toolbar, so the same string feeds Toolbar below.
            var view = listView.GetType().Name;
            Console.WriteLine();
            App.ShowView(listView);
            Console.WriteLine("Opened the " + view + "; its toolbar: " + Toolbar(view));

            Click(tool);
            Console.WriteLine("Looked up: the current list holds " + string.Join(", ", currentList().Select(e => e.Name)));
            // CurrentView is printed because the lookup may have shown a new list view in place of
            // the one opened above.
            Console.WriteLine("The " + App.CurrentView.GetType().Name + "'s toolbar: " + Toolbar(view));

            // By the rules the lookup tests check, the company lookup picks Initech and Umbrella.
            // Acme has a contact through that contact's own row, and Globex has one through
            // COMPANY_CONTACT. So Acme and Globex are what the database still prints.
            Click(tool + "Delete");
            Console.WriteLine("Deleted the current list; the database still holds " + string.Join(", ",
                App.ActFramework.Query("SELECT " + nameColumn + " FROM " + table).Rows.Cast<DataRow>().Select(r => r[0])));
        }

        private static void Click(string tool)
        {
            // The tool is the last path segment, such as "Company" or "CompanyDelete". The button
            // is found by this whole command on the current view's first bar, and PerformClick
            // does nothing while the button is disabled.
            var command = AppInfo.ButtonURIDomain + "://" + AppInfo.ButtonToolname + "/Tools/" + tool;
            ((CommandBarButton)App.CurrentView.GetCommandBarCollection()[0].ControlCollection[command]).PerformClick();
        }

        private static string Toolbar(string view)
        {
            // Indexing the bar by name adds an empty bar for a view not seen before, which then
            // prints "(empty)". Controls that are not buttons are left out.
            var captions = App.Explorer.CommandBarCollection[view].ControlCollection.OfType<CommandBarButton>()
                .Select(button => "[" + button.Caption + "]").ToArray();
            return captions.Length > 0 ? string.Join(" ", captions) : "(empty)";
        }

        private static void FillDemoDatabase()
        {
            // Ann's third value, the company column, is empty. Bob's row below carries Acme's ID
            // instead, while Globex gets Ann only through the COMPANY_CONTACT link row.
            var ann = Insert("CONTACT", "Ann Lee", DBNull.Value);
            Insert("CONTACT", "Bob Ray", Insert("COMPANY", "Acme"));
            Insert("COMPANY_CONTACT", Insert("COMPANY", "Globex"), ann);
            Insert("COMPANY", "Initech");
            Insert("COMPANY", "Umbrella");

            // Customers is inserted first and becomes the parent of Prospects, so Customers has a
            // subgroup.
            Insert("TBL_GROUP", "Prospects", Insert("TBL_GROUP", "Customers", DBNull.Value));
            Insert("GROUP_CRITERIA", Insert("TBL_GROUP", "West Coast", DBNull.Value), "State = CA");
            Insert("GROUP_CONTACT", Insert("TBL_GROUP", "Newsletter", DBNull.Value), ann);
            Insert("TBL_GROUP", "Old Leads", DBNull.Value);

            Insert("CONTACT_OPPORTUNITY", ann, Insert("OPPORTUNITY", "Big Deal"));
            Insert("OPPORTUNITY", "Stale Bid");
            Insert("OPPORTUNITY", "Lost Quote");
        }

        /// <summary>
        /// Adds a row. Values that begin with a name are a new record and get a new ID first.
        /// Returns the row's first value.
        /// </summary>
        private static Guid Insert(string table, params object[] values)
        {
            var id = Guid.NewGuid();
            // For example, Insert("COMPANY", "Acme") writes {new ID, "Acme"} and returns the new
            // ID. Insert("COMPANY_CONTACT", globexId, annId) writes the values as given and
            // returns globexId. The first value must be a string or a Guid, or the cast below
            // throws.
            var row = values[0] is string ? new object[] { id }.Concat(values).ToArray() : values;
            App.ActFramework.Insert(table, row);
            return (Guid)row[0];
        }
    }
}
