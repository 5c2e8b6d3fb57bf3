using System;
using System.Windows.Forms;

namespace SignTool
{
    /// <summary>
    /// Two-button confirmation: the Continue button closes with OK, the Cancel button with Cancel.
    /// </summary>
    public partial class frmMessageBox : Form
    {
        /// <summary>
        /// The message to show; it may hold line breaks.
        /// </summary>
        public string mMessage;
        /// <summary>
        /// Text of the Continue button, for example "&amp;Continue".
        /// </summary>
        public string mContinue;
        /// <summary>
        /// Text of the Cancel button, for example "C&amp;ancel".
        /// </summary>
        public string mCancel;

        public frmMessageBox()
        {
            InitializeComponent();
        }

        private void frmMessageBox_Load(object sender, EventArgs e)
        {
            lblMessage.Text = mMessage;
            btnContinue.Text = mContinue;
            btnCancel.Text = mCancel;
        }
    }
}
