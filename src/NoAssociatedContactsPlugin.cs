/*
 * Adds toolbar buttons to Act! company, group and opportunity views that find records with no
 * associated contacts and load them as the current list. It also adds delete buttons to the list
 * views after such a search. OnLoad only subscribes to application events; the buttons and the OLE
 * DB connection are created at each logon, after the current user's delete permission is read.
 * Company and opportunity searches run SQL through OleDbManager and turn the returned IDs into
 * entity lists, while the group search runs inside ProcessLookupForm. After every search and every
 * view load, RefreshToolbarButtons adds the search button to the current view's toolbar and adds
 * or removes the delete button according to the static ShowDelete flags and the permission flags;
 * ACTAPP_ViewUnloaded takes them off again.
 */
using System;
using System.Windows.Forms;
using Act.Framework.Companies;
using Act.Framework.Lookups;
using Act.Framework.Opportunities;
using Act.Shared.Collections;
using Act.UI;
using Act.UI.Core;
using Act.UI.Groups.Views;
using Act.UI.OpportunityView;
using NoAssociatedContacts.Properties;
using static NoAssociatedContacts.AppInfo;

namespace NoAssociatedContacts
{
    public partial class NoAssociatedContactsPlugin : IPlugin

    {
        public NoAssociatedContactsPlugin()
        {
        }

        /// <summary>
        /// Application context received in OnLoad; every handler reaches the framework, the
        /// explorer's command bars and the current view through it.
        /// </summary>
        private ActApplication ACTAPP;
        private CommandBarButton menuButtonCompany;
        private CommandBarButton menuButtonGroup;
        private CommandBarButton menuButtonOpp;

        /// <summary>
        /// Owns the open database connection used by the company and opportunity searches; it is
        /// null until the first logon and is replaced at each later logon.
        /// </summary>
        private OleDbManager _oleDbManager;

        /// <summary>
        /// Permission flags copied from the current user at logon; SetMenuButtons uses them for the
        /// delete buttons' Enabled state, and RefreshToolbarButtons uses them to decide whether a
        /// delete button is shown at all.
        /// </summary>
        private bool CanDeleteGroups { get; set; }
        private bool CanDeleteCompanies { get; set; }
        private bool CanDeleteOpps { get; set; }

        private CommandBarButton menuButtonCompanyDelete;
        private CommandBarButton menuButtonGroupDelete;
        private CommandBarButton menuButtonOppDelete;
        /// <summary>
        /// Static and internal so that ProcessLookupForm can set ShowDeleteGroup after its own
        /// search; a delete button appears on a list view only while its flag and the matching
        /// permission flag are both true.
        /// </summary>
        internal static bool ShowDeleteCompany { get; set; }
        internal static bool ShowDeleteGroup { get; set; }
        internal static bool ShowDeleteOpp { get; set; }

        /// <summary> 
        /// Initializes the plugin.
        /// Called when ACT! loads the plugin.
        /// </summary>
        /// <param name="actApp">The ActApplication object that represents the ACT! application context.</param>

        public void OnLoad(ActApplication actApp)
        {
            ACTAPP = actApp;

            // Buttons and the database connection are not built here because they depend on the
            // logged-on user, so ACTAPP_AfterLogon creates them. Until then the button fields are
            // null, which the null checks in the view handlers allow for.
            ACTAPP.AfterLogon += ACTAPP_AfterLogon;
            ACTAPP.BeforeLogoff += ACTAPP_BeforeLogoff;

            ACTAPP.ViewLoaded += ACTAPP_ViewLoaded;
            ACTAPP.ViewUnloaded += ACTAPP_ViewUnloaded;
        }

        /// <summary> 
        /// Uninitializes the plugin.
        /// Called when ACT! unloads the plugin.
        /// </summary>
        public void OnUnLoad()
        {
            // Null-conditional because no manager exists if no logon happened while the plugin was
            // loaded.
            _oleDbManager?.Dispose();
        }

