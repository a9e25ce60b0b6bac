/*
 * Drives the add-in from the console. It reads an appointment from the JSON file named by the
 * first argument and opens an inspector for it, which makes the add-in create its wrapper, then
 * loads the ribbon. It then reads commands from standard input until input ends: "toggle" clicks
 * the ribbon button, and any other line is passed as a dispid and optional parameter to the
 * wrapper's Execute, which prints the callback reply. After each command the item's body, RTF body
 * and recipients are printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;

namespace PriteRa
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var item = JsonConvert.DeserializeObject<AppointmentItem>(File.ReadAllText(args[0]));
            var addIn = new ThisAddIn();
            // Startup must come before Inspectors.Add, because it subscribes the NewInspector
            // handler that creates the wrapper looked up next.
            addIn.ThisAddIn_Startup(new Application());
            var inspector = addIn.Application.Inspectors.Add(item);
            var wrapper = addIn.InspectorWrappers[inspector];
            var ribbon = Globals.Ribbons[inspector].ManageTaskPaneRibbon;
            ribbon.PerformLoad();
            Console.WriteLine("group1 visible: " + ribbon.group1.Visible);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (line == "toggle")
                    {
                        ribbon.toggleButton1.PerformClick();
                        Console.WriteLine("pane visible: " + wrapper.CustomTaskPane.Visible + ", button checked: " + ribbon.toggleButton1.Checked);
                    }
                    else
                    {
                        // Splits into at most two parts, so "38 a,b" gives dispid 38 and parameter
                        // "a,b". A lone "1" leaves the parameter null through ElementAtOrDefault.
                        string[] call = line.Split(new[] { ' ' }, 2);
                        wrapper.Execute(int.Parse(call[0]), call.ElementAtOrDefault(1), new Action<object[]>(reply => Console.WriteLine("callback: " + string.Join(",", reply))));
                    }
                }
                catch (System.Exception e)
                {
                    // A failure such as int.Parse throwing on a non-numeric line is printed, and
                    // the loop goes on.
                    Console.WriteLine("error: " + e.Message);
                }
                Console.WriteLine("Body: " + item.Body);
                // RTFBody stays null until something sets it, so null prints as empty.
                Console.WriteLine("RTFBody: " + (item.RTFBody == null ? "" : Encoding.UTF8.GetString((byte[])item.RTFBody)));
                foreach (Recipient recipient in item.Recipients)
                {
                    Console.WriteLine("Recipient: " + recipient.Name + " <" + recipient.Address + "> type " + recipient.Type);
                }
            }
        }
    }
}
