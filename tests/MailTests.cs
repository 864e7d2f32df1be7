/*
 * Tests of sending and uploading with an MV copy. Each test sets the stored address in
 * Settings.Default, drives the host, and then checks the simulated transport and the default
 * folders. The copy goes to the stored address. Its X-former-to/cc/bcc headers carry the original
 * recipients, and X-garvivel-draft is "Y" for uploads of existing mails and "N" for sends. With no
 * stored address an error dialog shows and nothing goes out, and the settings dialog saves only on
 * OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalroTix.Properties;
using Microsoft.Office.Interop.Outlook;
using Xunit;

public class MailTests
{
    /// <summary>
    /// Expected copy headers; an empty recipient field of the original is expected as a null value.
    /// </summary>
    private static Dictionary<string, string> Headers(string to, string cc, string bcc, string draft) =>
        new Dictionary<string, string> { ["X-former-to"] = to, ["X-former-cc"] = cc, ["X-former-bcc"] = bcc, ["X-garvivel-draft"] = draft };

    private static Items Folder(OutlookHost host, OlDefaultFolders folder) => host.Application.Session.GetDefaultFolder(folder).Items;

    [Fact]
    public void UploadFromTheToolbarResendsEachSelectedMailToTheStoredAddressAndSkipsOtherItems()
    {
        Settings.Default.emailToSend = "mv@example.org";
        OutlookHost host = new OutlookHost();
        host.Application.ActiveExplorer().Selection.Add(Helpers.Contact(host));

        Assert.Empty(Helpers.Dialogs(() => host.Upload("One|ann@example.org;Bob Stone|carl@example.org|", "Two|dan@example.org||eve@example.org")));

        // The first two transport messages are the originals "One" and "Two", so the rest are
        // uploads. There are only two because the selected contact is skipped.
        SentMessage[] uploads = host.Application.Session.Transport.Skip(2).ToArray();
        Assert.Equal(2, uploads.Length);
        Assert.All(uploads, upload => Assert.Equal("mv@example.org", upload.Recipients));
        Assert.Equal(Headers("ann@example.org,Bob Stone", "carl@example.org", null, "Y"), uploads[0].Headers);
        Assert.Equal(Headers("dan@example.org", null, "eve@example.org", "Y"), uploads[1].Headers);
        Assert.Equal(new[] { "One", "Two" }, Folder(host, OlDefaultFolders.olFolderSentMail).Cast<MailItem>().Select(m => m.Subject));
        host.Quit();
    }

    [Fact]
    public void SendWithMVFromTheRibbon() => AssertSentWithMV(new OutlookHost());

    [Fact]
    public void SendWithMVUnderExchangeGoesThroughTheOutbox() => AssertSentWithMV(new OutlookHost(exchange: true));

    [Fact]
    public void SendWithMVFromTheToolbarWhereOutlookHasNoRibbon() => AssertSentWithMV(new OutlookHost(version: "11.0"));

    private static void AssertSentWithMV(OutlookHost host)
    {
        Settings.Default.emailToSend = "mv@example.org";

        Assert.Empty(Helpers.Dialogs(() => host.Send("Report|ann@example.org;Bob Stone|carl@example.org|dan@example.org")));

        // Sent Mail holds only the original, so the MV copy must not be kept there.
        MailItem original = Folder(host, OlDefaultFolders.olFolderSentMail).Cast<MailItem>().Single();
        Assert.Equal("Report", original.Subject);
        Assert.True(original.Sent && !original.UnRead);
        Assert.Equal(Environment.UserName, original.SenderName);
        Assert.Empty(Folder(host, OlDefaultFolders.olFolderDrafts));
        Assert.Empty(Folder(host, OlDefaultFolders.olFolderDeletedItems));
        Assert.Empty(Folder(host, OlDefaultFolders.olFolderOutbox));
        // The transport must carry exactly one message, the copy, whatever the send path.
        SentMessage copy = host.Application.Session.Transport.Single();
        Assert.Equal("mv@example.org", copy.Recipients);
        Assert.Equal(Headers("ann@example.org,Bob Stone", "carl@example.org", "dan@example.org", "N"), copy.Headers);
        // Only the Exchange path copies PR_RCVD_REPRESENTING_ENTRYID into PR_SENT_REPRESENTING_ENTRYID.
        bool exchange = host.Application.Session.ExchangeConnectionMode != OlExchangeConnectionMode.olNoExchange;
        Assert.Equal(exchange, copy.Properties.ContainsKey(0x00410102));
        host.Quit();
    }

    [Fact]
    public void SendWithNoStoredAddressShowsTheErrorAndSendsNothing()
    {
        Settings.Default.emailToSend = "";
        OutlookHost host = new OutlookHost();

        // The title of the error dialog is the only dialog expected.
        Assert.Equal(new[] { "Garvivel OL plug-in issue occured" }, Helpers.Dialogs(() => host.Send("Report|ann@example.org||")));

        Assert.Empty(host.Application.Session.Transport);
        host.Quit();
    }

    [Fact]
    public void SettingsDialogStoresTheTypedAddressOnOkAndKeepsTheOldOnCancel()
    {
        OutlookHost host = new OutlookHost();
        string shown = null;
        // The returned answer records the address the dialog opened with, types a new one, and
        // clicks the given button.
        Action<Form> type(string address, Func<Form, IButtonControl> button) => form =>
        {
            shown = form.Controls["textBoxEmail"].Text;
            form.Controls["textBoxEmail"].Text = address;
            button(form).PerformClick();
        };

        Assert.Equal(new[] { "Settings" }, Helpers.Dialogs(host.Settings, type("ok@example.org", form => form.AcceptButton)));
        Helpers.Dialogs(host.Settings, type("no@example.org", form => form.CancelButton));

        Assert.Equal("ok@example.org", shown);
        // Reload rereads the stored settings, so the check proves that OK saved the address rather
        // than only changing it in memory.
        Settings.Default.Reload();
        Assert.Equal("ok@example.org", Settings.Default.emailToSend);
        host.Quit();
    }
}
