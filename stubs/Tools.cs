// Stand-in for the VSTO runtime (Microsoft.Office.Tools): custom task panes and ribbons, with only the
// members that the add-in, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Office.Tools
{
    public class CustomTaskPane
    {
        private bool visible;

        public UserControl Control { get; internal set; }
        public string Title { get; internal set; }
        public object Window { get; internal set; }
        public event EventHandler VisibleChanged;

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    VisibleChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }

    public class CustomTaskPaneCollection : List<CustomTaskPane>
    {
        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane { Control = control, Title = title, Window = window };
            Add(pane);
            return pane;
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonBase
    {
        public object Context { get; set; }
        public event RibbonUIEventHandler Load;

        /// <summary>
        /// Office raises Load by itself when it builds the ribbon; in this stub nothing raises Load
        /// until PerformLoad is called.
        /// </summary>
        public void PerformLoad()
        {
            Load?.Invoke(this, new RibbonUIEventArgs());
        }
    }

    public class RibbonGroup
    {
        public bool Visible { get; set; } = true;
    }

    public class RibbonToggleButton
    {
        public bool Checked { get; set; }
        public event RibbonControlEventHandler Click;

        public void PerformClick()
        {
            Checked = !Checked;
            Click?.Invoke(this, new RibbonControlEventArgs());
        }
    }
}
