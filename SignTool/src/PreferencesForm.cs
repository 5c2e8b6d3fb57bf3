using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SignTool
{
    /// <summary>
    /// Edits the preferences kept by UpdateRegistry: grid, signature field name prefix, start-up
    /// popup and the length of the recent file list.
    /// </summary>
    public partial class PreferencesForm : Form
    {
        private PDFSigner _mParent;

        /// <summary>
        /// PDFSigner's paint handlers make one of these on every paint, so the constructor only
        /// keeps the owner; the controls are built when the window is about to be created.
        /// </summary>
        public PreferencesForm(PDFSigner parent)
        {
            _mParent = parent;
        }

        protected override void CreateHandle()
        {
            if (btnOK == null)
            {
                InitializeComponent();
            }
            base.CreateHandle();
        }

        private void PreferencesForm_Load(object sender, EventArgs e)
        {
            UpdateRegistry regUpdate = new UpdateRegistry();
            Dictionary<string, object> values = regUpdate.GetRegistryValues();
            chkGridDisplay.Checked = values["GridDisplay"].ToString() == "1";
            txtGridSize.Text = values["GridSize"].ToString();
            txtPrefix.Text = values["SignatureFieldNamePrefix"].ToString();
            chkShowPopup.Checked = values["ShowPopup"].ToString() == "1";
            txtFileMax.Text = values["FileMax"].ToString();
        }

        /// <summary>
        /// Stores the preferences; the page is repainted when the grid changed.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            int gridSize, fileMax;
            if (!int.TryParse(txtGridSize.Text.Trim(), out gridSize) || gridSize < 1)
            {
                MessageBox.Show("Grid size should be a whole number greater than 0.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtGridSize.Focus();
                DialogResult = DialogResult.None;
                return;
            }
            if (!int.TryParse(txtFileMax.Text.Trim(), out fileMax) || fileMax < 1)
            {
                MessageBox.Show("Number of recent files should be a whole number greater than 0.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtFileMax.Focus();
                DialogResult = DialogResult.None;
                return;
            }
            UpdateRegistry regUpdate = new UpdateRegistry();
            Dictionary<string, object> values = regUpdate.GetRegistryValues();
            string gridDisplay = chkGridDisplay.Checked ? "1" : "0";
            bool gridChanged = values["GridDisplay"].ToString() != gridDisplay || values["GridSize"].ToString() != gridSize.ToString();
            values["GridDisplay"] = gridDisplay;
            values["GridSize"] = gridSize;
            values["SignatureFieldNamePrefix"] = txtPrefix.Text.Trim();
            values["ShowPopup"] = chkShowPopup.Checked ? 1 : 0;
            values["FileMax"] = fileMax;
            regUpdate.SetRegistryValues(values);
            if (gridChanged)
            {
                _mParent.ChangeGrid();
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Allows only digits in the number boxes
        /// </summary>
        private void txtNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar)))
            {
                e.Handled = true;
            }
        }
    }
}
