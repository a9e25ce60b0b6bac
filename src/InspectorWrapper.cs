/*
 * Hosts a custom task pane inside one Outlook inspector and answers numbered requests coming back
 * from that pane by reading or changing the open appointment. The constructor creates the pane and
 * hooks the ribbon. When the pane becomes visible, the TaskPaneControl is loaded with this
 * wrapper. It then calls Execute with a request number, a comma-separated parameter string and a
 * callback. Each handler reads the inspector's current item as an AppointmentItem and replies
 * through the callback with either a JSON string or the value 1.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Win32;
using System.Linq;
using Newtonsoft.Json;
using System.Text;

namespace PriteRa
{
    [ComVisible(true), PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class InspectorWrapper
    {

        /// <summary>
        /// The inspector this wrapper serves; every handler reads its CurrentItem when called, so
        /// each request sees the item as it is at that moment.
        /// </summary>
        Inspector Inspector;
        private Microsoft.Office.Tools.CustomTaskPane taskPane;
        private OutlookInspectorContext context;
        public bool isReady = false;

        /// <summary>
        /// Creates one pane per inspector and subscribes to its visibility and ribbon events, so
        /// each open inspector gets its own wrapper and pane.
        /// </summary>
        public InspectorWrapper(Inspector inspector)
        {
            Inspector = inspector;
            context = new OutlookInspectorContext();
            taskPane = Globals.ThisAddIn.CustomTaskPanes.Add(new TaskPaneControl(), "PriteRa", inspector);
            taskPane.VisibleChanged += TaskPane_VisibleChanged;
            Globals.Ribbons[inspector].ManageTaskPaneRibbon.Load += ManageTaskPaneRibbon_Load;
        }

        private void ManageTaskPaneRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            Globals.Ribbons[Inspector].ManageTaskPaneRibbon.group1.Visible = true;
        }

        /// <summary>
        /// Keeps the ribbon toggle in step with the pane's visibility; showing the pane loads the
        /// control with this wrapper so it can call Execute, and hiding it unloads the control.
        /// </summary>
        private void TaskPane_VisibleChanged(object sender, EventArgs e)
        {
            Globals.Ribbons[Inspector].ManageTaskPaneRibbon.toggleButton1.Checked = taskPane.Visible;
            if (Globals.Ribbons[Inspector].ManageTaskPaneRibbon.toggleButton1.Checked)
            {
                (taskPane.Control as TaskPaneControl).load(this);
            }
            else
            {
                (taskPane.Control as TaskPaneControl).unLoad();
            }
        }

        #region  Office CustomTaskPane wrapper
        public Microsoft.Office.Tools.CustomTaskPane CustomTaskPane
        {
            get { return taskPane; }
        }
        #endregion

        public OutlookInspectorContext GetContext()
        {
            return context;
        }

        #region API wrappers

        /// <summary>
        /// Dispatches on dispid, with parameters taken as comma-separated fields; unknown ids still
        /// get a callback with 1, so the caller is always answered.
        /// </summary>
        public void Execute(int dispid, string executeParameters, dynamic callback)
        {
            var args = executeParameters?.Split(',');
            switch (dispid)
            {
                //***** OFFICE API
                case 1:
                    GetInitialData(callback);
                    break;

                case 15:
                    GetRecipientsAsync(int.Parse(executeParameters.Split(',')[0]), callback);
                    break;

                case 24:
                    GetTimeAsync(int.Parse(executeParameters.Split(',')[0]), callback);
                    break;

                case 21:
                    var newRecipients = args.Where(x => x.Contains("@"));
                    SetRecipientsAsync(newRecipients, callback);
                    break;

                case 22:
                    AddRecipientsAsync(args[1], callback);
                    break;

                case 37:
                    GetBodyAsync(int.Parse(executeParameters.Split(',')[0]), callback);
                    break;

                case 38:
                    // The body may itself contain commas, so every field except the last is joined
                    // back together; for "a,b,3" the body is "a,b" and the type is 3.
                    string body = string.Join(",", args.Take(args.Length - 1));
                    int type = int.Parse(args.Last());
                    SetBodyAsync(body, type, callback); 
                    break;

                default:
                    callback(new object[] { 1 });
                    break;
            }
        }
        /// <summary>
        /// Type 2 converts the whole body to RTF bytes, and type 3 builds RTF from an embedded HTML
        /// block. Any other type, or an empty body, is stored as plain text, so an empty body
        /// clears the item's text.
        /// </summary>
        private void SetBodyAsync(string body, int type, dynamic callback)
        {
            var mailitem = (Inspector.CurrentItem as AppointmentItem);
            if (type == 2 && !body.Equals(""))
            {
                mailitem.RTFBody = html2rtf.toRtfByteArray(body);
            }
            else if (type == 3 && !body.Equals(""))
            {
                string rtfBodyString = "";
                // Group 0 is the whole match, so the text passed to the converter keeps its
                // <html><body> wrapper; only the first such block is used.
                Match m = Regex.Match(body, "<html><body>(.*?)<\\/body><\\/html>", RegexOptions.Singleline);
                if (m.Success && m.Groups[0].Captures[0].Value != null && m.Groups[0].Captures[0].Value != "")
                {
                    rtfBodyString = html2rtf.toRtf(m.Groups[0].Captures[0].Value);
                }

                // When this separator line is present, only the text after the closing html tag is
                // kept as the template for the next step.
                if (body.IndexOf("-~-----~-----~-----~-----~-----~-----~-----~-----~-----~-----~-----~-----~-") != -1)
                {
                    Match body2 = Regex.Match(body, "<\\/html>(.*[\\s\\S]*)");
                    if (body2.Success)
                    {
                        body = body2.Groups[1].Captures[0].Value;
                    }
                }
                // With an <AGENDA/> marker, the marker is replaced by the converted RTF after the
                // regex strips its leading rtf1 header, font table and colour table, so it can sit
                // inside the surrounding text. Without the marker, the converted RTF alone becomes
                // the body.
                if (Regex.Match(body, "<AGENDA/>").Success)
                {
                    body = body.Replace("<AGENDA/>", Regex.Replace(rtfBodyString, "\\\\rtf1\\\\ansi\\\\ansicpg1252\\\\uc1\\\\htmautsp\\\\deff2((?<=)((?<=)\\{\\\\fonttbl.*?)(?<=})\\}){(?<=\\{)(\\\\colortbl.*?)(?=\\})}", "", RegexOptions.IgnoreCase));
                }
                else
                {
                    body = rtfBodyString;
                }

                // The assembled string is stored as UTF-8 bytes; if no HTML block matched,
                // rtfBodyString stays empty.
                mailitem.RTFBody = Encoding.UTF8.GetBytes(body);
            }
            else
            {
                mailitem.Body = body;
            }
            callback(new object[] { 1 });
        }

        /// <summary>
        /// Sends the whole initial snapshot in one JSON reply. Start and end are milliseconds since
        /// the Unix epoch in UTC, for example 1970-01-02 00:00 UTC gives 86400000.
        /// </summary>
        private void GetInitialData(dynamic callback)
        {
            var mailitem = (Inspector.CurrentItem as AppointmentItem);
            var item = new InitializationData();
            item.itemType = 5;
            item.permissionLevel = 3;
            item.item = new ExpandoObject();
            item.item.body = mailitem.Body;
            item.item.location = mailitem.Location;
            item.item.start = mailitem.StartUTC.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            item.item.end = mailitem.EndUTC.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            // Selector 1 yields recipients whose Outlook Type is 2, and selector 0 yields those
            // whose Type is 1.
            item.item.optionalAttendees = getAttendees(1, mailitem.Recipients);
            item.item.requiredAttendees = getAttendees(0, mailitem.Recipients);
            string jsonString = JsonConvert.SerializeObject(item);
            callback(new object[] { jsonString });
        }

        /// <summary>
        /// Coercion types 0 and 1 both return the plain-text body, with null turned into an empty
        /// string. Any other value serializes an object with no data member.
        /// </summary>
        private void GetBodyAsync(int coercionType, dynamic callback)
        {
            var mailitem = (Inspector.CurrentItem as AppointmentItem);

            dynamic data = new ExpandoObject();

            switch (coercionType)
            {
                case 0:
                    data.data = mailitem.Body != null ? mailitem.Body : "";
                    break;

                case 1:
                    data.data = mailitem.Body != null ? mailitem.Body : "";
                    break;
            }
            string jsonString = JsonConvert.SerializeObject(data);
            callback(new object[] { jsonString });
        }

        /// <summary>
        /// Type 1 returns the start and type 2 the end, in epoch milliseconds. Any other type
        /// replies with an object that has no data member.
        /// </summary>
        private void GetTimeAsync(int timeType, dynamic callback)
        {
            dynamic data = new ExpandoObject();
            var mailitem = (Inspector.CurrentItem as AppointmentItem);

            switch (timeType)
            {
                case 1:
                    data.data = mailitem.StartUTC.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                    break;
                case 2:
                    data.data = mailitem.EndUTC.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                    break;
            }

            string jsonString = JsonConvert.SerializeObject(data);
            callback(new object[] { jsonString });
        }

        /// <summary>
        /// Maps the caller's selector (0 or 1) to Outlook's Recipient.Type (1 or 2). Every matching
        /// entry is tagged with recipientType 2 whichever list it came from.
        /// </summary>
        private object getAttendees(int recipientType, Recipients recipients)
        {
            dynamic attendees = new List<ExpandoObject>();
            foreach (Recipient r in recipients)
            {
                if ((recipientType == 0 && r.Type == 1) || (recipientType == 1 && r.Type == 2))
                {
                    dynamic rcp = new ExpandoObject();
                    rcp.address = GetEmailAddressOfAttendee(r);
                    rcp.name = GetDisplayNameOfAttendee(r);
                    rcp.recipientType = 2;
                    attendees.Add(rcp);
                } 
            }
            return attendees;
        }

        /// <summary>
        /// Exceptions raised by the callback are caught and dropped, so a failing caller does not
        /// propagate an error here.
        /// </summary>
        private void GetRecipientsAsync(int recipientType, dynamic callback)
        {
            var mailitem = (Inspector.CurrentItem as AppointmentItem);
            dynamic data = new ExpandoObject();
            data.data = getAttendees(recipientType, mailitem.Recipients);
            string jsonString = JsonConvert.SerializeObject(data);
            try
            {
                callback(new object[] { jsonString });
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// Returns the email address for the supplied recipient. Works even if the recipient is part of the address book (such as an Exchange server)
        /// </summary>
        /// <param name="TheRecipient"></param>
        /// <returns></returns>
        private string GetEmailAddressOfAttendee(Recipient TheRecipient)
        {
            // A recipient without an Address returns null instead of querying the property.
            if (TheRecipient.Address == null)
                return null;

            // Reads the MAPI SMTP-address property through PropertyAccessor, which gives an SMTP
            // form even when Address holds an address-book entry.
            const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
            var accessor = TheRecipient.PropertyAccessor;

            return accessor.GetProperty(PR_SMTP_ADDRESS);


        }

        private string GetDisplayNameOfAttendee(Recipient TheRecipient)
        {
            // Reads the MAPI display-name property through PropertyAccessor.
            const string PR_DISPLAY_NAME = "http://schemas.microsoft.com/mapi/proptag/0x3001001E";
            Microsoft.Office.Interop.Outlook.PropertyAccessor accessor = TheRecipient.PropertyAccessor;
            return accessor.GetProperty(PR_DISPLAY_NAME);
        }
        private void AddRecipientsAsync(string recipient, dynamic callback)
        {
                var mailitem = (Inspector.CurrentItem as AppointmentItem);
                // Resolving right after adding matches the new entry against the address book
                // before replying.
                mailitem.Recipients.Add(recipient);
                mailitem.Recipients.ResolveAll();
                callback(new object[] { 1 });
        }

        private void SetRecipientsAsync(IEnumerable<string> recipients, dynamic callback)
        {
            var mailitem = (Inspector.CurrentItem as AppointmentItem);
            // Removes from the last index down to 1, because the collection is 1-based and
            // removing an entry shifts the ones after it.
            for (int i = mailitem.Recipients.Count; i >= 1; i--)
            {
                mailitem.Recipients.Remove(i);
            }
            // Also clears the required-attendees string so that no earlier attendees remain after
            // the collection is emptied.
            mailitem.RequiredAttendees = "";
            foreach (string rcpt in recipients)
            {
                // An entry equal to the Organizer string is skipped, so the organizer is not added
                // as an attendee.
                if (rcpt != mailitem.Organizer )
                {
                    mailitem.Recipients.Add(rcpt);
                }
            }
            callback(new object[] { 1 });
        }
        #endregion
    }
}
