/*
 * Sends copies of Outlook mail items to one configured address, and records the copy's former To,
 * CC and BCC recipients plus a draft flag as named MAPI string properties on that copy. UploadToMV
 * and SendWithMV both pass a copy to ChangeAndSend. SendWithMV first files a sent-looking
 * duplicate of the original through SaveOriginalInSent, which then moves the original to Deleted
 * Items and deletes it. ChangeAndSend must read the recipients through GetFields before it
 * overwrites them. It then writes the properties with AddXHeader and submits either through
 * Outlook or through ExchangeWorkaround.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using Redemption;

namespace DalroTix
{
    class MainFunctionality
    {
        /// <summary>
        /// GetFields appends this separator after each address, and RemoveLastComma strips only
        /// this character from the end, so the two stay in step through this constant.
        /// </summary>
        private const char HeaderItemDelimiter = ','; 
        

        /// <summary>
        /// Saves first so the item exists in the store before its MAPI object is used, and saves
        /// again so the new property is persisted. GetIDsFromNames is called with create set to
        /// true: an unknown name gets a new id and a known name returns its existing id.
        /// HrSetOneProp then adds the value or overwrites it. The ref parameter is never
        /// reassigned.
        /// </summary>
        private static void AddXHeader(ref Outlook.MailItem mailItem, string name, string value)
        {
            mailItem.Save();
            MAPIUtils mapiUtils = new MAPIUtils();

            /// To add a custom MAPI property we will have to do two things:
            /// 1. first we'll have to resolve a property id from the property name.
            /// We use the Redemption method MAPIUtils.GetIDsFromNames.
            /// 2. we'll add (or update, if it already exists) the new property on the outlook MAPI
            /// object, using the Redemption method MAPIUtils.HrSetOneProp
            int NewPropTag = mapiUtils.GetIDsFromNames(mailItem.MAPIOBJECT, ("{00020386-0000-0000-C000-000000000046}"), name, true);
            // The OR only adds bits, so the resolved id is kept and the same name always yields
            // the same tag.
            NewPropTag |= 0x1E; //adding the type in the property

            mapiUtils.HrSetOneProp(mailItem.MAPIOBJECT, NewPropTag, value, true);

            mailItem.Save();
        }



        /// <summary>
        /// Each MailItem in the selection is copied, and only the copy is rewritten and sent in
        /// Upload mode; non-mail items are skipped. A failed copy shows a message box and the loop
        /// moves on to the next item. Exceptions from ChangeAndSend are not caught here and
        /// propagate to the caller.
        /// </summary>
        public static void UploadToMV(Microsoft.Office.Interop.Outlook.Selection Selection)
        {
            if (Selection == null)
                return; 

            if (Selection != null)
                foreach (Object item in Selection)
                {
                    if (item is Outlook.MailItem)
                    {
                        Outlook.MailItem original = item as Outlook.MailItem;
                        

                        Outlook.MailItem newMailItem = null;
                            try
                            {
                                newMailItem = original.Copy() as Microsoft.Office.Interop.Outlook.MailItem;
                            }
                            catch (Exception e)
                            {
                                System.Windows.Forms.MessageBox.Show(e.Message, "Message copy creation issue",
                           MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                
                            }

                        if(newMailItem!=null)
                           ChangeAndSend(ref newMailItem, GarvivelMode.Upload);
                    }
                }
        }

        /// <summary>
        /// Upload gives "Y"; Send and any other mode give "N".
        /// </summary>
        private static String GetXHeaderDraftValue(GarvivelMode mode)
        {
            switch(mode)
            {
                case GarvivelMode.Upload : return "Y"; 
                case GarvivelMode.Send : return "N"; 
                default:return "N"; 
            }
        }

        /// <summary>
        /// Creates a copy of the original in the default Sent Items folder through Redemption. The
        /// copy is stamped as sent now by the current user and marked read. The original is then
        /// moved to Deleted Items, given a "_deleted" subject suffix and deleted there.
        /// </summary>
        private static void SaveOriginalInSent(Outlook.MailItem original)
        {
            Redemption.RDOSession session = new Redemption.RDOSessionClass();
            // Binding to Outlook's own MAPI session lets Redemption open the item by the EntryID
            // that Outlook reports.
            session.MAPIOBJECT = Globals.ThisAddIn.Application.Session.MAPIOBJECT;
            
            
            Redemption.RDOFolder sentFolder = session.GetDefaultFolder(Redemption.rdoDefaultFolders.olFolderSentMail);
            
            // Saving guarantees the original has an EntryID before GetMessageFromID.
            original.Save(); 
            RDOMail  currentSent = session.GetMessageFromID(original.EntryID);

            // Creating the new item with the source message class before CopyTo keeps the same
            // item type in Sent Items.
            RDOMail   newSent = sentFolder.Items.Add(currentSent.MessageClass);
            currentSent.CopyTo(newSent);
            
            newSent.Sent = true;
            newSent.SentOn = System.DateTime.Now; 
            newSent.Sender = session.CurrentUser;
            newSent.SentOnBehalfOf = session.CurrentUser;
            newSent.UnRead = false;
            newSent.Save(); 

            // delete old removed

          Outlook.MAPIFolder deleted  = Globals.ThisAddIn.Application.Session.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderDeletedItems);
          original.Close(Microsoft.Office.Interop.Outlook.OlInspectorClose.olSave);
          // The subject change and Delete act on the item returned by Move, which is the copy in
          // Deleted Items.
          Outlook.MailItem deletedItem = original.Move(deleted) as Outlook.MailItem; 
          deletedItem.Subject +="_deleted";
          deletedItem.Save();
          deletedItem.Delete(); 

         
        }


        /// <summary>
        /// The copy is taken before SaveOriginalInSent, because that call moves and deletes
        /// mailItem. Any exception from copying, filing or sending is shown through
        /// showErrorMessage.
        /// </summary>
        public static void SendWithMV(Outlook.MailItem mailItem)
        {
            try
            {
                Outlook.MailItem newMailItem = mailItem.Copy() as Microsoft.Office.Interop.Outlook.MailItem;

                SaveOriginalInSent(mailItem);

                ChangeAndSend(ref newMailItem, GarvivelMode.Send);
            }
            catch (Exception e)
                        {
                            ThisAddIn.showErrorMessage(e);
                        }
        }

        /***
         * 1. extract current recipient information into three strings
         * 2. set all recipients to default mail address, and remove cc and 
         *bcc recipients. Save the state into the X-header fields
         * 3. add X-header fields
         * 4. send the mail 
         ***/
        private static void ChangeAndSend(ref Outlook.MailItem newMailItem, GarvivelMode mode)
        {
            // Every recipient on the copy is replaced by this single configured address.
            string email = Properties.Settings.Default.emailToSend;

            // This must run before CC, BCC and To are cleared below, or the former-recipient
            // properties would be captured from the new values.
            MailItemFields fields = GetFields(newMailItem);

            newMailItem.CC = "";
            newMailItem.BCC = "";
            newMailItem.To = email;

            // GetFields returns null for a recipient type with no entries, so null is the value
            // passed for that property.
            AddXHeader(ref newMailItem, "X-former-to", fields.To);
            AddXHeader(ref newMailItem, "X-former-cc", fields.CC);
            AddXHeader(ref newMailItem, "X-former-bcc", fields.BCC);

            AddXHeader(ref newMailItem, "X-garvivel-draft", GetXHeaderDraftValue(mode));
            // The submitted copy is not kept in Sent Items; in the Send path, SaveOriginalInSent
            // has already filed the sent record.
            newMailItem.DeleteAfterSubmit = true;


            // Exchange profiles are sent through Redemption after the sender entry id is set;
            // other profiles use Outlook's own Send.
            if (IsExchange(newMailItem))
            {
                ExchangeWorkaround(ref newMailItem); 
            }
            else
            {
                newMailItem.Send();
            }
        }

        /// <summary>
        /// Opens the already-saved copy through a Redemption session on Outlook's MAPI session. It
        /// copies one entry id property to another, as the comments below describe, then saves and
        /// sends through Redemption and asks for delivery.
        /// </summary>
        private static void ExchangeWorkaround(ref Outlook.MailItem newMailItem)
        {
            RDOMail rdoMail = null;
                RDOSessionClass rdoOlSess = new RDOSessionClass(); 
                rdoOlSess.MAPIOBJECT =  Globals.ThisAddIn.Application.Session.MAPIOBJECT;
 
        		// EntryID is read before this Save, but it is already set, because AddXHeader
        		// saved the item earlier in ChangeAndSend.
        		string strMsgID  = newMailItem.EntryID;
                newMailItem.Save(); 
                // access the message that we have just saved through Outlook
                rdoMail = rdoOlSess.GetMessageFromID(strMsgID);
      
         
        		// get the PR_RCVD_REPRESENTING_ENTRYID property value from the message
        		// and save it to the PR_SENT_REPRESENTING_ENTRYID property
        		MAPIUtils mapiUtils = new MAPIUtils(); 
        		object val = mapiUtils.HrGetOneProp(rdoMail.MAPIOBJECT, 0x00430102);
        		mapiUtils.HrSetOneProp(rdoMail.MAPIOBJECT, 0x00410102, val, true);

        rdoMail.Save(); 
        rdoMail.Send();
   
mapiUtils.DeliverNow(3, 0);

        }



        /// <summary>
        /// Reload discards unsaved in-memory setting changes before the form is shown. emailToSend
        /// is stored only when the dialog closes with OK; any other result leaves it unchanged.
        /// </summary>
        public static void SettingDialog()
        {
            Properties.Settings.Default.Reload(); 
            SettingsForm sf = new SettingsForm();
            sf.ShowDialog();
            if (sf.DialogResult == DialogResult.OK)
            {
                Properties.Settings.Default.emailToSend = sf.storedEmail;
                Properties.Settings.Default.Save();
            }
        }


        

        /// <summary>
        /// Builds comma-joined To, CC and BCC lists from the recipients after they are resolved
        /// through Redemption. A recipient with an address entry contributes its SMTP address, and
        /// one without an address entry contributes its display name. One whose address entry has a
        /// null SMTP address is left out. For example, To recipients "a@x" and an unresolved "Bob"
        /// give "a@x,Bob", and a type with no recipients gives null.
        /// </summary>
        public static MailItemFields GetFields(Outlook.MailItem Item)
        {
            // The item is saved so it has an EntryID for GetMessageFromID.
            Item.Save();
            Redemption.RDOMail rdoMail = null;
            
            Redemption.RDOSessionClass rdo = new Redemption.RDOSessionClass(); 
            rdo.MAPIOBJECT =  Globals.ThisAddIn.Application.Session.MAPIOBJECT;
            
                        string strEntryID;
        
                        string strTo = "";
                        string strCc = "";
                        string strBc = "";
        
                        
                            strEntryID = Item.EntryID;
        
                            rdoMail = rdo.GetMessageFromID(strEntryID, null,null);

                    // Resolving on the Redemption message fills AddressEntry where possible before
                    // the loop tests it.
                    rdoMail.Recipients.ResolveAll(); 

                        foreach (Redemption.RDORecipient recipient in rdoMail.Recipients)
                        {
                            if (recipient.AddressEntry != null 
                                &&recipient.AddressEntry.SMTPAddress != null )
                            {
                                switch (recipient.Type)
                                {
                                    case (int)Redemption.rdoRecipientType.olTo :
                                        strTo += recipient.AddressEntry.SMTPAddress + HeaderItemDelimiter; 
                                        break;
                                    case (int)Redemption.rdoRecipientType.olCC :
                                            strCc += recipient.AddressEntry.SMTPAddress + HeaderItemDelimiter ;
                                        break;
                                    case (int)Redemption.rdoRecipientType.olBCC:
                                        strBc += recipient.AddressEntry.SMTPAddress + HeaderItemDelimiter ;
                                        break;
                                    default: 
                                        //ignore
                                        break;
                                }
                            }
                            else if (recipient.AddressEntry == null)
                            {
                                switch (recipient.Type)
                                {
                                    case (int)Redemption.rdoRecipientType.olTo:
                                        strTo += recipient.Name + HeaderItemDelimiter;
                                        break;
                                    case (int)Redemption.rdoRecipientType.olCC:
                                        strCc += recipient.Name + HeaderItemDelimiter;
                                        break;
                                    case (int)Redemption.rdoRecipientType.olBCC:
                                        strBc += recipient.Name + HeaderItemDelimiter;
                                        break;
                                    default:
                                        //ignore
                                        break;
                                }
                            }
                        }
                    


        
             

            // Empty lists become null, so the checks below only trim lists that have content.
            if (strTo == "")
                strTo = null;
            if (strCc == "")
                strCc = null;
            if (strBc == "")
                strBc = null;
            // now remove the trailing delimiter left at the end of strTo, strCc,
            // and strBc
             if (strTo != null)
                {
                   RemoveLastComma(ref strTo);
                }

                if (strCc != null)
                {
                   RemoveLastComma(ref strCc);
                }

                if (strBc != null)
                {
                    RemoveLastComma(ref strBc);
                }
            

            return new MailItemFields(strTo, strCc, strBc);
        }

        /// <summary>
        /// Decides from the session's Exchange connection mode: any mode other than olNoExchange
        /// counts as Exchange.
        /// </summary>
        private static bool IsExchange(Microsoft.Office.Interop.Outlook.MailItem item)
        {
            //try to get the namespace for the exchange
            Microsoft.Office.Interop.Outlook.NameSpace mapiNS =  Globals.ThisAddIn.Application.GetNamespace("MAPI");

            //the exchange connection mode
            return mapiNS.ExchangeConnectionMode != Microsoft.Office.Interop.Outlook.OlExchangeConnectionMode.olNoExchange;
            
        }

        /// <summary>
        /// Removes at most one trailing delimiter, so "a,b,," becomes "a,b,". Null or empty input
        /// is left as it is.
        /// </summary>
        private static void RemoveLastComma(ref string str)
        {
            if (str == null || str == "")
            {
                return; 
            }
            if (str[str.Length - 1] == HeaderItemDelimiter)
            {
                str= str.Remove(str.Length - 1, 1);
            }
        }
    }
}
