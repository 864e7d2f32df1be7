/*
 * Provides shared Outlook routines: resolving an address to SMTP, running SQL on a folder's MAPI
 * table, adding command bar buttons with icons, and reading the Outlook major version. It also
 * collects mail, contacts and appointments from folders through Redemption. Each Redemption-based
 * method creates its own RDOSession bound to Outlook's MAPI session. The button code picks between
 * pasting a bitmap through the clipboard and setting Picture and Mask, based on the version and
 * the toolbar's parent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using stdole;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Resources;
using ADODB;
using Redemption;


namespace DalroTix
{
    class OutlookUtils
    {
        /// <summary>
        /// Adds the address as a recipient on a temporary mail item, resolves it and reads one
        /// property from the resolved address entry. The item is then discarded. If that property
        /// is null, the input address is returned unchanged.
        /// </summary>
        public static string toSmtpAddress(string exchangeAddress)
        {
            Microsoft.Office.Interop.Outlook.MailItem mailitem;
            mailitem = (Microsoft.Office.Interop.Outlook.MailItem)(Globals.ThisAddIn.Application.CreateItem(
                                    Microsoft.Office.Interop.Outlook.OlItemType.olMailItem));
            mailitem.Recipients.Add(exchangeAddress); 
            Redemption.MAPIUtils mapiUtils = new Redemption.MAPIUtils();
            mailitem.Recipients.ResolveAll();
            String address = (string)  mapiUtils.HrGetOneProp(mailitem.Recipients[1].AddressEntry.MAPIOBJECT, 0x39FE001E);
            // olDiscard closes the temporary item without saving it.
            mailitem.Close(Microsoft.Office.Interop.Outlook.OlInspectorClose.olDiscard);
            if (address != null)
            {
                return address;
            }
            return exchangeAddress;
        }
        

        /// <summary>
        /// Runs sql against the folder's MAPITable and returns the ADO Recordset. On any exception
        /// the error is shown and null is returned, so callers must check for null.
        /// </summary>
        public static Recordset execSqlQueryInFolder(Redemption.RDOFolder folder , String sql)
        {
            try
            {
                return (Recordset)folder.Items.MAPITable.ExecSQL(sql);

            }
            catch (Exception e)
            {
                ThisAddIn.showErrorMessage(e);
            }
            return null;
        }

        /// <summary>
        /// A control already carrying the tag is returned as it is, so repeated calls add no
        /// duplicates and do not update its caption or icon. Otherwise a temporary button is added
        /// and its style is chosen from which of icon and caption exist. The face is set next, then
        /// the caption and tag.
        /// </summary>
        public static Microsoft.Office.Core.CommandBarButton addToolbarButton(Microsoft.Office.Core.CommandBar toolbar , string caption , string tag  , string imagekey )
        {
            object missing = System.Reflection.Missing.Value;
            //first try to find the control by tag in case it already exists on the toolbar
            Microsoft.Office.Core.CommandBarButton smartTouchButton = null;
            smartTouchButton = toolbar.FindControl(missing, missing,tag, missing, missing) as Microsoft.Office.Core.CommandBarButton;
            if (smartTouchButton != null)
            {
                return smartTouchButton;
            }

            //control does not exist, add it to the toolbar
            smartTouchButton = toolbar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, missing, missing, missing,true) as Microsoft.Office.Core.CommandBarButton;

            //set the icon for the button
            IPictureDisp icon = ToolbarIcons.getIcon(imagekey);
            IPictureDisp mask = ToolbarIcons.getMask(imagekey);

            // Without an icon the button shows only its caption, and a null caption becomes a
            // placeholder so the button is not blank.
            if (icon == null)
            {
                if (caption == null)
                {
                    caption = "<MissingIcon>";
                }

                //if we cant find the icon let just show the button without it
                smartTouchButton.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonCaption;
            }
            else
            {
                if (caption == null)
                {
                    //no caption is provided so lets just show the icon
                    smartTouchButton.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonIcon;
                }
                else
                {
                    //a caption is provided so lets show both the icon and the caption
                    smartTouchButton.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonIconAndCaption;
                }
            }




            // The bitmap is pasted through the clipboard only when the major version is below 12
            // and the toolbar's parent is neither an Inspector nor an Explorer. Pasting replaces
            // the user's clipboard contents. In every other case Picture and Mask are set, but
            // only when both were found.
            if (isOffice2003orLower() && !IsStandardEditor(toolbar) && !ExplorerToolbar(toolbar))
            {
                Bitmap bitmap = ToolbarIcons.getBitmapByKey(imagekey);
                if (bitmap != null)
                {
                    Clipboard.SetImage(bitmap);
                    smartTouchButton.PasteFace();
                    
                }
            }
            else if (icon != null && mask != null)//office 2007 style
            {
                smartTouchButton.Picture = icon;
                smartTouchButton.Mask = mask;
                
                
            }

            //set the caption
            smartTouchButton.Caption = caption;



            //set the button tag
            smartTouchButton.Tag = tag;

            return smartTouchButton;
        }

       

        private static bool ExplorerToolbar(Microsoft.Office.Core.CommandBar toolbar)
        {
            if (toolbar.Parent is Microsoft.Office.Interop.Outlook.Explorer)
            {
                return true;
            }
            return false; 
        }

        private static bool IsStandardEditor(Microsoft.Office.Core.CommandBar toolbar)
        {
            if (toolbar.Parent is Microsoft.Office.Interop.Outlook.Inspector)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the text before the first dot of Application.Version as the major number. For
        /// example, "11.0.x" gives 11, which is below 12 and returns true.
        /// </summary>
        private static bool isOffice2003orLower()
        {
            string version = Globals.ThisAddIn.Application.Version;
            int nDx = version.IndexOf(".");
            string firstNumber = version.Substring(0, nDx);
            int res = Convert.ToInt32(firstNumber);
            return res < 12;
        }

        /// <summary>
        /// Uses the same parsing as isOffice2003orLower but returns the major number itself.
        /// </summary>
        public static int GetVersion()
        {
            string version = Globals.ThisAddIn.Application.Version;
            int nDx = version.IndexOf(".");
            string firstNumber = version.Substring(0, nDx);
            return Convert.ToInt32(firstNumber);
        }

        /// <summary>
        /// Keeps only items whose MessageClass is exactly "IPM.Note", so derived classes such as
        /// "IPM.Note.X" are skipped.
        /// </summary>
        public static List<RDOMail> getMailFromFolder(RDOFolder folder)
        {
            List<RDOMail> items = new List<RDOMail>();
            
            foreach (Redemption.RDOMail item in folder.Items)
            {
                if (item.MessageClass == "IPM.Note") 
                {
                    items.Add(item);
                }
                
            }
            return items;
        }

        /// <summary>
        /// Scans the default Contacts folder for items of exactly class "IPM.Contact" and keeps
        /// those with at least one non-empty Email1, Email2 or Email3 address.
        /// </summary>
        public static List<RDOContactItem> getContactsWithEmails() 
        {
            List<RDOContactItem> items = new List<RDOContactItem>();
            Redemption.RDOSessionClass rdoSession = new Redemption.RDOSessionClass();
            rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;

            Redemption.RDOFolder current = rdoSession.GetDefaultFolder(Redemption.rdoDefaultFolders.olFolderContacts);
            foreach (RDOMail item in current.Items)
            {
                if (item.MessageClass == "IPM.Contact")
                {
                    RDOContactItem cont = item as RDOContactItem;
                    if ((cont.Email1Address != null && cont.Email1Address.Length > 0) || (cont.Email2Address != null && cont.Email2Address.Length > 0) || (cont.Email3Address != null && cont.Email3Address.Length > 0))
                    {
                        items.Add(cont);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Walks the default Calendar by index starting at 1, as the Items collection is 1-based.
        /// Appointments whose ExpiryTime is later than now are kept.
        /// </summary>
        public static List<RDOAppointmentItem> getAppointments()
        {
            List<RDOAppointmentItem> items = new List<RDOAppointmentItem>();
            Redemption.RDOSessionClass rdoSession = new Redemption.RDOSessionClass();
            rdoSession.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;

            Redemption.RDOFolder current = rdoSession.GetDefaultFolder(Redemption.rdoDefaultFolders.olFolderCalendar);

            for (int i = 1; i <= current.Items.Count; ++i)
            {
                RDOMail item = current.Items[i];
                if (item.MessageClass == "IPM.Appointment")
                {
                    RDOAppointmentItem appointment = item as RDOAppointmentItem;
                    if(appointment.ExpiryTime > DateTime.Now)
                    {
                        items.Add(appointment);
                    }
                } 
            }
            return items;
        }

        /// <summary>
        /// CodeBase is a URI, so wrapping the directory in Uri and taking LocalPath turns it into a
        /// file system path.
        /// </summary>
        public static String getAddinDir()
        {
            System.Uri uri = new System.Uri(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase));
            return uri.LocalPath;
        }


    }
}
