/*
 * Shows a value passed to SetValue in a disabled label beside a disabled arrow button, and
 * repositions both children whenever the control is resized.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SignTool
{
    public partial class ixsaLiaCombo : UserControl
    {
        public ixsaLiaCombo()
        {
            InitializeComponent();
        }

        public void SetValue(string cmbValue)
        {
            cmbText.Text = cmbValue;
        }

        private void ixsaLiaCombo_Resize(object sender, EventArgs e)
        {
            cmbText.Left = 2;
            cmbText.Top = 2;
            // Integer division: a width of 188 gives 188/5=37, times 4 is 148, minus 4 leaves a
            // 144-pixel label.
            cmbText.Width = (this.Width / 5) * 4 - 4;
            cmbText.Height = this.Height - 4;
            cmbText.BackColor = Color.White;
            
            // The button sits just right of the label and takes the remaining width.
            cmbBut.Left = cmbText.Width+1;
            cmbBut.Height = cmbText.Height;
            cmbBut.Top = cmbText.Top;
            cmbBut.Width = this.Width - cmbText.Width;
        }
    }
}
