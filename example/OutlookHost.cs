// OutlookHost: the program a user runs in place of Outlook. Over the Outlook stand-in of stubs/ it
// does Outlook's part and no more: it loads the add-in through the VSTO loader stand-in, asks for the
// ribbon where Outlook's version is 12 or more, calls the ribbon's callbacks by the names that its
// XML gives, clicks toolbar buttons, and prints what the store and the transport hold.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DalroTix.Office2007;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

public class OutlookHost
{
    public readonly Application Application = new Application();
    public readonly AddInLoader Loader;
    public readonly object Ribbon;
    public readonly XDocument RibbonXml;

    /// <summary>Starts Outlook, of the stand-in's own version unless one is given, and loads the add-in.</summary>
    public OutlookHost(bool exchange = false, string version = null)
    {
        if (version != null)
            Application.Version = version;
        if (exchange)
            Application.Session.ExchangeConnectionMode = OlExchangeConnectionMode.olOnline;
        Loader = new AddInLoader(Application);
        Loader.Load(typeof(DalroTix.ThisAddIn).Assembly);
        if (int.Parse(Application.Version.Split('.')[0]) >= 12)
        {
            Ribbon = Loader.RequestService(typeof(IRibbonExtensibility).GUID);
            RibbonXml = XDocument.Parse(((IRibbonExtensibility)Ribbon).GetCustomUI("Microsoft.Outlook.Mail.Compose"));
            Call(RibbonXml.Root.Attribute("onLoad").Value, new RibbonUI());
        }
    }

    /// <summary>Calls a ribbon callback by name, as Office does.</summary>
    public object Call(string callback, object argument) => Ribbon.GetType().GetMethod(callback).Invoke(Ribbon, new[] { argument });

    public void ClickRibbon(string id, object context)
    {
        XElement button = RibbonXml.Descendants().First(e => (string)e.Attribute("id") == id);
        Call((string)button.Attribute("onAction"), new RibbonControl(id, context));
    }

    public static void ClickToolbar(CommandBars bars, string tag) =>
        bars.Select(bar => bar.FindControl(null, null, tag, null, null)).First(button => button != null).Execute();

    /// <summary>A new mail from "subject|to|cc|bcc", recipients separated by ';'.</summary>
    public MailItem Compose(string mail)
    {
        string[] parts = (mail + "|||").Split('|');
        MailItem item = (MailItem)Application.CreateItem(OlItemType.olMailItem);
        item.Subject = parts[0];
        item.To = parts[1];
        item.CC = parts[2];
        item.BCC = parts[3];
        return item;
    }

    /// <summary>Opens the mail in a compose window and clicks Send with MV, on the ribbon or else on the toolbar.</summary>
    public void Send(string mail)
    {
        Compose(mail).Display();
        Inspector inspector = Application.ActiveInspector();
        if (Ribbon != null)
            ClickRibbon("tagSendMVButton", inspector);
        else
            ClickToolbar(inspector.CommandBars, "tagSendMVButton");
    }

    /// <summary>Sends each mail normally, selects them in Sent Items and clicks Upload to MV on the main window's toolbar.</summary>
    public void Upload(params string[] mails)
    {
        Explorer explorer = Application.ActiveExplorer();
        foreach (string mail in mails)
        {
            MailItem item = Compose(mail);
            item.Send();
            explorer.Selection.Add(item);
        }
        ClickToolbar(explorer.CommandBars, "tagUploadButton");
    }

    public void Settings() => ClickToolbar(Application.ActiveExplorer().CommandBars, "tagSettingsButton");

    public void Quit()
    {
        Application.Quit();
        Loader.Unload();
    }

    public void Print(TextWriter output)
    {
        foreach (OlDefaultFolders kind in new[] { OlDefaultFolders.olFolderDrafts, OlDefaultFolders.olFolderOutbox, OlDefaultFolders.olFolderSentMail, OlDefaultFolders.olFolderDeletedItems })
        {
            MAPIFolder folder = Application.Session.GetDefaultFolder(kind);
            output.WriteLine(folder.Name + ":");
            foreach (MailItem item in folder.Items.OfType<MailItem>())
                output.WriteLine($"  {item.Subject} | to: {item.To} | cc: {item.CC} | bcc: {item.BCC} | {(item.Sent ? "sent" : "unsent")}, {(item.UnRead ? "unread" : "read")}, from {item.SenderName}");
        }
        foreach (SentMessage message in Application.Session.Transport)
            output.WriteLine($"Transport sent: To {message.Recipients} | Subject {message.Subject} | "
                + string.Join(" | ", message.Headers.Select(header => header.Key + ": " + header.Value)));
    }

    public static int Main(string[] args)
    {
        int i = 0;
        bool exchange = false;
        string version = null;
        for (; i < args.Length && args[i].StartsWith("--"); i++)
        {
            if (args[i] == "--exchange")
                exchange = true;
            else if (args[i] == "--version" && i + 1 < args.Length)
                version = args[++i];
        }
        string command = i < args.Length ? args[i] : null;
        string[] mails = args.Skip(i + 1).ToArray();
        if (!(command == "settings" || command == "upload" && mails.Length > 0 || command == "send" && mails.Length == 1))
        {
            Console.Error.WriteLine("usage: OutlookHost.exe [--exchange] [--version 11.0] send MAIL | upload MAIL... | settings\n  MAIL: \"subject|to|cc|bcc\"");
            return 2;
        }

        OutlookHost host = new OutlookHost(exchange, version);
        if (command == "send")
            host.Send(mails[0]);
        else if (command == "upload")
            host.Upload(mails);
        else
            host.Settings();
        host.Print(Console.Out);
        host.Quit();
        return 0;
    }
}

/// <summary>The ribbon control that Office hands to a callback.</summary>
public class RibbonControl : IRibbonControl
{
    public RibbonControl(string id, object context)
    {
        Id = id;
        Context = context;
    }

    public string Id { get; }
    public object Context { get; }
}

class RibbonUI : IRibbonUI
{
}
