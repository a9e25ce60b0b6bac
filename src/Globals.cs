/*
 * Gives static access to the add-in instance and keeps one ribbon per inspector. The Ribbons
 * indexer is keyed by Inspector: on the first lookup it stores a new entry holding a
 * ManageTaskPaneRibbon whose Context is that inspector, and later lookups return the same entry.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;

namespace PriteRa
{
    internal sealed partial class Globals
    {
        /// <summary>
        /// ThisAddIn_Startup sets this; it is null before then.
        /// </summary>
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static ThisRibbonCollection Ribbons { get; } = new ThisRibbonCollection();
    }

    internal sealed class ThisRibbonCollection
    {
        private readonly Dictionary<Inspector, ThisRibbonCollection> windows = new Dictionary<Inspector, ThisRibbonCollection>();

        internal ManageTaskPaneRibbon ManageTaskPaneRibbon { get; private set; }

        internal ThisRibbonCollection this[Inspector inspector]
        {
            get
            {
                if (!windows.ContainsKey(inspector))
                {
                    windows[inspector] = new ThisRibbonCollection { ManageTaskPaneRibbon = new ManageTaskPaneRibbon { Context = inspector } };
                }
                return windows[inspector];
            }
        }
    }
}
