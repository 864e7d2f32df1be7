/*
 * Tests of the add-in loaded into a simulated Outlook host. Under Outlook 11.0, which has no
 * ribbon, it adds one explorer toolbar and a bar on each compose window, and these are removed on
 * Quit. Otherwise it gives ribbon XML to compose windows only, and the tab's visibility follows
 * the selection or the open item. Each test builds its own OutlookHost and ends by quitting it or
 * unloading the add-in.
 */
using System;
using System.Linq;
using DalroTix;
using DalroTix.Office2007;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Xunit;

public class AddInTests
{
    [Fact]
    public void LoadAttachesBothWrappersAndQuitThenShutdownReleaseThem()
    {
        OutlookHost host = new OutlookHost(version: "11.0");
        CommandBars bars = host.Application.ActiveExplorer().CommandBars;
        // Single throws unless the explorer has exactly one bar, and the bar must hold the upload
        // and settings buttons in this order.
        Assert.Equal(new[] { "tagUploadButton", "tagSettingsButton" }, bars.Single().Controls.Select(c => c.Tag));
        host.Compose("Before|ann@example.org").Display();
        Assert.Single(host.Application.ActiveInspector().CommandBars);

        // Quitting the application, before the loader's Unload, must already empty the explorer
        // bar and stop new inspectors from getting one.
        host.Application.Quit();

        Assert.Empty(bars);
        host.Compose("After|ann@example.org").Display();
        Assert.Empty(host.Application.ActiveInspector().CommandBars);
        host.Loader.Unload();
    }

    [Fact]
    public void RibbonGivesItsXmlToTheComposeWindowOnlyAndHasEachCallbackItNames()
    {
        OutlookHost host = new OutlookHost();

        Assert.True(Globals.ThisAddIn.HasRibbon());
        // The loader passes the GUID on to the add-in: the ribbon interface's GUID gives the
        // host's ribbon, and any other GUID gives null.
        Assert.Same(host.Ribbon, host.Loader.RequestService(typeof(IRibbonExtensibility).GUID));
        Assert.Null(host.Loader.RequestService(Guid.NewGuid()));
        Assert.Equal("", ((IRibbonExtensibility)host.Ribbon).GetCustomUI("Microsoft.Outlook.Mail.Read"));
        Assert.Equal(new[] { "tagSendMVButton", "tagUploadButton", "tagSettingsButton" },
            host.RibbonXml.Descendants().Where(e => e.Name.LocalName == "button").Select(e => (string)e.Attribute("id")));
        string[] callbacks = host.RibbonXml.Descendants().SelectMany(e => e.Attributes())
            .Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get")).Select(a => a.Value).Distinct().ToArray();
        // Eight distinct names come from the attributes starting with "on" or "get"; GetMethod
        // finds only public methods, so each callback must be public on RibbonX.
        Assert.Equal(8, callbacks.Length);
        Assert.All(callbacks, name => Assert.NotNull(typeof(RibbonX).GetMethod(name)));
        host.Quit();
    }

    [Fact]
    public void TabShowsForOneSentMailSelectedOrOpenAndOutsideOutlooksWindows()
    {
        OutlookHost host = new OutlookHost();
        MailItem sent = host.Compose("Sent|ann@example.org");
        sent.Send();
        MailItem draft = host.Compose("Draft|ann@example.org");
        Explorer explorer = host.Application.ActiveExplorer();
        Func<object, bool> visible = context => (bool)host.Call("Tab_GetVisible", new RibbonControl("tabGarvivel", context));

        explorer.Selection.Add(sent);
        Assert.True(visible(explorer));
        explorer.Selection.Add(draft);
        // The tab shows only for exactly one selected sent mail: a sent mail with a draft, a draft
        // alone, or a contact all hide it.
        Assert.False(visible(explorer));
        explorer.Selection.Remove(sent);
        Assert.False(visible(explorer));
        explorer.Selection.Clear();
        explorer.Selection.Add(Helpers.Contact(host));
        Assert.False(visible(explorer));
        Assert.True(visible(new Inspector(sent)));
        Assert.False(visible(new Inspector(draft)));
        Assert.False(visible(new Inspector(Helpers.Contact(host))));
        // A null context, which is outside Outlook's windows, shows the tab.
        Assert.True(visible(null));
        host.Quit();
    }

    [Fact]
    public void ToolbarButtonOfATagOnTheBarIsReusedAndWithoutIconShowsItsCaption()
    {
        OutlookHost host = new OutlookHost();
        CommandBar bar = host.Application.ActiveExplorer().CommandBars.Single();
        CommandBarButton upload = bar.FindControl(null, null, "tagUploadButton", null, null);

        // The tag already exists on the bar, so the same button comes back and keeps "Upload to
        // MV" rather than taking "Other". A missing icon with a null caption gives a caption-style
        // button reading "<MissingIcon>", which makes three controls.
        Assert.Same(upload, OutlookUtils.addToolbarButton(bar, "Other", "tagUploadButton", "tools_48x48"));
        Assert.Equal("Upload to MV", upload.Caption);
        CommandBarButton bare = OutlookUtils.addToolbarButton(bar, null, "tagBare", "no_such_icon");
        Assert.Equal(MsoButtonStyle.msoButtonCaption, bare.Style);
        Assert.Equal("<MissingIcon>", bare.Caption);
        Assert.Equal(3, bar.Controls.Count);
        host.Quit();
    }
}
