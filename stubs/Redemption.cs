// Stand-in for Redemption, a commercial COM library over Extended MAPI that is not served here. Its
// RDO objects work on the same store as the Outlook stand-in: an RDO session takes Outlook's session
// through MAPIOBJECT, and each RDOMail is a view of the same item that Outlook's MailItem is.
using System;
using System.Collections;
using System.Linq;
using Microsoft.Office.Interop.Outlook;

namespace Redemption
{
    public enum rdoDefaultFolders { olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderCalendar = 9, olFolderContacts = 10, olFolderDrafts = 16 }
    public enum rdoRecipientType { olTo = 1, olCC = 2, olBCC = 3 }

    public class RDOSession
    {
        private NameSpace store;
        public object MAPIOBJECT { get => store; set => store = (NameSpace)value; }
        public RDOAddressEntry CurrentUser => new RDOAddressEntry(store.CurrentUser);
        public RDOFolder GetDefaultFolder(rdoDefaultFolders folder) => new RDOFolder(store.GetDefaultFolder((OlDefaultFolders)folder));
        /// <summary>
        /// entryIDStore and flags are ignored, and the ID is looked up in the one store, whereas
        /// Redemption uses the store ID to open the item in that store.
        /// </summary>
        public RDOMail GetMessageFromID(string entryID, object entryIDStore = null, object flags = null) => RDOMail.Of(store.Find(entryID));
    }

    public class RDOSessionClass : RDOSession { }

    public class RDOFolder
    {
        private readonly MAPIFolder folder;
        internal RDOFolder(MAPIFolder folder) { this.folder = folder; }
        public RDOItems Items => new RDOItems(folder);
    }

    /// <summary>A folder's items, counted from 1.</summary>
    public class RDOItems : IEnumerable
    {
        private readonly MAPIFolder folder;
        internal RDOItems(MAPIFolder folder) { this.folder = folder; }
        public int Count => folder.Items.Count;
        public RDOMail this[int index] => RDOMail.Of((MapiMessage)folder.Items[index]);
        public MAPITable MAPITable => new MAPITable();
        public RDOMail Add(object messageClass) => RDOMail.Of(MapiMessage.Create((string)messageClass, folder));
        public IEnumerator GetEnumerator() => folder.Items.Cast<MapiMessage>().Select(RDOMail.Of).ToList().GetEnumerator();
    }

    public class MAPITable
    {
        /// <summary>
        /// Redemption runs the query over the MAPI table and returns the rows; this stub always
        /// throws.
        /// </summary>
        public object ExecSQL(string sql) => throw new NotSupportedException("This Redemption stand-in has no SQL engine over MAPI tables.");
    }

    public class RDOMail
    {
        internal readonly MapiMessage Message;
        internal RDOMail(MapiMessage message) { Message = message; }

        internal static RDOMail Of(MapiMessage message) =>
            message.MessageClass == "IPM.Contact" ? new RDOContactItem(message)
            : message.MessageClass == "IPM.Appointment" ? new RDOAppointmentItem(message)
            : new RDOMail(message);

        public object MAPIOBJECT => Message;
        public string MessageClass => Message.MessageClass;
        public bool Sent { get => Message.Sent; set => Message.Sent = value; }
        public bool UnRead { get => Message.UnRead; set => Message.UnRead = value; }
        public DateTime SentOn { get => Message.SentOn; set => Message.SentOn = value; }
        public RDOAddressEntry Sender { get => RDOAddressEntry.Of(Message.Sender); set => Message.Sender = value?.Entry; }
        public RDOAddressEntry SentOnBehalfOf { get => RDOAddressEntry.Of(Message.SentOnBehalfOf); set => Message.SentOnBehalfOf = value?.Entry; }
        public RDORecipients Recipients => new RDORecipients(Message.Recipients);
        public void CopyTo(object target) => Message.CopyInto(((RDOMail)target).Message);
        public void Save() => Message.Save();

        /// <summary>Submits the message into the Outbox; MAPIUtils.DeliverNow sends it.</summary>
        public void Send()
        {
            Message.CheckRecipients();
            Message.MoveTo(Message.Store.GetDefaultFolder(OlDefaultFolders.olFolderOutbox));
        }
    }

    public class RDOContactItem : RDOMail
    {
        internal RDOContactItem(MapiMessage message) : base(message) { }
        public string Email1Address { get => Message.Email[0]; set => Message.Email[0] = value; }
        public string Email2Address { get => Message.Email[1]; set => Message.Email[1] = value; }
        public string Email3Address { get => Message.Email[2]; set => Message.Email[2] = value; }
    }

    public class RDOAppointmentItem : RDOMail
    {
        internal RDOAppointmentItem(MapiMessage message) : base(message) { }
        public DateTime ExpiryTime { get => Message.ExpiryTime; set => Message.ExpiryTime = value; }
    }

    public class RDORecipients : IEnumerable
    {
        private readonly Recipients recipients;
        internal RDORecipients(Recipients recipients) { this.recipients = recipients; }
        public bool ResolveAll() => recipients.ResolveAll();
        public IEnumerator GetEnumerator() => recipients.Select(r => new RDORecipient(r)).ToList().GetEnumerator();
    }

    public class RDORecipient
    {
        private readonly Recipient recipient;
        internal RDORecipient(Recipient recipient) { this.recipient = recipient; }
        public string Name => recipient.Name;
        public int Type => recipient.Type;
        public RDOAddressEntry AddressEntry => RDOAddressEntry.Of(recipient.AddressEntry);
    }

    public class RDOAddressEntry
    {
        internal readonly AddressEntry Entry;
        internal RDOAddressEntry(AddressEntry entry) { Entry = entry; }
        internal static RDOAddressEntry Of(AddressEntry entry) => entry == null ? null : new RDOAddressEntry(entry);
        public string Name => Entry.Name;
        public string SMTPAddress => Entry.Address;
    }

    public class MAPIUtils
    {
        /// <summary>One id a name, from 0x8000 up, in the high word of the tag; the type is left for the caller.</summary>
        public int GetIDsFromNames(object mapiObject, string guid, string name, bool create)
        {
            var names = ((MapiMessage)mapiObject).Store.PropertyNames;
            int index = names.IndexOf(guid + name);
            if (index < 0 && create)
            {
                names.Add(guid + name);
                index = names.Count - 1;
            }
            return index < 0 ? 0 : (0x8000 + index) << 16;
        }

        /// <summary>
        /// The save flag is ignored and the value only goes into Props, whereas Redemption saves
        /// the object when save is true.
        /// </summary>
        public void HrSetOneProp(object mapiObject, int propTag, object value, bool save) => ((MapiProp)mapiObject).Props[propTag] = value;

        /// <summary>The property's value, or null where the object has none.</summary>
        public object HrGetOneProp(object mapiObject, int propTag) =>
            ((MapiProp)mapiObject).Props.TryGetValue(propTag, out object value) ? value : null;

        /// <summary>Sends what waits in the Outbox of the profile's store.</summary>
        public void DeliverNow(int flags, int hwnd)
        {
            MAPIFolder outbox = NameSpace.Profile.GetDefaultFolder(OlDefaultFolders.olFolderOutbox);
            foreach (MapiMessage message in outbox.Items.Cast<MapiMessage>().ToList())
                NameSpace.Profile.Deliver(message);
        }
    }
}
