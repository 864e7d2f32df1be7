// Stand-in for the VSTO runtime (Microsoft.Office.Tools, Microsoft.VisualStudio.Tools.Applications.Runtime),
// which is not on this machine: the AddIn base class, the interfaces the add-in's generated code uses,
// and AddInLoader, which does the runtime's part: it hands out the services and the host object
// "Application", creates the add-in, calls it in the runtime's order, passes the host's service
// requests on by GUID, and unloads it.
using System;
using System.Linq;
using System.Reflection;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    public interface IRuntimeServiceProvider { object GetService(Type serviceType); }
    public interface IHostItemProvider { void GetHostObject(string primaryType, string primaryCookie, out object hostObject); }

    public interface ICachedDataProvider
    {
        bool IsCacheInitialized { get; }
        void FillCachedData(object hostItem);
        void StartCaching(object hostItem, string memberName);
        void StopCaching(object hostItem, string memberName);
        bool IsCached(object hostItem, string memberName);
        bool NeedsFill(object hostItem, string memberName);
    }

    public interface IStartup
    {
        void Initialize();
        void FinishInitialization();
        void InitializeDataBindings();
        void OnShutdown();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { }
    }

    /// <summary>Loads an add-in into its host. It offers no cached data, so the add-in's data host is null.</summary>
    public sealed class AddInLoader : IRuntimeServiceProvider, IHostItemProvider
    {
        private readonly object application;
        private Microsoft.Office.Tools.AddIn addIn;

        public AddInLoader(object application) { this.application = application; }

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

        public void GetHostObject(string primaryType, string primaryCookie, out object hostObject) =>
            hostObject = primaryCookie == "Application" ? application : null;

        public void Load(Assembly assembly)
        {
            Type type = assembly.GetTypes().First(t => t.IsDefined(typeof(StartupObjectAttribute), false));
            addIn = (Microsoft.Office.Tools.AddIn)Activator.CreateInstance(type, (IRuntimeServiceProvider)this);
            IStartup startup = (IStartup)addIn;
            startup.Initialize();
            startup.FinishInitialization();
            startup.InitializeDataBindings();
        }

        public object RequestService(Guid serviceGuid) => addIn.Request(serviceGuid);

        public void Unload() => ((IStartup)addIn).OnShutdown();
    }
}

namespace Microsoft.Office.Tools
{
    public class AddIn
    {
        public AddIn(IHostItemProvider hostItemProvider, IRuntimeServiceProvider runtimeCallback, string primaryCookie, object container, string identifier) { }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);
        public virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Answers the host's requests for a service; none by default.</summary>
        protected virtual object RequestService(Guid serviceGuid) => null;
        internal object Request(Guid serviceGuid) => RequestService(serviceGuid);
    }
}
