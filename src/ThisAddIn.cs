/*
 * The add-in's entry point. Startup stores the application, publishes the add-in through
 * Globals.ThisAddIn and subscribes to new inspectors. Each inspector whose current item is an
 * appointment gets an InspectorWrapper stored under that inspector; other inspectors get none.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;

namespace PriteRa
{
    public partial class ThisAddIn
    {
        public Application Application;
        public CustomTaskPaneCollection CustomTaskPanes = new CustomTaskPaneCollection();
        public Dictionary<Inspector, InspectorWrapper> InspectorWrappers = new Dictionary<Inspector, InspectorWrapper>();

        public void ThisAddIn_Startup(Application application)
        {
            Application = application;
            Globals.ThisAddIn = this;
            Application.Inspectors.NewInspector += Inspectors_NewInspector;
        }

        private void Inspectors_NewInspector(Inspector Inspector)
        {
            if (Inspector.CurrentItem is AppointmentItem)
            {
                // Dictionary.Add throws if the same inspector is raised twice.
                InspectorWrappers.Add(Inspector, new InspectorWrapper(Inspector));
            }
        }
    }
}
