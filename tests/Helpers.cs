using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Redemption;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Helpers
{
    /// <summary>
    /// Runs a step and answers each dialog it opens, as a user would (by default: closes it), and
    /// gives the titles of the dialogs it saw.
    /// </summary>
    public static List<string> Dialogs(Action step, Action<Form> answer = null)
    {
        List<string> seen = new List<string>();
        HashSet<Form> answered = new HashSet<Form>();
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && answered.Add(f)).ToList())
            {
                seen.Add(form.Text);
                (answer ?? (f => f.Close()))(form);
            }
        };
        timer.Start();
        try
        {
            step();
        }
        finally
        {
            timer.Dispose();
        }
        return seen;
    }

    /// <summary>A contact, saved in the store's Contacts folder: an item that is not a mail.</summary>
    public static object Contact(OutlookHost host)
    {
        RDOSession session = new RDOSessionClass { MAPIOBJECT = host.Application.Session.MAPIOBJECT };
        RDOMail contact = session.GetDefaultFolder(rdoDefaultFolders.olFolderContacts).Items.Add("IPM.Contact");
        contact.Save();
        return contact.MAPIOBJECT;
    }
}
