using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Act.Shared.Collections;
using Act.UI;
using Act.UI.Core;
using NoAssociatedContacts;

namespace NoAssociatedContacts.Tests
{
    /// <summary>
    /// Plays the host for one test: a new application on its own database file, with the plug-in
    /// loaded as the host loads it.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        private readonly string _databaseFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        protected readonly ActApplication App = new ActApplication();

        protected HostTest()
        {
            // The delete flags are static and live as long as the host's process; each test is a
            // new host process.
            NoAssociatedContactsPlugin.ShowDeleteCompany = false;
            NoAssociatedContactsPlugin.ShowDeleteGroup = false;
            NoAssociatedContactsPlugin.ShowDeleteOpp = false;
            new NoAssociatedContactsPlugin().OnLoad(App);
        }

        protected void LogOn(bool allowDelete = true)
        {
            App.LogOn(_databaseFile, allowDelete);
        }

        /// <summary>Adds a row; its first value, the record's ID, is returned.</summary>
        protected Guid Insert(string table, params object[] values)
        {
            App.ActFramework.Insert(table, values);
            return (Guid)values[0];
        }

        protected Guid Insert(string table, string name, params object[] values)
        {
            return Insert(table, new object[] { Guid.NewGuid(), name }.Concat(values).ToArray());
        }

        /// <summary>The commands on the toolbar of the view class given.</summary>
        protected string[] Toolbar(string view)
        {
            return App.Explorer.CommandBarCollection[view].ControlCollection.Select(c => c.Command).ToArray();
        }

        protected static string Command(string tool)
        {
            return AppInfo.ButtonURIDomain + "://" + AppInfo.ButtonToolname + "/Tools/" + tool;
        }

        /// <summary>Clicks the plug-in's button on the current view's toolbar.</summary>
        protected void Click(string tool)
        {
            var toolBar = App.CurrentView.GetCommandBarCollection()[0];
            ((CommandBarButton)toolBar.ControlCollection[Command(tool)]).PerformClick();
        }

        protected static string[] Names(EntityList list)
        {
            return list.Select(entity => entity.Name).OrderBy(name => name).ToArray();
        }

        protected string[] Rows(string table, string nameColumn)
        {
            return App.ActFramework.Query("SELECT " + nameColumn + " FROM " + table + " ORDER BY 1")
                .Rows.Cast<DataRow>().Select(row => (string)row[0]).ToArray();
        }

        [DllImport("libc")]
        private static extern int readlink(string path, byte[] buffer, int size);

        /// <summary>Whether this process still holds the database file open.</summary>
        protected bool DatabaseFileIsOpen()
        {
            var buffer = new byte[4096];
            return Directory.GetFiles("/proc/self/fd").Any(fd =>
            {
                var length = readlink(fd, buffer, buffer.Length);
                return length > 0 && Encoding.UTF8.GetString(buffer, 0, length).EndsWith(Path.GetFileName(_databaseFile));
            });
        }

        /// <summary>Closes the next form that opens, such as a message box, and counts it.</summary>
        protected int ClosedDialogs;

        protected void CloseNextDialog()
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    timer.Stop();
                    ClosedDialogs++;
                    form.Close();
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            File.Delete(_databaseFile);
        }
    }
}
