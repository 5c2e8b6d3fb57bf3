using System.Windows.Forms;

namespace SignTool
{
    /// <summary>
    /// The licence notice of CheckLicense: the licence key form with the message above it. A key
    /// entered here goes through the licence component like any other.
    /// </summary>
    public partial class LicenseForm : frmSoftwareLicenseKey
    {
        public LicenseForm()
        {
            InitializeComponent();
            // The controls of the licence key form move down below the message.
            foreach (Control ctl in this.Controls)
            {
                if (ctl != lblTrialPeriod)
                {
                    ctl.Top += lblTrialPeriod.Height + 10;
                }
            }
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, this.ClientSize.Height + lblTrialPeriod.Height + 10);
        }

        /// <summary>
        /// The message shown: expiry, days left or why the licence cannot be used
        /// </summary>
        public string TrialPeriod
        {
            set { lblTrialPeriod.Text = value; }
        }

        /// <summary>
        /// "0" when a key was stored, "2" when its registration failed, "1" when nothing was done
        /// </summary>
        public string LicenseUpdate
        {
            get { return _licenseUpdateSuccess; }
        }

        /// <summary>
        /// True when a registered key was stored
        /// </summary>
        public bool Registered
        {
            get { return _licenseUpdateSuccess == "0"; }
        }
    }
}
