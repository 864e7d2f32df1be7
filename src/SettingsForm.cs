using System.Windows.Forms;

namespace DalroTix
{
    /// <summary>
    /// Shows the stored address that mails go to, and takes a new one.
    /// </summary>
    public partial class SettingsForm : Form
    {
        public SettingsForm()
        {
            InitializeComponent();
            textBoxEmail.Text = Properties.Settings.Default.emailToSend;
        }

        /// <summary>
        /// The address as typed in the dialog.
        /// </summary>
        public string storedEmail
        {
            get { return textBoxEmail.Text; }
        }
    }
}
