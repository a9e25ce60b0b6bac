/*
 * xUnit tests that build a fresh add-in for each test, together with an appointment holding two
 * recipients, and open an inspector for it. They check how the wrapper, task pane and ribbon are
 * wired, and what the wrapper's Execute replies for several dispids. Execute is reached through
 * Call, which captures the first value passed to the callback. The body tests decode RTFBody as
 * UTF-8 and check the RTF produced from HTML.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PriteRa
{
    public class AddInTests
    {
        private const string Separator = "-~-----~-----~-----~-----~-----~-----~-----~-----~-----~-----~-----~-----~-";
        /// <summary>
        /// Startup puts each new add-in into the static Globals.ThisAddIn, which the ribbon click
        /// handler reads, so tests running in parallel would overwrite each other's add-in.
        /// </summary>
        private readonly ThisAddIn addIn = new ThisAddIn();
        private readonly AppointmentItem item = new AppointmentItem
        {
            Body = "Agenda",
            Location = "Room 4",
            Organizer = "olga@example.com",
            StartUTC = new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc),
            EndUTC = new DateTime(1970, 1, 3, 0, 0, 0, DateTimeKind.Utc),
        };
        private readonly Inspector inspector;
        private readonly ManageTaskPaneRibbon ribbon;

        public AddInTests()
        {
            // Ann has type 1 and Bob type 2; InitialDataGivesSnapshot expects them as the required
            // and optional attendees.
            item.Recipients.Add(new Recipient { Name = "Ann", Address = "ann@example.com", Type = 1 });
            item.Recipients.Add(new Recipient { Name = "Bob", Address = "bob@example.com", Type = 2 });
            addIn.ThisAddIn_Startup(new Application());
            // Adding the item raises NewInspector, so the wrapper exists by the time Add returns.
            inspector = addIn.Application.Inspectors.Add(item);
            ribbon = Globals.Ribbons[inspector].ManageTaskPaneRibbon;
        }

        private InspectorWrapper Wrapper => addIn.InspectorWrappers[inspector];

        private object Call(int dispid, string parameters)
        {
            // If Execute never invokes the callback, reply stays null and Call returns null.
            object[] reply = null;
            Wrapper.Execute(dispid, parameters, new Action<object[]>(r => reply = r));
            return reply?[0];
        }

        /// <summary>
        /// Throws while RTFBody is still null, so read it only after a call that sets it.
        /// </summary>
        private string Rtf => Encoding.UTF8.GetString((byte[])item.RTFBody);

        [Fact]
        public void AppointmentInspectorGetsWrapperPaneAndRibbonGroup()
        {
            Assert.Same(inspector, Wrapper.CustomTaskPane.Window);
            Assert.IsType<TaskPaneControl>(Wrapper.CustomTaskPane.Control);
            // The ribbon's Load is expected to make group1 visible.
            Assert.False(ribbon.group1.Visible);
            ribbon.PerformLoad();
            Assert.True(ribbon.group1.Visible);
        }

        [Fact]
        public void OtherItemGetsNoWrapper()
        {
            addIn.Application.Inspectors.Add(new object());
            // Only the constructor's appointment inspector has a wrapper, because the plain object
            // fails the AppointmentItem check.
            Assert.Single(addIn.InspectorWrappers);
        }

        [Fact]
        public void ToggleShowsAndHidesPaneAndLoadsControl()
        {
            var control = (TaskPaneControl)Wrapper.CustomTaskPane.Control;
            ribbon.toggleButton1.PerformClick();
            Assert.True(Wrapper.CustomTaskPane.Visible);
            Assert.Same(Wrapper, control.webBrowser1.ObjectForScripting);
            ribbon.toggleButton1.PerformClick();
            Assert.False(Wrapper.CustomTaskPane.Visible);
            Assert.Null(control.webBrowser1.ObjectForScripting);
        }

        [Fact]
        public void PaneClosedByItselfUnchecksButton()
        {
            ribbon.toggleButton1.PerformClick();
            Wrapper.CustomTaskPane.Visible = false;
            Assert.False(ribbon.toggleButton1.Checked);
        }

        [Fact]
        public void InitialDataGivesSnapshot()
        {
            var data = JObject.Parse((string)Call(1, null));
            Assert.Equal(5, (int)data["itemType"]);
            Assert.Equal(3, (int)data["permissionLevel"]);
            Assert.Equal("Agenda", (string)data["item"]["body"]);
            Assert.Equal("Room 4", (string)data["item"]["location"]);
            // StartUTC is one day after the epoch: 24 × 3600 × 1000 = 86,400,000 ms. EndUTC, two
            // days after, gives 172,800,000.
            Assert.Equal(86400000, (double)data["item"]["start"]);
            Assert.Equal(172800000, (double)data["item"]["end"]);
            Assert.Equal("ann@example.com", (string)data["item"]["requiredAttendees"].Single()["address"]);
            Assert.Equal("Bob", (string)data["item"]["optionalAttendees"].Single()["name"]);
        }

        [Fact]
        public void RecipientsByType()
        {
            // Parameter "0" is expected to select Ann (type 1), and "1" to select Bob (type 2).
            Assert.Equal("Ann", (string)JObject.Parse((string)Call(15, "0"))["data"].Single()["name"]);
            Assert.Equal("bob@example.com", (string)JObject.Parse((string)Call(15, "1"))["data"].Single()["address"]);
        }

        [Fact]
        public void TimeByType()
        {
            // Times come back as doubles, hence the ".0"; type "3" is expected to give an empty
            // object.
            Assert.Equal("{\"data\":86400000.0}", Call(24, "1"));
            Assert.Equal("{\"data\":172800000.0}", Call(24, "2"));
            Assert.Equal("{}", Call(24, "3"));
        }

        [Fact]
        public void SetRecipientsKeepsAddressesButOrganizer()
        {
            Assert.Equal(1, Call(21, "carl@example.com,Dan,olga@example.com"));
            Assert.Equal("carl@example.com", item.Recipients.Single().Address);
        }

        [Fact]
        public void AddRecipientUsesSecondField()
        {
            Assert.Equal(1, Call(22, "x,carl@example.com"));
            // Recipients is a List indexed from zero, so index 2 is the recipient added after Ann
            // and Bob.
            Assert.Equal("carl@example.com", item.Recipients[2].Address);
        }

        [Fact]
        public void BodyByCoercionType()
        {
            Assert.Equal("{\"data\":\"Agenda\"}", Call(37, "0"));
            Assert.Equal("{}", Call(37, "2"));
            item.Body = null;
            Assert.Equal("{\"data\":\"\"}", Call(37, "1"));
        }

        [Fact]
        public void SetBodyAsRtfWithTemplate()
        {
            // The parameter is the HTML, then the separator, then an RTF template holding
            // <AGENDA/>, and ",3" after the last comma.
            Call(38, "<html><body><b>Hi</b></body></html>" + Separator + "{\\rtf1 Before <AGENDA/> after},3");
            Assert.StartsWith(Separator + "{\\rtf1 Before {", Rtf);
            Assert.Contains("{\\b Hi}", Rtf);
            Assert.EndsWith("} after}", Rtf);
            // A single \rtf1 means the converted HTML is spliced into the template group without
            // its own header.
            Assert.Equal(Rtf.IndexOf("\\rtf1"), Rtf.LastIndexOf("\\rtf1"));
        }

        [Fact]
        public void SetBodyAsRtfOrPlainText()
        {
            Call(38, "<html><body><b>Hi</b>, all</body></html>,2");
            Assert.StartsWith("{\\rtf1\\ansi", Rtf);
            Assert.Contains("{\\b Hi}, all", Rtf);
            Call(38, "<html><body><i>Hi</i></body></html>,3");
            Assert.Contains("{\\i Hi}", Rtf);
            Call(38, "<html><body><u>Hi</u>\n</body></html>,3");
            Assert.Contains("{\\ul Hi}", Rtf);
            // Only the last comma separates the type, so "a,b,1" sets the plain body "a,b".
            Assert.Equal(1, Call(38, "a,b,1"));
            Assert.Equal("a,b", item.Body);
            Call(38, ",2");
            Assert.Equal("", item.Body);
        }

        [Fact]
        public void FragmentGivesBlankRtf()
        {
            // A fragment with no html or body element is expected to give RTF starting with this
            // header.
            Assert.StartsWith("{\\rtf1\\ansi\\deff0\\nouicompat", html2rtf.toRtf("<b>Hi</b>"));
        }

        [Fact]
        public void UnknownDispidRepliesOne()
        {
            // A dispid with no handler is expected to reply 1.
            Assert.Equal(1, Call(99, ""));
        }
    }
}
