/*
 * Shows a modal progress dialog while a BackgroundWorker scans every Act! group and collects the
 * IDs of groups that have no subgroups, no criteria and no contacts. When the scan ends with
 * results, the completion handler loads them as the current group list, opens the group list view,
 * sets ShowDeleteGroup and returns OK. On an error, an empty result or cancellation, it closes the
 * dialog instead. Cancel and any other close request ask the worker to stop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Act.Framework.Contacts;
using Act.Framework.Entities;
using Act.Framework.Groups;
using Act.Framework.Lookups;
using Act.Framework.Opportunities;
using Act.Shared.Collections;
using Act.UI;

namespace NoAssociatedContacts
{
    public partial class ProcessLookupForm : Form
    {
        public ProcessLookupForm(LookupType lookupType)
        {
            InitializeComponent();

            LookupType = lookupType;
        }

        private readonly ActApplication ACTAPP = ActApplication.Instance;

        /// <summary>
        /// Filled on the worker thread and read by the completion handler only after the worker has
        /// finished.
        /// </summary>
        private readonly List<Guid> _lstId = new List<Guid>();

        private BackgroundWorker bg;

        private EntityList _lstEn;

        public LookupType LookupType { get; }

        private void ProcessLookupForm_Load(object sender, EventArgs e)
        {
            LoadStrings();

            bg = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            bg.RunWorkerCompleted += Bg_RunWorkerCompleted;

            bg.ProgressChanged += Bg_ProgressChanged;

            // Only the group lookup attaches a DoWork handler; for any other type the worker
            // finishes with no work and the completion handler closes the dialog.
            if (LookupType == LookupType.Group)
            {
                var objEnts = ACTAPP.ActFramework.Groups.GetGroups();
                if (objEnts == null)
                {
                    Close();
                    return;
                }

                _lstEn = objEnts;

                // ReportProgress receives the running item count rather than a percentage, so the
                // bar's maximum is the group count; with 40 groups the bar moves through values 1
                // to 40.
                progressBar1.Maximum = objEnts.Count;
                bg.DoWork += bg_ProcessGroups;
            }

            bg.RunWorkerAsync();
        }

        private void Bg_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
        }

        private void Bg_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (!e.Cancelled)
            {
                if (LookupType == LookupType.Group)
                {
                    var entityList = ACTAPP.ActFramework.Groups.GetGroupsByID(null, _lstId.ToArray());

                    if (entityList != null && entityList.Count > 0)
                    {
                        NoAssociatedContactsPlugin.ShowDeleteGroup = true;

                        ACTAPP.ApplicationState.CurrentGroupList = entityList;

                        ACTAPP.UIGroupManager.ShowListView();

                        // Setting DialogResult closes the modal dialog with OK, so Close below is
                        // skipped; the other paths close without OK.
                        DialogResult = DialogResult.OK;
                        return;
                    }
                    else
                    {
                        MessageBox.Show(SPT.Localization.Strings.NoGroupsWereReturned, "",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }

            Close();
        }

        private void bg_ProcessGroups(object sender, DoWorkEventArgs e)
        {
            var i = 0;

            foreach (Group obj in _lstEn)
            {
                i++;
                // Progress is reported before the cancellation check, so the bar also advances for
                // the item on which the scan stops.
                bg.ReportProgress(i);

                if (bg.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                if (obj.HasSubGroups)
                {
                    continue;
                }

                // Null and empty criteria both count as empty, and so do null and empty contact
                // lists, so such a group is kept.
                var criteria = obj.GetCriteria();
                if (criteria?.Length > 0)
                {
                    continue;
                }

                var contactList = obj.GetContacts();
                if (contactList?.Count > 0)
                {
                    continue;
                }

                _lstId.Add(obj.ID);
            }
        }

        private void LoadStrings()
        {
            Text = SPT.Localization.Strings.Loading;
            btnCancel.Text = SPT.Localization.Strings.Cancel;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ProcessLookupForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // bg is null if the dialog closes before Load has run.
            bg?.CancelAsync();
        }
    }
}
