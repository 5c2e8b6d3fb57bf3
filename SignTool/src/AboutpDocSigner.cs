/*
 * Fills the About dialog's labels from the values returned by UpdateRegistry when the form loads,
 * and closes the dialog when OK is clicked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SignTool
{
    /// <summary>
    /// Class for About screen
    /// </summary>
    public partial class AboutpDocSigner : Form
    {
        #region "Constructor"

        public AboutpDocSigner()
		{
            InitializeComponent();
        }

        #endregion "Constructor"

        #region "Events"

        private void AboutpDocSigner_Load(object sender, EventArgs e)
        {
            UpdateRegistry updReg = new UpdateRegistry();
            // The Dictionary indexer throws KeyNotFoundException if any of the four keys read
            // below is absent, and each string cast throws if its value is not a string.
            Dictionary<string, object> aboutValues = updReg.GetAboutRegistryValues();
            lblProductName.Text = "ixsaLia Forms Designer " + (string)aboutValues["Version"];
            lblCopyRight.Text = (string)aboutValues["CopyRight"];
            string userName = (string)aboutValues["UserName"];
            // With no user name the licensee labels are emptied and hidden, so the designer
            // placeholder text never shows.
            if (userName == string.Empty)
            {
                lblUserName.Text = string.Empty;
                lblCompany.Text = string.Empty;
                lblUserName.Visible = false;
                lblCompany.Visible = false;
                lblLicensed.Visible = false;
            }
            else
            {
                // A null user name also lands here, because null does not equal string.Empty, so
                // the licensee labels are shown but have no text.
                lblUserName.Text = (string)aboutValues["UserName"];
                lblCompany.Text = (string)aboutValues["CompanyName"];
                lblUserName.Visible = true;
                lblCompany.Visible = true;
                lblLicensed.Visible = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        
        #endregion "Events"
    }
}
