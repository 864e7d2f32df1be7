// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook). Outlook is the add-in's host
// and is not on this machine: this holds only the members that the add-in and its host program call,
// over one small mail store (default folders, items, recipients, MAPI properties) that the Redemption
// stand-in shares, and a transport that records each message that goes out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0 }
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderOutbox = 4, olFolderSentMail = 5, olFolderInbox = 6, olFolderCalendar = 9, olFolderContacts = 10, olFolderDrafts = 16 }
    public enum OlInspectorClose { olSave = 0, olDiscard = 1 }
    public enum OlExchangeConnectionMode { olNoExchange = 0, olOnline = 800 }

    public delegate void ApplicationEvents_11_QuitEventHandler();
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);
    public interface ApplicationEvents_11_Event { event ApplicationEvents_11_QuitEventHandler Quit; }

    /// <summary>Outlook's collections count from 1.</summary>
    public class OutlookCollection<T> : List<T> { public new T this[int index] => base[index - 1]; }
    public class Items : OutlookCollection<object> { }
    public class Selection : OutlookCollection<object> { }

    public class Application : ApplicationEvents_11_Event
    {
        private ApplicationEvents_11_QuitEventHandler quit;
        private readonly Explorer explorer = new Explorer();
        public Application() { Session = new NameSpace(this); }
        /// <summary>
        /// Unlike Outlook, where Version is read-only and reports the installed build, this value
        /// can be set and defaults to a fixed 12.0 build.
        /// </summary>
        public string Version { get; set; } = "12.0.0.6423";
        public NameSpace Session { get; }
        public Inspectors Inspectors { get; } = new Inspectors();
        public NameSpace GetNamespace(string type) => Session;
        /// <summary>
        /// The type argument is ignored in this stub: every item is a MailItem for Drafts, while
        /// Outlook creates the kind requested.
        /// </summary>
        public object CreateItem(OlItemType type) => new MailItem(Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts));
        /// <summary>
        /// This gives the one explorer every time, never null, while Outlook gives null when no
        /// main window is open.
        /// </summary>
        public Explorer ActiveExplorer() => explorer;
        public Inspector ActiveInspector() => Inspectors.LastOrDefault();
        event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event.Quit { add => quit += value; remove => quit -= value; }
        /// <summary>
        /// Quit here only raises the Quit event and closes nothing, while Outlook also shuts down
        /// its windows and the session.
        /// </summary>
        public void Quit() => quit?.Invoke();
    }

    public class Explorer
    {
        public Explorer() { CommandBars = new CommandBars(this); }
        public Selection Selection { get; } = new Selection();
        public CommandBars CommandBars { get; }
    }

    public class Inspector
    {
        public Inspector(object item) { CurrentItem = item; CommandBars = new CommandBars(this); }
        public object CurrentItem { get; }
        public CommandBars CommandBars { get; }
    }

    public class Inspectors : List<Inspector>
    {
        public event InspectorsEvents_NewInspectorEventHandler NewInspector;
        internal void Open(Inspector inspector) { Add(inspector); NewInspector?.Invoke(inspector); }
    }

    /// <summary>The MAPI session over the store: default folders, named properties, current user, transport.</summary>
    public class NameSpace
    {
        /// <summary>The profile that a MAPI session of its own (Redemption's MAPIUtils) logs on to.</summary>
        internal static NameSpace Profile;
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> folders = new Dictionary<OlDefaultFolders, MAPIFolder>();
        internal readonly List<string> PropertyNames = new List<string>();
        internal readonly Application App;
        private int lastEntryID;

        internal NameSpace(Application app)
        {
            App = app;
            Profile = this;
            string[] names = { "Deleted Items", "Outbox", "Sent Items", "Inbox", "Calendar", "Contacts", "Drafts" };
            OlDefaultFolders[] kinds = (OlDefaultFolders[])Enum.GetValues(typeof(OlDefaultFolders));
            for (int i = 0; i < kinds.Length; i++)
                folders[kinds[i]] = new MAPIFolder(this, names[i]);
        }

        public OlExchangeConnectionMode ExchangeConnectionMode { get; set; }
        /// <summary>
        /// The current user here is the Windows account name with an address at localhost, not one
        /// taken from a mail profile as in Outlook.
        /// </summary>
        public AddressEntry CurrentUser { get; } = new AddressEntry(Environment.UserName, Environment.UserName + "@localhost");
        public List<SentMessage> Transport { get; } = new List<SentMessage>();
        public object MAPIOBJECT => this;
        public MAPIFolder GetDefaultFolder(OlDefaultFolders folder) => folders[folder];
        /// <summary>
        /// Entry IDs here come from a counter as eight hex digits, so the third is 00000003, while
        /// Outlook's are long hex strings of binary IDs.
        /// </summary>
        internal string NewEntryID() => (++lastEntryID).ToString("X8");

        internal MapiMessage Find(string entryID) =>
            folders.Values.SelectMany(f => f.Items).Cast<MapiMessage>().FirstOrDefault(m => m.EntryID == entryID)
            ?? throw new COMException("MAPI_E_NOT_FOUND", unchecked((int)0x8004010F));

        /// <summary>The transport: records the message, then files it in Sent Items unless DeleteAfterSubmit.</summary>
        internal void Deliver(MapiMessage message)
        {
            // Delivery here happens at once inside Send, while Outlook puts the message in the
            // Outbox and sends it later.
            message.Recipients.ResolveAll();
            Transport.Add(new SentMessage(message));
            message.Sent = true;
            message.UnRead = false;
            message.SentOn = DateTime.Now;
            message.Sender = CurrentUser;
            if (message.DeleteAfterSubmit)
                message.Folder.Items.Remove(message);
            else
                message.MoveTo(GetDefaultFolder(OlDefaultFolders.olFolderSentMail));
        }
    }

    /// <summary>What went out: recipients, subject, MAPI properties, and among them the X- headers (string named properties under PS_INTERNET_HEADERS).</summary>
    public class SentMessage
    {
        internal const string InternetHeaders = "{00020386-0000-0000-C000-000000000046}";
        public readonly string Recipients, Subject;
        public readonly Dictionary<int, object> Properties;
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>();

        internal SentMessage(MapiMessage message)
        {
            Properties = new Dictionary<int, object>(message.Props);
            Recipients = string.Join("; ", message.Recipients.Select(r => r.AddressEntry?.Address ?? r.Name));
            Subject = message.Subject;
            List<string> names = message.Store.PropertyNames;
            for (int i = 0; i < names.Count; i++)
                if (names[i].StartsWith(InternetHeaders, StringComparison.OrdinalIgnoreCase)
                    && message.Props.TryGetValue(((0x8000 + i) << 16) | 0x1E, out object value))
                    Headers[names[i].Substring(InternetHeaders.Length)] = (string)value;
        }
    }

    public class MAPIFolder
    {
        internal readonly NameSpace Store;
        internal MAPIFolder(NameSpace store, string name) { Store = store; Name = name; }
        public string Name { get; }
        public Items Items { get; } = new Items();
    }

    /// <summary>A MAPI object of the store with its properties by tag; MAPIOBJECT hands it to Redemption.</summary>
    public class MapiProp
    {
        internal Dictionary<int, object> Props = new Dictionary<int, object>();
        public object MAPIOBJECT => this;
    }

    public class AddressEntry : MapiProp
    {
        internal const int PR_SMTP_ADDRESS = 0x39FE001E;
        public AddressEntry(string name, string smtpAddress) { Name = name; Props[PR_SMTP_ADDRESS] = smtpAddress; }
        public string Name { get; }
        public string Address => (string)Props[PR_SMTP_ADDRESS];
    }

    public class Recipient
    {
        public string Name;
        public int Type;
        public AddressEntry AddressEntry;
    }

    public class Recipients : OutlookCollection<Recipient>
    {
        private readonly MapiMessage owner;
        internal Recipients(MapiMessage owner) { this.owner = owner; }

        public Recipient Add(string name)
        {
            Recipient recipient = new Recipient { Name = name, Type = 1 };
            Add(recipient);
            return recipient;
        }

        /// <summary>An address with @, or a contact's name, resolves to an SMTP address entry; other names stay unresolved.</summary>
        public bool ResolveAll()
        {
            foreach (Recipient r in this.Where(r => r.AddressEntry == null))
            {
                string smtp = r.Name.Contains("@") ? r.Name
                    : owner.Store.GetDefaultFolder(OlDefaultFolders.olFolderContacts).Items.Cast<MapiMessage>()
                        .Where(c => c.Subject == r.Name).SelectMany(c => c.Email).FirstOrDefault(e => !string.IsNullOrEmpty(e));
                if (smtp != null)
                    r.AddressEntry = new AddressEntry(r.Name, smtp);
            }
            return this.All(r => r.AddressEntry != null);
        }
    }

    /// <summary>An item of the store, of any message class; those of class IPM.Note are MailItems.</summary>
    public class MapiMessage : MapiProp
    {
        internal MAPIFolder Folder;
        public string MessageClass, Subject;
        public bool Sent, UnRead, DeleteAfterSubmit;
        public DateTime SentOn, ExpiryTime;
        internal AddressEntry Sender, SentOnBehalfOf;
        internal string[] Email = new string[3];

        internal MapiMessage(string messageClass, MAPIFolder folder) { MessageClass = messageClass; Folder = folder; Recipients = new Recipients(this); }

        internal static MapiMessage Create(string messageClass, MAPIFolder folder) =>
            messageClass.StartsWith("IPM.Note") ? new MailItem(folder, messageClass) : new MapiMessage(messageClass, folder);

        internal NameSpace Store => Folder.Store;
        public string EntryID { get; private set; }
        public Recipients Recipients { get; }
        public string SenderName => Sender?.Name;

        public void Save()
        {
            // A second Save does nothing here, while Outlook writes the item's changes on every
            // call.
            if (EntryID != null)
                return;
            EntryID = Store.NewEntryID();
            Folder.Items.Add(this);
        }

        internal void MoveTo(MAPIFolder folder)
        {
            Save();
            Folder.Items.Remove(this);
            Folder = folder;
            folder.Items.Add(this);
        }

        internal void CopyInto(MapiMessage target)
        {
            target.MessageClass = MessageClass;
            target.Subject = Subject;
            target.Sent = Sent;
            target.UnRead = UnRead;
            target.DeleteAfterSubmit = DeleteAfterSubmit;
            target.SentOn = SentOn;
            target.ExpiryTime = ExpiryTime;
            target.Sender = Sender;
            target.SentOnBehalfOf = SentOnBehalfOf;
            target.Email = (string[])Email.Clone();
            target.Props = new Dictionary<int, object>(Props);
            target.Recipients.Clear();
            target.Recipients.AddRange(Recipients.Select(r => new Recipient { Name = r.Name, Type = r.Type, AddressEntry = r.AddressEntry }));
        }

        /// <summary>Outlook and MAPI refuse to submit a message with no recipients.</summary>
        internal void CheckRecipients()
        {
            if (Recipients.Count == 0)
                throw new COMException("There must be at least one name or contact group in the To, Cc, or Bcc box.");
        }
    }

    public class MailItem : MapiMessage
    {
        internal MailItem(MAPIFolder folder, string messageClass = "IPM.Note") : base(messageClass, folder) { }

        public string To { get => Names(1); set => SetNames(1, value); }
        public string CC { get => Names(2); set => SetNames(2, value); }
        public string BCC { get => Names(3); set => SetNames(3, value); }

        public object Copy()
        {
            MapiMessage copy = Create(MessageClass, Folder);
            CopyInto(copy);
            copy.Save();
            return copy;
        }

        public object Move(MAPIFolder folder)
        {
            MoveTo(folder);
            return this;
        }

        /// <summary>Moves the item to Deleted Items; from there it is gone.</summary>
        public void Delete()
        {
            MAPIFolder deleted = Store.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
            if (Folder == deleted)
                Folder.Items.Remove(this);
            else
                MoveTo(deleted);
        }

        public void Close(OlInspectorClose saveMode)
        {
            if (saveMode == OlInspectorClose.olSave)
                Save();
            Store.App.Inspectors.RemoveAll(i => i.CurrentItem == this);
        }

        /// <summary>
        /// Each Display opens a new inspector here and raises NewInspector, even for an item
        /// already shown, while Outlook brings the open window forward instead.
        /// </summary>
        public void Display() => Store.App.Inspectors.Open(new Inspector(this));

        public void Send()
        {
            CheckRecipients();
            Store.Deliver(this);
        }

        private string Names(int type) => string.Join("; ", Recipients.Where(r => r.Type == type).Select(r => r.Name));

        private void SetNames(int type, string names)
        {
            Recipients.RemoveAll(r => r.Type == type);
            foreach (string name in (names ?? "").Split(';').Select(n => n.Trim()).Where(n => n != ""))
                Recipients.Add(name).Type = type;
        }
    }
}
