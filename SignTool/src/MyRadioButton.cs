/*
 * Draws a radio button as a plain black circle, filled with a smaller green disc when checked and
 * ringed in light yellow while the pointer is over it. Clicks do not toggle it by themselves, and
 * arrow keys are kept as input so that a PickBox can move it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SignTool
{
    class MyRadioButton:RadioButton
    {
        private RectangleF innerRect;
        public string Group;
        public string exportValue = null;

        public MyRadioButton()
        {
            // With AutoCheck off, a click leaves Checked unchanged, so only code changes the
            // checked state.
            this.AutoCheck = false; 
        }
        /// <summary>
        /// Paints everything itself without calling the base paint, so no standard glyph or text
        /// appears, and every shape scales with the control's size.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;


            //Clear our graphics context with the back color
            g.Clear(this.BackColor);

            // The circle spans Width-2 by Height-2 from the corner, so a 20x20 button gets an
            // 18x18 circle.
            this.innerRect = new RectangleF(0, 0, this.Width - 2, this.Height - 2); //Our rectangle

            //Draw our outer circle
            RectangleF rect = new RectangleF(0, 0, this.Width - 2, this.Height - 2);

            g.DrawEllipse(Pens.Black, this.innerRect);

            if (this.Checked)
            {
                // Shrinks the circle by a quarter of the size on each side. A 20x20 button gets a
                // green disc at (5,5) sized 8x8.
                this.innerRect.Inflate(-this.Width / 4, -this.Height / 4);
                g.FillEllipse(Brushes.Green, this.innerRect);
            }

            if (IsDefault)
            {
                // For 20x20 the ring rectangle becomes (2,2) sized 14x14, and the pen is 20/7 = 2
                // px wide by integer division.
                rect.Inflate(-this.Width / 10, -(this.Height / 10));
                //Draw our 'hover' border
                using (Pen hoverPen = new Pen(Color.LightYellow, this.Width / 7))
                    g.DrawEllipse(hoverPen, rect);
            }
        }
        /// <summary>
        /// The arrow keys reach KeyDown, where PickBox moves the field, instead of moving the focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
        }
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);

            // IsDefault here only marks the hover state for the yellow ring in OnPaint, and
            // leaving the control clears it.
            IsDefault = true;
        }

        protected override void OnMouseLeave(EventArgs eventargs)
        {
            base.OnMouseLeave(eventargs);

            IsDefault = false;
        }

    }
}
