/*
 * Supplies Office ribbon callbacks: Office asks GetCustomUI for the ribbon XML, then calls the
 * methods that XML names to decide visibility, fetch images and handle clicks. Clicks are
 * forwarded to ExplorerWrapper, InspectorWrapper and MainFunctionality. ConvertImage turns the
 * bitmap resources into the IPictureDisp form the ribbon needs.
 */
using System;
using System.Text;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using stdole;
using DalroTix.Office2007;
using Microsoft.Office.Interop.Outlook;


namespace DalroTix
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class RibbonX : IRibbonExtensibility, IDisposable
    {        
        /// <summary>
        /// Set in Ribbon_Load and null until Office has loaded the ribbon.
        /// </summary>
        private IRibbonUI ribbon;

        // Ribbon's constructor.
        public RibbonX()
        {

        }

        public void Dispose()
        {
        }

        public string GetCustomUI(string ribbonID)
        {
            // Here you can return different XML depending on 
            // the value of ribbonID.  Only the mail compose
            // window gets the custom ribbon.
            if (ribbonID == "Microsoft.Outlook.Mail.Compose")
            {
                return DalroTix.Properties.Resources.RibbonXml;
            }
            // An empty string adds no custom UI for any other ribbon id.
            return String.Empty;
        }

        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            // Now that the ribbon has been loaded, let's set 
            // an instance-level variable so that outside code 
            // can call the Ribbon.Invalidate(), etc. methods.
            ribbon = ribbonUI;
        }

        // This method is called when the ribbon is being redrawn 
        // and allowed us to hide or show this menu-item.
        public bool SmartTouch_GetVisible(IRibbonControl control)
        {
            return true;
        
        }

        /// <summary>
        /// Always false, so any control bound to this callback stays hidden.
        /// </summary>
        public bool btnSettings_GetVisible(IRibbonControl control)
        {
           
            return false;
        }



        /// <summary>
        /// Shows the tab only for a single selected MailItem that has been sent in an Explorer, or
        /// for a sent MailItem open in an Inspector. Any other context, one that is neither an
        /// Explorer nor an Inspector, returns true.
        /// </summary>
        public bool Tab_GetVisible(IRibbonControl control)
        {
            if (control.Context is Microsoft.Office.Interop.Outlook.Explorer)
            {

                Microsoft.Office.Interop.Outlook.Explorer explorer = control.Context as Microsoft.Office.Interop.Outlook.Explorer;
                if (explorer.Selection.Count == 1)
                {
                    // Selection is 1-based, so index 1 is the only selected item.
                    if (explorer.Selection[1] is MailItem)
                    {
                        MailItem item = explorer.Selection[1] as MailItem;
                        if (item.Sent)
                            return true;
                        else
                            return false;
                    }
                    else return false;
                }
                else
                    return false;


            }
            else if (control.Context is Microsoft.Office.Interop.Outlook.Inspector)
            {

                Microsoft.Office.Interop.Outlook.Inspector inspector = control.Context as Microsoft.Office.Interop.Outlook.Inspector;

                if (inspector.CurrentItem is Microsoft.Office.Interop.Outlook.MailItem)
                {
                    MailItem item = inspector.CurrentItem as MailItem;
                    if (item.Sent)
                        return true;
                    else
                        return false;
                }
                else
                    return false;

            }
            return true;

        }

        /// <summary>
        /// Maps a control id to a resource image converted to IPictureDisp. An unknown id, or a
        /// conversion error that is shown to the user, returns null.
        /// </summary>
        public stdole.IPictureDisp Garvivel_GetImage(IRibbonControl control)
        {
             IPictureDisp imageDisp = null; 

			try 
			{ 
				switch (control.Id) 
				{                     
					case "tagSendMVButton": 
						imageDisp = ConvertImage.Convert(DalroTix.Properties.Resources.mail_send_48x48); 
						break; 
                    case "tagSettingsButton":
						imageDisp = ConvertImage.Convert(DalroTix.Properties.Resources.tools_48x48); 
						break; 
                    case "tagUploadButton":
                    imageDisp = ConvertImage.Convert(DalroTix.Properties.Resources.upload_48x48);
                   break; 
                                                 
				} 
			} 
			catch (System.Exception ex) 
			{ 
			   ThisAddIn.showErrorMessage(ex); 
			} 
			return imageDisp; 

        }

        public void Garvivel_OnUploadToMV (IRibbonControl control)
        {
            ExplorerWrapper.ExecuteUploadAction(); 
        }


        public void Garvivel_OnSendWithMV(Office2007.IRibbonControl control)
        {
            InspectorWrapper.ExecuteSendAction();
        }

        public void Garvivel_OnSettings(Office2007.IRibbonControl control)
        {
            MainFunctionality.SettingDialog(); 
        }



        /// <summary>
        /// Subclassing AxHost gives access to its protected static GetIPictureDispFromPicture,
        /// which turns an Image into an OLE picture. The private constructor prevents instances.
        /// </summary>
        internal class ConvertImage : AxHost
        {
            private ConvertImage() : base(null)
            {

            }

            public static IPictureDisp Convert(Image image)
            {
                return (IPictureDisp)GetIPictureDispFromPicture(image);
            }
        }
    }
}
