// Stand-in for the CRM host's application object (namespace Act.UI): not the real product. It
// holds the members the plug-in calls, and the host's own part that the example and tests play:
// log on and off, open views.
using System;
using Act.Framework;
using Act.UI.Companies.Views;
using Act.UI.Core;
using Act.UI.Groups.Views;
using Act.UI.OpportunityView;

namespace Act.UI
{
    /// <summary>What the host calls on a plug-in it loads.</summary>
    public interface IPlugin
    {
        void OnLoad(ActApplication actApp);
        void OnUnLoad();
    }

    public class ActApplication
    {
        public ActApplication()
        {
            Instance = this;
            UICompanyManager = new UIEntityManager(this, () => new CompanyListView());
            UIGroupManager = new UIEntityManager(this, () => new GroupListView());
            UIOpportunityManager = new UIEntityManager(this, () => new OpportunityListView());
        }

        /// <summary>The last application made; the plug-in's helpers read it.</summary>
        public static ActApplication Instance { get; private set; }

        public ActFramework ActFramework { get; } = new ActFramework();
        public ApplicationState ApplicationState { get; } = new ApplicationState();
        public Explorer Explorer { get; } = new Explorer();
        public UIEntityManager UICompanyManager { get; }
        public UIEntityManager UIGroupManager { get; }
        public UIEntityManager UIOpportunityManager { get; }
        public ActView CurrentView { get; private set; }

        public event EventHandler AfterLogon;
        public event EventHandler BeforeLogoff;
        public event EventHandler<ViewEventArgs> ViewLoaded;
        public event EventHandler<ViewEventArgs> ViewUnloaded;

        public void LogOn(string databaseFile, bool allowDelete)
        {
            ActFramework.LogOn(databaseFile, allowDelete);
            AfterLogon?.Invoke(this, EventArgs.Empty);
        }

        public void LogOff()
        {
            BeforeLogoff?.Invoke(this, EventArgs.Empty);
            ShowView(null);
        }

        /// <summary>Unloads the current view, then loads the given one; null only closes.</summary>
        public void ShowView(ActView view)
        {
            var previous = CurrentView;
            CurrentView = view;
            if (previous != null)
            {
                ViewUnloaded?.Invoke(this, new ViewEventArgs(previous));
            }

            if (view != null)
            {
                ViewLoaded?.Invoke(this, new ViewEventArgs(view));
            }
        }
    }

    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs(ActView view)
        {
            View = view;
        }

        public ActView View { get; }
    }

    /// <summary>A view of the host; its toolbar is the Explorer's bar named after its class.</summary>
    public abstract class ActView
    {
        public CommandBarCollection GetCommandBarCollection()
        {
            return new CommandBarCollection { ActApplication.Instance.Explorer.CommandBarCollection[GetType().Name] };
        }
    }

    public class UIEntityManager
    {
        private readonly ActApplication _application;
        private readonly Func<ActView> _listView;

        internal UIEntityManager(ActApplication application, Func<ActView> listView)
        {
            _application = application;
            _listView = listView;
        }

        public void ShowListView()
        {
            _application.ShowView(_listView());
        }
    }

    public class ApplicationState
    {
        public Framework.Companies.CompanyList CurrentCompanyList { get; set; }
        public Framework.Groups.GroupList CurrentGroupList { get; set; }
        public Framework.Opportunities.OpportunityList CurrentOpportunityList { get; private set; }

        public void SetCurrentOpportunityList(Framework.Opportunities.OpportunityList list,
            Framework.Opportunities.IOpportunitySource source)
        {
            CurrentOpportunityList = list;
        }
    }

    /// <summary>The main window's command bars; "Connected Menus" holds the Tools menu.</summary>
    public class Explorer
    {
        public Explorer()
        {
            CommandBarCollection["Connected Menus"].ControlCollection.Add(
                new CommandBarControl { Command = "act-ui://com.act/application/menu/tools" });
        }

        public CommandBarCollection CommandBarCollection { get; } = new CommandBarCollection();
    }
}

namespace Act.UI.Companies.Views
{
    public class CompanyDetailView : ActView { }
    public class CompanyListView : ActView { }
}

namespace Act.UI.Groups.Views
{
    public class GroupDetailView : ActView { }
    public class GroupListView : ActView { }
}

namespace Act.UI.OpportunityView
{
    public class OpportunityDetailView : ActView { }
    public class OpportunityListView : ActView { }
}
