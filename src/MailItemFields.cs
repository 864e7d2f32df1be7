namespace DalroTix
{
    /// <summary>
    /// A mail's recipients of each kind, comma-separated, as they go into the X-former headers; null
    /// where the mail has none of that kind.
    /// </summary>
    class MailItemFields
    {
        public string To;

        public string CC;

        public string BCC;

        public MailItemFields(string to, string cc, string bcc)
        {
            To = to;
            CC = cc;
            BCC = bcc;
        }
    }

    /// <summary>
    /// Upload: a mail re-sent from the main window. Send: a mail sent from the compose window.
    /// </summary>
    enum GarvivelMode
    {
        Upload,
        Send
    }
}
