/*
 * Handles the plug-in's three Delete buttons. Each handler reads the host's current list for its
 * kind (company, group or opportunity) from ApplicationState. It deletes the list's records one at
 * a time through Entity.Delete, then refreshes the toolbar buttons.
 */
using System;
using Act.Framework.Entities;
using Act.Shared.Collections;

namespace NoAssociatedContacts
{
    public partial class NoAssociatedContactsPlugin
    {
        private void MenuButton_CompanyDelete_Click(object sender, EventArgs e)
        {
            DeleteCurrentList(ACTAPP.ApplicationState.CurrentCompanyList);
        }

        private void MenuButton_GroupDelete_Click(object sender, EventArgs e)
        {
            DeleteCurrentList(ACTAPP.ApplicationState.CurrentGroupList);
        }

        private void MenuButton_OpportunityDelete_Click(object sender, EventArgs e)
        {
            DeleteCurrentList(ACTAPP.ApplicationState.CurrentOpportunityList);
        }

        /// <summary>
        /// Deletes every record of the current list through the framework. A list that was never
        /// set deletes nothing.
        /// </summary>
        private void DeleteCurrentList(EntityList list)
        {
            if (list != null)
            {
                foreach (Entity entity in list)
                {
                    entity.Delete();
                }
            }

            // This is outside the null check, so the buttons are refreshed after every click, even
            // one that deleted nothing.
            RefreshToolbarButtons();
        }
    }
}
