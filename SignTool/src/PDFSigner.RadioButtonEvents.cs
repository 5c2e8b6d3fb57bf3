/*
 * Builds radio button controls over the rendered PDF page picture from form field rectangles, and
 * handles their mouse and focus events. Creation turns PDF point coordinates into picture pixels
 * using _imageDPI and packs the field's properties into a semicolon-separated Tag string. The
 * handlers later split that string and read it by position: index 2 is the tooltip and index 3 is
 * the unison flag. A left press wires the button to _pickBox for moving. Another mouse button
 * shows a context menu instead. Mouse up enables saving once the pick box reports a move, and
 * losing focus unwires every control again.
 */
using iTextSharp.text.pdf;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SignTool
{
    public partial class PDFSigner : System.Windows.Forms.Form
    {
		#region Private Methods

        #region RadioButton
        /// <summary>
        /// Will create the Rediobutton for the relative radiobutton field present in the inner PDF file.
        /// </summary>
        /// <param name="fieldName">Name of the radiobutton to add</param>
        /// <param name="fldPosition">rectangle position for placing the radiobutton control.</param>
        /// <param name="checkedValue">state to check whether it is checked or unchecked.</param>
        /// <param name="exportValue">state to check the actual export value.</param>
        /// <param name="locked">state to check the type of the radiobutton.</param>
        /// <param name="pageNumber">Pagenumber to which the control is to be added</param>
        private MyRadioButton CreateRadioButtonControl(string fieldName, iTextSharp.text.Rectangle fldPosition, string
            toolTip, string checkedValue, string exportValue, bool isUnison, bool locked, int pageNumber, int kidIndex, string actualExportvalue)
        {
            // The button is created outside the try so the catch can still return it, partly set
            // up, after showing the error.
            MyRadioButton radioBtn = new MyRadioButton();

            try
            {
                radioBtn.Click += new System.EventHandler(RadioBtn_Click);
                radioBtn.MouseEnter += new System.EventHandler(RadioBtn_MouseEnter);
                radioBtn.MouseDown += new MouseEventHandler(RadioBtn_MouseDown);
                radioBtn.LostFocus += new System.EventHandler(RadioBtn_LostFocus);
                radioBtn.MouseUp += new MouseEventHandler(radioBtn_MouseUp);

                radioBtn.Visible = true;

                float cropOffsetTop, cropOffsetLeft;
                // Crop offsets are subtracted so the position is measured against the cropped,
                // possibly rotated page shown in the picture.
                CalculateCropValuesWithRotation(out cropOffsetTop, out cropOffsetLeft);

                float top = fldPosition.Top - cropOffsetTop;
                float left = fldPosition.Left - cropOffsetLeft;
                // PDF units are points, 72 per inch, so values are rounded up and scaled by
                // _imageDPI/72. For example, a top of 100.4 at 144 DPI gives ceil 101 * 144 / 72 =
                // 202 pixels.
                int tmpTop = (int)((System.Math.Ceiling((double)top) * (double)this._imageDPI) / 72.0);
                int tmpWidth = (int)((System.Math.Ceiling((double)fldPosition.Width) * (double)this._imageDPI) / 72.0);
                int tmpHeight = (int)((System.Math.Ceiling((double)fldPosition.Height) * (double)this._imageDPI) / 72.0);
                // Fields whose Left is 2 points or more are drawn one pixel further left. Fields
                // at the very edge are not shifted, which keeps them from going negative.
                if (fldPosition.Left < 2)
                    radioBtn.Left = (int)((System.Math.Ceiling(left) * this._imageDPI) / 72);
                else
                    radioBtn.Left = (int)((System.Math.Ceiling(left) * this._imageDPI) / 72) - 1;

                // PDF y grows upward from the page bottom, while control y grows downward, so the
                // scaled top is subtracted from the picture height. For example, a height of 1584
                // with tmpTop 202 gives 1382, then 1381 when Top is at least 2.
                if (fldPosition.Top < 2)
                    radioBtn.Top = this._innerpic.Height - tmpTop;
                else
                    radioBtn.Top = this._innerpic.Height - tmpTop - 1;

                // Clamped so a field lying above the visible picture still stays on it.
                if (radioBtn.Top < 0)
                    radioBtn.Top = 0;

                // Three extra pixels are added to each dimension.
                radioBtn.Width = tmpWidth + 0x3;
                radioBtn.Height = tmpHeight + 0x3;
                // Buttons made from the same field get the same Group value.
                radioBtn.Group = fieldName;
                radioBtn.exportValue = exportValue;
                // An appearance state of "/Off" or an empty state means unchecked; any other state
                // name counts as checked.
                if (checkedValue == "/Off" || checkedValue == string.Empty)
                    radioBtn.Checked = false;
                else
                    radioBtn.Checked = true;

                // Field order: 0 export value, 1 checked, 2 tooltip, 3 unison, 4 locked, 5-8 left,
                // bottom, right, top, 9 page, 10 bounds, 11 kid index, 12 actual export value, 13
                // field name. The handlers read these by index, so the order must be kept, and a
                // semicolon inside any value shifts every later index.
                string tagText = exportValue + ";" + radioBtn.Checked + ";" + toolTip + ";" + isUnison + ";" + locked + ";" + fldPosition.Left + ";" + fldPosition.Bottom + ";" + fldPosition.Right + ";"
                            + fldPosition.Top + ";" + pageNumber + ";" + radioBtn.Bounds + ";" + kidIndex + ";" + actualExportvalue + ";" + fieldName;
                radioBtn.Tag = tagText;
                radioBtn.AutoSize = false;
                radioBtn.BackColor = Color.White;
                return radioBtn;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return radioBtn;
            }
        }

        private void radioBtn_MouseUp(object sender, MouseEventArgs e)
        {
            // Saving is enabled only when the pick box reports that the control was actually
            // moved.
            if (_pickBox.IsControlMoved)
            {
                this.hToolSave.Enabled = true;
                this.mnuFileSave.Enabled = true;
            }
        }

        private void RadioBtn_Click(object sender, EventArgs e)
        {
            this.ResetAllFlags();
        }

        private void RadioBtn_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                MyRadioButton radioBtn = (MyRadioButton)sender;
                #region ShowingFieldProperties

                // The tooltip is shown for 500 milliseconds, 20 pixels above the button's top-left
                // corner.
                int Value = 500;
                ToolTip tip = this.toolTip1;

                string[] props = radioBtn.Tag.ToString().Split(new char[] { ';' });

                string unisonFlag = Convert.ToString(props[3]);

                tip.Show(props[2], radioBtn, 0, -20, Value);
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void RadioBtn_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                MyRadioButton radioBtn = (MyRadioButton)sender;
                switch (e.Button)
                {
                    case MouseButtons.Left:
                        {
                            string[] props = radioBtn.Tag.ToString().Split(new char[] { ';' });

                            // "True" matches the bool text stored at creation. Buttons with the
                            // flag set, or any button once the form has signed fields, cannot be
                            // picked up for moving.
                            if (props[3] == "True") //Unison = true, which means locked in wired forms
                                return;
                            else
                            {
                                if (this.GetSignedFieldCount() > 0)
                                    return;
                            }

                            if (_securedDoc)
                            {

                                // The pick box is given the page picture before the button is
                                // wired to it for dragging.
                                _pickBox.InnerPic = this._innerpic;
                                _pickBox.WireControl(radioBtn);
                            }
                        }

                        break;

                    default:
                        {
                            // Current field rectangles are saved before unwiring, so any pending
                            // moves are kept before the context menu opens.
                            SaveFormFieldRectangles();
                            _pickBox.UnWireAllWiredControls();
                            _innerpic.Refresh();

                            _rightClickProperties.Visible = true;
                            // Copy is hidden when signed fields exist or when the radio button
                            // tool option is off.
                            if (GetSignedFieldCount() > 0 || !m_SecureOptions.ToolRadioButton)
                                _rightClickCopyMnu.Visible = false;
                            else
                                _rightClickCopyMnu.Visible = true;

                            // The "R;" prefix marks the copied properties as a radio button; the
                            // properties item gets the raw Tag string.
                            this._rightClickCopyMnu.Tag = "R;" + radioBtn.Tag.ToString();
                            _rightClickPasteMnu.Visible = false;
                            this._rightClickProperties.Tag = radioBtn.Tag.ToString();
                            this._contextProperties.Show((Control)radioBtn, new Point(e.X, e.Y));
                        }
                        break;
                }//End Of Switch.
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void RadioBtn_LostFocus(object sender, EventArgs e)
        {
            // Losing focus drops all pick box wiring, so no control stays draggable.
            _pickBox.UnWireAllWiredControls();
        }
        #endregion Radio Button.
        #endregion
    }
}
