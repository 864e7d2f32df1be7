/*
 * Puts a toolbar with Upload to MV and Settings buttons on the active main window and routes their
 * clicks into MainFunctionality. init builds the bar and hooks both Click handlers, and destroy
 * unhooks them and deletes the bar, so init must come first and destroy undoes what init set. Both
 * click paths catch any exception and show it through ThisAddIn.showErrorMessage, so no error
 * reaches Office.
 */
using System;
using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace DalroTix
{
    /// <summary>
    /// Gives Outlook's main window the add-in's toolbar: Upload to MV and Settings.
    /// </summary>
    class ExplorerWrapper
    {
        private Office.CommandBar toolbar;

        private Office.CommandBarButton uploadButton;

        private Office.CommandBarButton settingsButton;

        public void init()
        {
            Outlook.Explorer explorer = Globals.ThisAddIn.Application.ActiveExplorer();
            // Temporary is true, so Office does not keep this bar between sessions.
            toolbar = explorer.CommandBars.Add("Garvivel", Office.MsoBarPosition.msoBarTop, false, true);

            // OutlookHost clicks toolbar buttons through FindControl by this tag, so renaming it
            // breaks that lookup.
            uploadButton = OutlookUtils.addToolbarButton(toolbar, "Upload to MV", "tagUploadButton", "upload_48x48");
            uploadButton.Click += new Office._CommandBarButtonEvents_ClickEventHandler(uploadButton_Click);

            settingsButton = OutlookUtils.addToolbarButton(toolbar, "Settings", "tagSettingsButton", "tools_48x48");
            settingsButton.Click += new Office._CommandBarButtonEvents_ClickEventHandler(settingsButton_Click);

            toolbar.Visible = true;
        }

        /// <summary>
        /// Removes the toolbar; a second call finds none and does nothing.
        /// </summary>
        public void destroy()
        {
            if (toolbar == null)
            {
                return;
            }

            // A new delegate for the same method and object equals the one added in init, so -=
            // removes that handler.
            uploadButton.Click -= new Office._CommandBarButtonEvents_ClickEventHandler(uploadButton_Click);
            settingsButton.Click -= new Office._CommandBarButtonEvents_ClickEventHandler(settingsButton_Click);
            toolbar.Delete();
            toolbar = null;
        }

        private void uploadButton_Click(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            ExecuteUploadAction();
        }

        private void settingsButton_Click(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            try
            {
                MainFunctionality.SettingDialog();
            }
            catch (Exception e)
            {
                ThisAddIn.showErrorMessage(e);
            }
        }

        /// <summary>
        /// Uploads the mails selected in the active main window.
        /// </summary>
        public static void ExecuteUploadAction()
        {
            try
            {
                // The selection is read at click time, so it is whatever the user has selected
                // then.
                MainFunctionality.UploadToMV(Globals.ThisAddIn.Application.ActiveExplorer().Selection);
            }
            catch (Exception e)
            {
                ThisAddIn.showErrorMessage(e);
            }
        }
    }
}
