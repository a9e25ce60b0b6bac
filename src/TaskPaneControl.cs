/*
 * A user control filled by a web browser. load sets the wrapper as the page's script object and
 * navigates to the PanelUrl app setting; unLoad clears the script object and navigates to a blank
 * page.
 */
using System.Configuration;
using System.Windows.Forms;

namespace PriteRa
{
    public partial class TaskPaneControl : UserControl
    {
        internal WebBrowser webBrowser1 = new WebBrowser { Dock = DockStyle.Fill };

        public TaskPaneControl()
        {
            Controls.Add(webBrowser1);
        }

        public void load(InspectorWrapper wrapper)
        {
            webBrowser1.ObjectForScripting = wrapper;
            webBrowser1.Navigate(ConfigurationManager.AppSettings["PanelUrl"]);
        }

        public void unLoad()
        {
            webBrowser1.ObjectForScripting = null;
            webBrowser1.Navigate("about:blank");
        }
    }
}
