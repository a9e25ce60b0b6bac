/*
 * A ribbon for one inspector, whose toggle button shows or hides that inspector's task pane;
 * group1 starts hidden.
 */
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;

namespace PriteRa
{
    public partial class ManageTaskPaneRibbon : RibbonBase
    {
        internal RibbonGroup group1 = new RibbonGroup { Visible = false };
        internal RibbonToggleButton toggleButton1 = new RibbonToggleButton();

        public ManageTaskPaneRibbon()
        {
            toggleButton1.Click += toggleButton1_Click;
        }

        private void toggleButton1_Click(object sender, RibbonControlEventArgs e)
        {
            // Context must be an Inspector that already has a wrapper, or the cast or the
            // dictionary lookup throws.
            Globals.ThisAddIn.InspectorWrappers[(Inspector)Context].CustomTaskPane.Visible = toggleButton1.Checked;
        }
    }
}
