using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DalroTix
{
    /// <summary>
    /// Gives each mail window the Send with MV toolbar button, where Outlook has asked for no ribbon.
    /// </summary>
    class InspectorWrapper
    {
        private Outlook.Inspectors inspectors;

        public void init()
        {
            inspectors = Globals.ThisAddIn.Application.Inspectors;
            inspectors.NewInspector += new Outlook.InspectorsEvents_NewInspectorEventHandler(inspectors_NewInspector);
        }

        /// <summary>
        /// Stops listening for new windows; a second call does nothing.
        /// </summary>
        public void destroy()
        {
            if (inspectors == null)
            {
                return;
            }

            inspectors.NewInspector -= new Outlook.InspectorsEvents_NewInspectorEventHandler(inspectors_NewInspector);
            inspectors = null;
        }

        private void inspectors_NewInspector(Outlook.Inspector inspector)
        {
            // With a ribbon the button is on the ribbon instead.
            if (!(inspector.CurrentItem is Outlook.MailItem) || Globals.ThisAddIn.HasRibbon())
            {
                return;
            }

            Office.CommandBar toolbar = inspector.CommandBars.Add("Garvivel", Office.MsoBarPosition.msoBarTop, false, true);
            Office.CommandBarButton sendButton = OutlookUtils.addToolbarButton(toolbar, "Send with MV", "tagSendMVButton", "mail_send_48x48");
            sendButton.Click += new Office._CommandBarButtonEvents_ClickEventHandler(sendButton_Click);
            toolbar.Visible = true;
        }

        private void sendButton_Click(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            ExecuteSendAction();
        }

        /// <summary>
        /// Sends the mail of the active mail window; SendWithMV reports its own errors.
        /// </summary>
        public static void ExecuteSendAction()
        {
            MainFunctionality.SendWithMV(Globals.ThisAddIn.Application.ActiveInspector().CurrentItem as Outlook.MailItem);
        }
    }
}
