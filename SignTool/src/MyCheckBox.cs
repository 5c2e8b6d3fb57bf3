using System;
using System.Drawing;
using System.Windows.Forms;

namespace SignTool
{
    // Customized Checkbox Class to reflect the correct highlighed.
    internal class MyCheckBox : CheckBox
    {
        public MyCheckBox()
        {
            this.TextAlign = ContentAlignment.MiddleRight;
        }
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                // The setter discards the value and always writes false, so auto-sizing can never
                // be turned on and the box keeps its set size.
                base.AutoSize = false;
            }
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            
            e.Graphics.Clear(BackColor);
            // The rectangle is two pixels smaller than the client area, so the outline's right and
            // bottom edges are drawn inside the control.
            Rectangle r = new Rectangle(new Point(0, 0), new Size
           (ClientSize.Width - 2, ClientSize.Height - 2));
            // IsDefault is true only while the mouse hovers, so the frame marks hover. It is never
            // drawn on a square box.
            if ((ClientSize.Width != ClientSize.Height) && IsDefault)
            {
                // make the button look like a default button
                // (like an OK button playing a role
                // in a dialog box)
                e.Graphics.DrawRectangle(Pens.LightGray, r);
            }
            
            ControlPaint.DrawCheckBox(e.Graphics, r, Checked ?
                ButtonState.Checked : ButtonState.Normal);

        }
        /// <summary>
        /// The arrow keys reach KeyDown, where PickBox moves the field, instead of moving the focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
        }
        protected override void OnMouseHover(System.EventArgs e)
        {
            base.OnMouseHover(e);
            IsDefault = true;
        }
        protected override void OnMouseLeave(System.EventArgs eventargs)
        {
            base.OnMouseLeave(eventargs);
            IsDefault = false;
        }
    }
}