        private void ACTAPP_AfterLogon(object sender, EventArgs e)
        {
            // All three flags come from the same user setting. They must be set before
            // SetMenuButtons runs, because it copies them into the delete buttons' Enabled state.
            CanDeleteOpps = ACTAPP.ActFramework.CurrentUser.AllowDelete;
            CanDeleteGroups = ACTAPP.ActFramework.CurrentUser.AllowDelete;
            CanDeleteCompanies = ACTAPP.ActFramework.CurrentUser.AllowDelete;

            // Disposes the connection from an earlier logon before replacing it; the new manager
            // opens its connection in its constructor, so it needs the logged-on framework.
            _oleDbManager?.Dispose();
            _oleDbManager = new OleDbManager();

            SetMenuButtons();
        }

        /// <summary>
        /// Builds the six buttons once per logon. Each command is ButtonURIDomain + "://" +
        /// ButtonToolname + "/Tools/" followed by a name such as CompanyDelete.
        /// RefreshToolbarButtons rebuilds the same delete command strings to find and remove delete
        /// buttons, so both places must stay in step.
        /// </summary>
        private void SetMenuButtons()
        {
            menuButtonCompany = new CommandBarButton(SPT.Localization.Strings.NoAssociatedCompanyContacts,
                SPT.Localization.Strings.ShowCompaniesWithNoAssociatedContacts, null, ButtonURIDomain + "://" + ButtonToolname + "/Tools/Company");
            menuButtonCompany.Icon = Resources.app;
            menuButtonCompany.Click += MenuButton_Company_Click;

            menuButtonGroup = new CommandBarButton(SPT.Localization.Strings.NoAssociatedGroupContacts,
                SPT.Localization.Strings.ShowGroupsWithNoAssociatedContacts, null, ButtonURIDomain + "://" + ButtonToolname + "/Tools/Group");
            menuButtonGroup.Icon = Resources.app;
            menuButtonGroup.Click += MenuButton_Group_Click;

            menuButtonOpp = new CommandBarButton(SPT.Localization.Strings.NoAssociatedOpportunityContacts,
                SPT.Localization.Strings.ShowOpportunitiesWithNoAssociatedContacts, null, ButtonURIDomain + "://" + ButtonToolname + "/Tools/Opportunity");
            menuButtonOpp.Icon = Resources.app;
            menuButtonOpp.Click += MenuButton_Opportunity_Click;

            // Delete buttons get the trash icon. Their Enabled state is set only here, from the
            // permission flags captured at logon.
            menuButtonCompanyDelete = new CommandBarButton(SPT.Localization.Strings.DeleteCurrentCompanyList,
                SPT.Localization.Strings.DeleteSelectedCompanies, null, ButtonURIDomain + "://" + ButtonToolname + "/Tools/CompanyDelete");
            menuButtonCompanyDelete.Icon = Resources.trash;
            menuButtonCompanyDelete.Click += MenuButton_CompanyDelete_Click;
            menuButtonCompanyDelete.Enabled = CanDeleteCompanies;

            menuButtonGroupDelete = new CommandBarButton(SPT.Localization.Strings.DeleteCurrentGroupList,
                SPT.Localization.Strings.DeleteSelectedGroups, null, ButtonURIDomain + "://" + ButtonToolname + "/Tools/GroupDelete");
            menuButtonGroupDelete.Icon = Resources.trash;
            menuButtonGroupDelete.Click += MenuButton_GroupDelete_Click;
            menuButtonGroupDelete.Enabled = CanDeleteGroups;

            menuButtonOppDelete = new CommandBarButton(SPT.Localization.Strings.DeleteCurrentOpportunityList,
                SPT.Localization.Strings.DeleteSelectedOpportunities, null, ButtonURIDomain + "://" + ButtonToolname + "/Tools/OpportunityDelete");
            menuButtonOppDelete.Icon = Resources.trash;
            menuButtonOppDelete.Click += MenuButton_OpportunityDelete_Click;
            menuButtonOppDelete.Enabled = CanDeleteOpps;
        }

