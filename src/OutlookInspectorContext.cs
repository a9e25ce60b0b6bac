/*
 * An empty class marked as visible to COM.
 */
using System.Runtime.InteropServices;

namespace PriteRa
{
    [ComVisible(true)]
    public class OutlookInspectorContext
    {
    }
}
