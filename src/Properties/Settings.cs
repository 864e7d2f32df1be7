namespace DalroTix.Properties
{
    /// <summary>
    /// The user's settings, kept from one run to the next.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The address that uploaded and sent mails go to.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string emailToSend
        {
            get { return ((string)(this["emailToSend"])); }
            set { this["emailToSend"] = value; }
        }
    }
}