        public string ProductName => "";


        private void MenuButton_Company_Click(object sender, EventArgs e)
        {
            // Selects companies whose ID appears in no COMPANY_CONTACT row and to which no CONTACT
            // row points through CONTACT.COMPANYID. The outer join keeps such companies with a
            // null COMPANYID1, which the last condition requires. RunQuery reads back only the
            // first column, the ID.
            var sql =
                "Select COMPANY.COMPANYID, COMPANY.COMPANY, CONTACT.COMPANYID As COMPANYID1 From COMPANY Left Outer Join CONTACT On CONTACT.COMPANYID = COMPANY.COMPANYID Where COMPANY.COMPANYID Not In (Select COMPANY_CONTACT.COMPANYID From COMPANY_CONTACT) AND CONTACT.COMPANYID IS NULL";

            var results = _oleDbManager.RunQuery("COMPANY", sql);

            // Converts the ID list to company entities; a null or empty result leads to the
            // message branch below.
            var entityList = ACTAPP.ActFramework.Companies.GetCompaniesByID(null, results.ToArray());

            if (entityList != null && entityList.Count > 0)
            {
                // Set only when records were found; the RefreshToolbarButtons call at the end then
                // adds the delete button if the current view is the company list view and the user
                // may delete.
                ShowDeleteCompany = true;

                ACTAPP.ApplicationState.CurrentCompanyList = entityList;

                ACTAPP.UICompanyManager.ShowListView();
            }
            else
            {
                MessageBox.Show(SPT.Localization.Strings.NoCompaniesWereReturned, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Runs on both branches, so the toolbar of whichever view is current matches the flags
            // after the search.
            RefreshToolbarButtons();
        }

        private void MenuButton_Group_Click(object sender, EventArgs e)
        {
            // The form scans groups on a background thread. When it finds any, it sets the current
            // group list and opens the group list view itself, and it returns OK only in that
            // case.
            using (var form = new ProcessLookupForm(LookupType.Group))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    ShowDeleteGroup = true;
                }
            }

            RefreshToolbarButtons();
        }

