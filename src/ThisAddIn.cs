/*
 * Runs an Outlook add-in's lifetime: the host builds it, Initialize binds the Outlook Application
 * object and begins initialization, and FinishInitialization wires the Startup, Shutdown and Quit
 * handlers before raising startup. On startup it creates and initializes one explorer wrapper and
 * one inspector wrapper. On shutdown or Outlook quit, PerformQuit destroys both. Separately,
 * Office obtains a single lazily created RibbonX through RequestService, and HasRibbon reports
 * whether that request has happened.
 */
namespace DalroTix
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;
    using Microsoft.Office.Tools;
    using Microsoft.VisualStudio.Tools.Applications.Runtime;
    using Outlook = Microsoft.Office.Interop.Outlook;
    using DalroTix.Office2007;

    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddIn, Microsoft.VisualStudio.Tools.Applications.Runtime.IStartup {
        
        /// <summary>
        /// Created and initialized in ThisAddIn_Startup and destroyed in PerformQuit, so it is only
        /// set between those two events.
        /// </summary>
        private ExplorerWrapper explorerWrapper;

        private InspectorWrapper inspectorWrapper;

        /// <summary>
        /// Stays null until Office requests the ribbon extensibility service through
        /// RequestService.
        /// </summary>
        private RibbonX ribbon;

        /// <summary>
        /// The explorer wrapper is built and initialized before the inspector wrapper, and both are
        /// held until PerformQuit destroys them.
        /// </summary>
        private void ThisAddIn_Startup(object sender, System.EventArgs e) {
            this.explorerWrapper = new ExplorerWrapper();
            this.explorerWrapper.init();

            this.inspectorWrapper = new InspectorWrapper();
            this.inspectorWrapper.init();
        }

        /// <summary>
        /// Both this handler and ThisAddIn_Quit lead to PerformQuit, so cleanup happens whichever
        /// of the two events is raised.
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, System.EventArgs e) {
            PerformQuit();
        }

        private void ThisAddIn_Quit() {
            PerformQuit();
        }

        /// <summary>
        /// Destroys the wrappers in the same order they were created in ThisAddIn_Startup.
        /// </summary>
        private void PerformQuit() {
            this.explorerWrapper.destroy();
            this.inspectorWrapper.destroy();          
        }

        /// <summary>
        /// Shows a modal error box whose text joins the exception message, stack trace and source
        /// on separate lines.
        /// </summary>
        public static void showErrorMessage(System.Exception e)
        {
            System.Windows.Forms.MessageBox.Show(e.Message + "\n" + e.StackTrace + "\n" + e.Source,
                    "Garvivel OL plug-in issue occured", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Office calls this with a service GUID. Only the ribbon interface gets a custom answer,
        /// and every other GUID goes to the base class.
        /// </summary>
        protected override Object RequestService(Guid serviceGuid)
        {
            if (serviceGuid.Equals(typeof(DalroTix.Office2007.IRibbonExtensibility).GUID))
            {
                // Created once and reused, so repeated ribbon requests all return the same RibbonX
                // instance.
                if (ribbon == null)
                {
                    ribbon = new RibbonX();
                }

                return ribbon;
            }

            return base.RequestService(serviceGuid);
        }

        /// <summary>
        /// True once Office has asked for the ribbon interface at least once. It never turns false
        /// again, because ribbon is not reset.
        /// </summary>
        public bool HasRibbon()
        {
            return (ribbon != null);
        }
        
        #region VSTO generated code

        /// <summary>
        /// Attaches Startup, Shutdown and Outlook's Quit to their handlers.
        /// </summary>
        private void InternalStartup()
        {
            // These handlers must be attached before OnStartup runs in FinishInitialization, or
            // ThisAddIn_Startup would not see the Startup event.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
            ((Outlook.ApplicationEvents_11_Event)this.Application).Quit += new Outlook.ApplicationEvents_11_QuitEventHandler(ThisAddIn_Quit);
        }

        #endregion

        #region Startup customization
        
        /// <summary>
        /// Holds Type.Missing, the value passed for omitted optional parameters in COM calls.
        /// </summary>
        private object missing = System.Type.Missing;

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private Microsoft.VisualStudio.Tools.Applications.Runtime.IRuntimeServiceProvider RuntimeCallback;

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider HostItemHost;

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private Microsoft.VisualStudio.Tools.Applications.Runtime.ICachedDataProvider DataHost;

        /// <summary>
        /// The host item provider is fetched from RuntimeCallback first so it can be passed to the
        /// base constructor. Initialize fetches the same service again and stores it in
        /// HostItemHost.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ThisAddIn(Microsoft.VisualStudio.Tools.Applications.Runtime.IRuntimeServiceProvider RuntimeCallback) : 
                base(((Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider)(RuntimeCallback.GetService(typeof(Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider)))), RuntimeCallback, "AddIn", null, "ThisAddIn") {
            this.RuntimeCallback = RuntimeCallback;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void Initialize() {
            // Either provider may be absent, which is why InitializeCachedData checks DataHost for
            // null.
            this.HostItemHost = ((Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider)(this.RuntimeCallback.GetService(typeof(Microsoft.VisualStudio.Tools.Applications.Runtime.IHostItemProvider))));
            this.DataHost = ((Microsoft.VisualStudio.Tools.Applications.Runtime.ICachedDataProvider)(this.RuntimeCallback.GetService(typeof(Microsoft.VisualStudio.Tools.Applications.Runtime.ICachedDataProvider))));
            object hostObject = null;
            // Asks the host for the Outlook Application object and casts it into the Application
            // field. Every later use of Application depends on this call.
            this.HostItemHost.GetHostObject(@"Microsoft.Office.Interop.Outlook.Application", @"Application", out hostObject);
            this.Application = ((Microsoft.Office.Interop.Outlook.Application)(hostObject));
            // Publishes this instance through Globals so other code can reach the add-in and its
            // Application.
            global::Globals.ThisAddIn = this;
            System.Windows.Forms.Application.EnableVisualStyles();
            // The initialization steps run in a fixed order and end with BeginInit. That call
            // stays open until InitializeDataBindings calls EndInit.
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
            this.BeginInitialization();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        public void FinishInitialization() {
            // Handlers are wired first and then OnStartup runs, so the Startup event reaches
            // ThisAddIn_Startup.
            this.InternalStartup();
            this.OnStartup();
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void InitializeDataBindings() {
            // Binds data and then calls EndInit, closing the BeginInit opened at the end of
            // Initialize.
            this.BindToData();
            this.EndInitialization();
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override void OnShutdown() {
            base.OnShutdown();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeCachedData() {
            // If the host offers no cached data provider, cached data is skipped.
            if ((this.DataHost == null)) {
                return;
            }
            // Cached members are filled only when the host reports its cache as already
            // initialized.
            if (this.DataHost.IsCacheInitialized) {
                this.DataHost.FillCachedData(this);
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeData() {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private void BindToData() {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private void StartCaching(string MemberName) {
            // This method and the other caching helpers hand the call to DataHost with this
            // instance as owner, so they rely on Initialize having set DataHost.
            this.DataHost.StartCaching(this, MemberName);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private void StopCaching(string MemberName) {
            this.DataHost.StopCaching(this, MemberName);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private bool IsCached(string MemberName) {
            return this.DataHost.IsCached(this, MemberName);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private void BeginInitialization() {
            this.BeginInit();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private void EndInitialization() {
            this.EndInit();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private void InitializeControls() {
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private void InitializeComponents() {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [System.Diagnostics.DebuggerNonUserCode()]
        private bool NeedsFill(string MemberName) {
            return this.DataHost.NeedsFill(this, MemberName);
        }

        #endregion
        
        #region Cached data accessors
        
        /// <summary>
        /// Assigned in Initialize from the host object. It is null before that call.
        /// </summary>
        internal Microsoft.Office.Interop.Outlook.Application Application;

        #endregion
    }
}
