// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook), the host that loads the add-in:
// only the members that the add-in, the example and the tests call.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public class Application
    {
        public Inspectors Inspectors { get; } = new Inspectors();
    }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public class Inspectors
    {
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public Inspector Add(object Item)
        {
            var inspector = new Inspector { CurrentItem = Item };
            NewInspector?.Invoke(inspector);
            return inspector;
        }
    }

    public class Inspector
    {
        public object CurrentItem { get; set; }
    }

    public class AppointmentItem
    {
        public string Body { get; set; }
        public string Location { get; set; }
        public DateTime StartUTC { get; set; }
        public DateTime EndUTC { get; set; }
        public string Organizer { get; set; }
        public string RequiredAttendees { get; set; }
        public object RTFBody { get; set; }
        public Recipients Recipients { get; } = new Recipients();
    }

    /// <summary>
    /// In this stub the indexer is zero-based, as in List, while Outlook's Recipients collection is
    /// indexed from one.
    /// </summary>
    public class Recipients : List<Recipient>
    {
        public Recipient Add(string Name)
        {
            var recipient = new Recipient { Name = Name, Address = Name, Type = 1 };
            Add(recipient);
            return recipient;
        }

        public void Remove(int Index)
        {
            RemoveAt(Index - 1);
        }

        /// <summary>
        /// Always returns true in this stub; Outlook tries to resolve each recipient against the
        /// address book and returns false if any fails.
        /// </summary>
        public bool ResolveAll()
        {
            return true;
        }
    }

    public class Recipient
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public int Type { get; set; }
        public PropertyAccessor PropertyAccessor => new PropertyAccessor(this);
    }

    public class PropertyAccessor
    {
        private readonly Recipient recipient;

        internal PropertyAccessor(Recipient recipient)
        {
            this.recipient = recipient;
        }

        public dynamic GetProperty(string SchemaName)
        {
            switch (SchemaName)
            {
                case "http://schemas.microsoft.com/mapi/proptag/0x39FE001E":
                    return recipient.Address;
                case "http://schemas.microsoft.com/mapi/proptag/0x3001001E":
                    return recipient.Name;
                default:
                    throw new ArgumentException("Unknown property " + SchemaName);
            }
        }
    }
}