        private void MenuButton_Opportunity_Click(object sender, EventArgs e)
        {
            // Selects opportunities whose ID is in no contact_opportunity row. Letter case does
            // not matter here because RunQuery upper-cases the whole statement.
            var sql = "SELECT opportunity.opportunityid, " +
                      " opportunity.OPPORTUNITY_NAME " +
                      " FROM   opportunity " +
                      " WHERE  opportunity.opportunityid NOT IN (SELECT contact_opportunity.opportunityid  FROM   contact_opportunity) ";

            var results = _oleDbManager.RunQuery("OPPORTUNITY", sql);

            var opportunityList = ACTAPP.ActFramework.Opportunities.GetOpportunitiesByID(null, results.ToArray());


            if (opportunityList != null && opportunityList.Count > 0)
            {
                ShowDeleteOpp = true;

                // Builds the lookup source for the found opportunities; SetCurrentOpportunityList
                // takes both the entity list and this source.
                IOpportunitySource list =
                    ACTAPP.ActFramework.Lookups.LookupOpportunities(opportunityList);

                ACTAPP.ApplicationState.SetCurrentOpportunityList(opportunityList, list);

                ACTAPP.UIOpportunityManager.ShowListView();
            }
            else
            {
                MessageBox.Show(SPT.Localization.Strings.NoOpportunitiesWereReturned, "",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            RefreshToolbarButtons();
        }

        private void ACTAPP_BeforeLogoff(object sender, EventArgs e)
        {
            // Detaches the company button from the Tools entry of the "Connected Menus" bar and
            // closes the database connection before the session ends.
            ACTAPP.Explorer.CommandBarCollection["Connected Menus"]
                .ControlCollection["act-ui://com.act/application/menu/tools"]
                .RemoveSubItem(menuButtonCompany);
            _oleDbManager?.Dispose();
        }

        /// <summary>
        /// Syncs the current view's toolbar with the plugin's buttons. The first switch adds the
        /// search button to both detail and list views of companies, groups and opportunities. The
        /// second switch handles list views only: it adds the delete button when ShowDelete and
        /// CanDelete are both true, and otherwise strips every control carrying the delete command.
        /// Views of any other type are left unchanged.
        /// </summary>
        private void RefreshToolbarButtons()
        {
            var curView = ACTAPP.CurrentView;
            // Views are matched by their full type name, so only these exact Act! view classes get
            // buttons.
            var tp = curView.GetType().FullName;

            switch (tp)
            {
                case "Act.UI.Companies.Views.CompanyDetailView":
                case "Act.UI.Companies.Views.CompanyListView":
                    {
                        // The view's first command bar supplies the name used to look up the
                        // matching toolbar in the explorer's collection.
                        var commandBar = curView.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];
                        if (menuButtonCompany != null)
                        {
                            toolBar.ControlCollection.Add(menuButtonCompany);
                        }

                        toolBar.IsVisible = false;
                        toolBar.IsVisible = true;
                        break;
                    }
                case "Act.UI.Groups.Views.GroupDetailView":
                case "Act.UI.Groups.Views.GroupListView":
                    {
                        var commandBar = curView.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];
                        if (menuButtonGroup != null)
                        {
                            toolBar.ControlCollection.Add(menuButtonGroup);
                        }

                        toolBar.IsVisible = false;
                        toolBar.IsVisible = true;
                        break;
                    }
                case "Act.UI.OpportunityView.OpportunityDetailView":
                case "Act.UI.OpportunityView.OpportunityListView":
                    {
                        var commandBar = curView.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];
                        if (menuButtonOpp != null)
                        {
                            toolBar.ControlCollection.Add(menuButtonOpp);
                        }

                        toolBar.IsVisible = false;
                        toolBar.IsVisible = true;
                        break;
                    }
            }

            switch (tp)
            {
                case "Act.UI.Companies.Views.CompanyListView":
                    {
                        var commandBar = curView.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];

                        // Removal matches by command string rather than by button object, so
                        // copies built at an earlier logon, which are other objects with the same
                        // command, are removed as well.
                        if (!ShowDeleteCompany || !CanDeleteCompanies)
                        {
                            var command = ButtonURIDomain + "://" + ButtonToolname + "/Tools/CompanyDelete";

                            // Walks backwards so that RemoveAt never shifts a control that is
                            // still to be checked. With controls 0 to 4 and a match at 2, the
                            // controls at 3 and 4 move down only after the loop has already passed
                            // them.
                            for (var i = toolBar.ControlCollection.Count - 1; i >= 0; i--)
                            {
                                if (toolBar.ControlCollection[i].Command == command)
                                {
                                    toolBar.ControlCollection.RemoveAt(i);
                                }
                            }
                        }
                        else
                        {
                            if (menuButtonCompanyDelete != null)
                            {
                                toolBar.ControlCollection.Add(menuButtonCompanyDelete);
                            }
                        }

                        toolBar.IsVisible = false;
                        toolBar.IsVisible = true;

                        break;
                    }
                case "Act.UI.Groups.Views.GroupListView":
                    {
                        var commandBar = curView.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];

                        if (!ShowDeleteGroup || !CanDeleteGroups)
                        {
                            var command = ButtonURIDomain + "://" + ButtonToolname + "/Tools/GroupDelete";

                            for (var i = toolBar.ControlCollection.Count - 1; i >= 0; i--)
                            {
                                if (toolBar.ControlCollection[i].Command == command)
                                {
                                    toolBar.ControlCollection.RemoveAt(i);
                                }
                            }
                        }
                        else
                        {
                            if (menuButtonGroupDelete != null)
                            {
                                toolBar.ControlCollection.Add(menuButtonGroupDelete);
                            }
                        }

