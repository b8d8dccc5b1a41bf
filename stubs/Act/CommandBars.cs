// Stand-in for the CRM host's command bars (namespace Act.UI.Core): not the real product, only
// the members the plug-in calls, and a click for the example and tests.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace Act.UI.Core
{
    public class CommandBarCollection : Collection<CommandBar>
    {
        /// <summary>The bar with this name; the first call for a name adds it.</summary>
        public CommandBar this[string name]
        {
            get
            {
                var bar = this.FirstOrDefault(b => b.Name == name);
                if (bar == null)
                {
                    bar = new CommandBar { Name = name };
                    Add(bar);
                }

                return bar;
            }
        }
    }

    public class CommandBar
    {
        public string Name { get; set; }
        public bool IsVisible { get; set; } = true;
        public ControlCollection ControlCollection { get; } = new ControlCollection();
    }

    /// <summary>A bar's controls; a control already on the bar is not added twice.</summary>
    public class ControlCollection : Collection<CommandBarControl>
    {
        public CommandBarControl this[string command] => this.FirstOrDefault(c => c.Command == command);

        protected override void InsertItem(int index, CommandBarControl item)
        {
            if (!Contains(item))
            {
                base.InsertItem(index, item);
            }
        }
    }

    /// <summary>A control on a bar; a menu holds sub-items.</summary>
    public class CommandBarControl
    {
        public string Command { get; set; }
        private readonly Collection<CommandBarControl> _subItems = new Collection<CommandBarControl>();

        public void RemoveSubItem(CommandBarControl item)
        {
            _subItems.Remove(item);
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        public CommandBarButton(string caption, string toolTip, Image image, string command)
        {
            Caption = caption;
            ToolTip = toolTip;
            Command = command;
        }

        public string Caption { get; }
        public string ToolTip { get; }
        public Icon Icon { get; set; }
        public bool Enabled { get; set; } = true;

        public event EventHandler Click;

        /// <summary>What the host does when the user clicks the button.</summary>
        public void PerformClick()
        {
            if (Enabled)
            {
                Click?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