                        toolBar.IsVisible = false;
                        toolBar.IsVisible = true;

                        break;
                    }
                case "Act.UI.OpportunityView.OpportunityListView":
                    {
                        var commandBar = curView.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];

                        if (!ShowDeleteOpp || !CanDeleteOpps)
                        {
                            var command = ButtonURIDomain + "://" + ButtonToolname + "/Tools/OpportunityDelete";

                            for (var i = toolBar.ControlCollection.Count - 1; i >= 0; i--)
                            {
                                if (toolBar.ControlCollection[i].Command == command)
                                {
                                    toolBar.ControlCollection.RemoveAt(i);
                                }
                            }
                        }
                        else
                        {
                            if (menuButtonOppDelete != null)
                            {
                                toolBar.ControlCollection.Add(menuButtonOppDelete);
                            }
                        }

                        toolBar.IsVisible = false;
                        toolBar.IsVisible = true;

                        break;
                    }
            }
        }

        /// <summary>
        /// Every view load re-syncs the toolbar, so the buttons follow the user from view to view.
        /// </summary>
        private void ACTAPP_ViewLoaded(object sender, ViewEventArgs e)
        {
            RefreshToolbarButtons();
        }

        /// <summary>
        /// Reverses RefreshToolbarButtons for the view being unloaded, using that view's own
        /// command bar rather than ACTAPP.CurrentView. Search buttons are removed from detail and
        /// list views and delete buttons only from list views, and removal here is by object
        /// reference.
        /// </summary>
        private void ACTAPP_ViewUnloaded(object sender, ViewEventArgs e)
        {
            var tp = e.View.GetType().FullName;

            switch (tp)
            {
                case "Act.UI.Companies.Views.CompanyDetailView":
                case "Act.UI.Companies.Views.CompanyListView":
                    {
                        var commandBar = e.View.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];

                        if (menuButtonCompany != null)
                        {
                            toolBar.ControlCollection.Remove(menuButtonCompany);
                        }

                        break;
                    }
                case "Act.UI.Groups.Views.GroupDetailView":
                case "Act.UI.Groups.Views.GroupListView":
                    {
                        var commandBar = e.View.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];

                        if (menuButtonGroup != null)
                        {
                            toolBar.ControlCollection.Remove(menuButtonGroup);
                        }

                        break;
                    }
                case "Act.UI.OpportunityView.OpportunityDetailView":
                case "Act.UI.OpportunityView.OpportunityListView":
                    {
                        var commandBar = e.View.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];

                        if (menuButtonOpp != null)
                        {
                            toolBar.ControlCollection.Remove(menuButtonOpp);
                        }

                        break;
                    }
            }

            switch (tp)
            {
                case "Act.UI.Companies.Views.CompanyListView":
                    {
                        var commandBar = e.View.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];

                        if (menuButtonCompanyDelete != null)
                        {
                            toolBar.ControlCollection.Remove(menuButtonCompanyDelete);
                        }

                        break;
                    }
                case "Act.UI.Groups.Views.GroupListView":
                    {
                        var commandBar = e.View.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];

                        if (menuButtonGroupDelete != null)
                        {
                            toolBar.ControlCollection.Remove(menuButtonGroupDelete);
                        }

                        break;
                    }
                case "Act.UI.OpportunityView.OpportunityListView":
                    {
                        var commandBar = e.View.GetCommandBarCollection()[0];
                        var toolBar = ACTAPP.Explorer.CommandBarCollection[commandBar.Name];

                        if (menuButtonOppDelete != null)
                        {
                            toolBar.ControlCollection.Remove(menuButtonOppDelete);
                        }

                        break;
                    }
            }
        }
    }
}
