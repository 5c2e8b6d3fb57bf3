/*
 * Lets the user select, move and resize form fields laid over a page picture. WireControl hooks a
 * field's Click and KeyDown, and a click hands the field to SelectControl. SelectControl takes
 * over the field's mouse events and places eight small labels in the field's parent as resize
 * handles, one on each corner and edge midpoint. Dragging a handle resizes the field from its
 * press-time bounds, dragging the field moves it, and a modified arrow key nudges it 10 px. After
 * each change MoveHandles trims the field to InnerPic, applies per-type size rules and repositions
 * the handles, so InnerPic and ZoomPercentage must be set before any field is selected.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using INTERSIGNLib;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Runtime;
using log4net;
namespace SignTool
{
    public class PickBox
    {
        #region --Attributes--
        /// <summary>
        /// Used both as the number of handle labels and as each handle's side in pixels.
        /// </summary>
        private const int _boxSize = 8;
        /// <summary>
        /// The smallest width or height that a handle drag can leave the field.
        /// </summary>
        private const int _minSize = 20;
        private System.Windows.Forms.Control _mControl;
        /// <summary>
        /// _startl, _startt, _startw and _starth hold the field's left, top, width and height at
        /// the handle press, and lbl_MouseMove reads them.
        /// </summary>
        private int _startl;
        private int _startt;
        private int _startw;
        private int _starth;
        /// <summary>
        /// The pointer position inside the field at a field press, in the field's own coordinates.
        /// </summary>
        private int _startx;
        private int _starty;
        private Point _startMouse;
        private System.Windows.Forms.Control _lastControl = null;
        private System.Windows.Forms.Control.ControlCollection c = null;
        private Color _boxColor = Color.White;
        /// <summary>
        /// Handles are ordered clockwise from the top-left corner: 0 top-left, 1 top, 2 top-right,
        /// 3 right, 4 bottom-right, 5 bottom, 6 bottom-left, 7 left.
        /// </summary>
        private System.Windows.Forms.Label[] _lbl = new Label[8];
        /// <summary>
        /// One resize cursor per handle, in the same order as _lbl.
        /// </summary>
        private Cursor[] _arrArrow = new Cursor[] {  Cursors.SizeNWSE,
                                                      Cursors.SizeNS,
                                                      Cursors.SizeNESW,
                                                      Cursors.SizeWE,
                                                      Cursors.SizeNWSE,
                                                      Cursors.SizeNS,
                                                      Cursors.SizeNESW,
                                                      Cursors.SizeWE};
        /// <summary>
        /// Every field passed to WireControl, kept so UnWireAllWiredControls can detach them all. A
        /// field wired twice appears twice.
        /// </summary>
        private ArrayList _wiredControls = new ArrayList();
        /// <summary>
        /// Shared by handle drags and field drags: each press sets it and each release clears it.
        /// </summary>
        private bool dragging = false;
        /// <summary>
        /// The cursor the selected field had before SelectControl set SizeAll. It is put back when
        /// the field loses the selection.
        /// </summary>
        private Cursor oldCursor;
        private bool _isControlMoved = false;
        private PictureBox _innerPic;
        /// <summary>
        /// Zoom text such as "150%". MoveHandles parses the number before the last '%'.
        /// </summary>
        private string _percentage;
        private float _imageDPI;
        #endregion
        #region --constructor--
        public PickBox()
        {
            // Inicialización
            for (int i = 0; i < _boxSize; i++)
            {
                _lbl[i] = new Label();
                // lbl_MouseMove uses TabIndex to tell which handle was dragged, so it must equal
                // the handle's index in _lbl.
                _lbl[i].TabIndex = i;
                _lbl[i].FlatStyle = FlatStyle.Flat;
                _lbl[i].BorderStyle = BorderStyle.FixedSingle;
                _lbl[i].BackColor = _boxColor;
                _lbl[i].Cursor = _arrArrow[i];
                _lbl[i].Text = "";
                _lbl[i].BringToFront();

                _lbl[i].MouseDown += new MouseEventHandler(lbl_MouseDown);
                _lbl[i].MouseMove += new MouseEventHandler(lbl_MouseMove);
                _lbl[i].MouseUp += new MouseEventHandler(lbl_MouseUp);

                _lastControl = _mControl;
            }
        }
        #endregion

        #region --Methods--
        /// <summary>
        /// Hooks a field so that a click selects it and keys move it. The mouse handlers for
        /// dragging are attached only once the field is selected.
        /// </summary>
        public void WireControl(Control ctl)
        {
            // Each mouse press on a field wires it again; the handlers are attached once.
            ctl.Click -= new System.EventHandler(this.SelectControl);
            ctl.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.ctl_KeyDown);
            ctl.Click += new System.EventHandler(this.SelectControl);
            ctl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ctl_KeyDown);
            _wiredControls.Add(ctl);
        }
        /// <summary>
        /// Needs a selected field, because _mControl is used without a null check.
        /// </summary>
        public void Remove()
        {
            HideHandles();
            _mControl.Cursor = oldCursor;
        }
        /// <summary>
        /// Detaches every wired field, leaves no field selected and hides the handles. Each field
        /// gets oldCursor, which is the cursor saved at the latest selection.
        /// </summary>
        public void UnWireAllWiredControls()
        {
            foreach (Control ctl in _wiredControls)
            {
                ctl.Click -= new System.EventHandler(this.SelectControl);
                ctl.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.ctl_KeyDown);
                _mControl = ctl;

                if (_mControl != null)
                {
                    _mControl.Cursor = oldCursor;
                    _mControl.MouseDown -= new MouseEventHandler(ctl_MouseDown);
                    _mControl.MouseMove -= new MouseEventHandler(ctl_MouseMove);
                    _mControl.MouseUp -= new MouseEventHandler(ctl_MouseUp);
                    _mControl.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.ctl_KeyDown);
                    _lastControl = _mControl;
                    _mControl = null;
                }
            }
            HideHandles();
        }
        /// <summary>
        /// Moves the selection to the clicked field. The previous field's drag handlers come off
        /// first, so a field clicked again still has only one set. Its cursor is also restored
        /// before oldCursor is read again, so SizeAll is never saved as the old cursor.
        /// </summary>
        private void SelectControl(object sender, EventArgs e)
        {
            // Quitar los handles de otros controles
            if (_mControl != null)
            {
                _mControl.Cursor = oldCursor;
                _lastControl = _mControl;
                _mControl.MouseDown -= new MouseEventHandler(ctl_MouseDown);
                _mControl.MouseMove -= new MouseEventHandler(ctl_MouseMove);
                _mControl.MouseUp -= new MouseEventHandler(ctl_MouseUp);
                _mControl = null;
            }

            // Poner los nuevos handles
            _mControl = (Control)sender;
            _mControl.MouseDown += new MouseEventHandler(ctl_MouseDown);
            _mControl.MouseMove += new MouseEventHandler(ctl_MouseMove);
            _mControl.MouseUp += new MouseEventHandler(ctl_MouseUp);
            for (int i = 0; i < _boxSize; i++)
            {
                // Adding a label to the new parent takes it out of any earlier parent, and
                // BringToFront keeps it above the fields.
                _mControl.Parent.Controls.Add(_lbl[i]);
                _lbl[i].BringToFront();
            }
            // Handles are placed before they are shown, so they never appear at the previous
            // field's position.
            MoveHandles();
            ShowHandles();
            oldCursor = _mControl.Cursor;
            _mControl.Cursor = Cursors.SizeAll;
        }
        private void ShowHandles()
        {
            if (_mControl != null)
            {
                for (int i = 0; i < _boxSize; i++)
                {
                    _lbl[i].Visible = true;
                }
                _lastControl = _mControl;
            }
        }
        private void HideHandles()
        {
            for (int i = 0; i < _boxSize; i++)
            {
                _lbl[i].Visible = false;
            }
        }
        /// <summary>
        /// Applies the size rules to the selected field, then centers the handles on its corners
        /// and edge midpoints. It runs after every drag, key and release, so its limits decide the
        /// field's final bounds.
        /// </summary>
        private void MoveHandles()
        {
            if (_mControl != null)
            {
                // ZoomPercentage must hold a '%' after the number; "100%" gives 100. InnerPic must
                // also be set, since it is read below.
                int percentage = int.Parse(_percentage.Substring(0, _percentage.LastIndexOf('%')));
                if(_mControl is ListBox)
                {
                    // Only the 100% case uses these limits, so they are 17 and 21 there. A list
                    // box 17 px tall or less becomes 30*DPI/96 tall (30 at 96 DPI, 45 at 144). One
                    // 21 px wide or less becomes 21*DPI/72 wide (28 at 96 DPI).
                    int height  = 17*percentage/100;
                    if(percentage == 100)
                    {
                        if (this._mControl.Height <= height)
                        {
                            int annotationHeight = (int)(30 * this._imageDPI / 96);
                            this._mControl.SetBounds(this._mControl.Left, this._mControl.Top, this._mControl.Width, annotationHeight);
                        }
                        int width = 21 * percentage / 100;
                        if (this._mControl.Width <= width)
                        {
                            int annotationWidth = (int)(21 * this._imageDPI / 72);
                            this._mControl.SetBounds(this._mControl.Left, this._mControl.Top, annotationWidth, this._mControl.Height);
                        }
                    
                        this.HideHandles();
                        this.ShowHandles();

                    }
                }
                if(_mControl is PictureBox)
                {
                    if(percentage == 100)
                    {
                        // At 100% zoom, a picture box 19 px tall or less is raised to 22.
                        if(this._mControl.Height <= 19)
                        {
                            int annotationHeight = 22;
                            this._mControl.SetBounds(this._mControl.Left, this._mControl.Top, this._mControl.Width, annotationHeight);
                        }
                    }
                }

                // Trims the field so its right edge stays inside the page. With a 600 px page,
                // Left 550 and Width 80, the width becomes 49 and Right 599.
                if (_mControl.Right-1 > _innerPic.Width)
               {
                   int width = this._innerPic.Width - _mControl.Left;
                   this._mControl.SetBounds(this._mControl.Left, this._mControl.Top, width-1, this._mControl.Height);
               }
              
                // The bottom is trimmed the same way, except that an ixsaLiaCombo gets height 150
                // wherever it sits.
                if (_mControl.Bottom-1 > _innerPic.Height)
                {
                    if(_mControl is ixsaLiaCombo)
                        _mControl.SetBounds(_mControl.Left, _mControl.Top, _mControl.Width, 150);
                    else
                    {
                        int height = this._innerPic.Height - _mControl.Top;
                        this._mControl.SetBounds(this._mControl.Left, this._mControl.Top, this._mControl.Width, height-1);
                    }
                }
                

				// Check boxes and radio buttons are made square on their smaller side, so 30x20
				// becomes 20x20.
				if (this._mControl is MyCheckBox || this._mControl is MyRadioButton)
				{
					if(this._mControl.Width < this._mControl.Height)
					{
						this._mControl.SetBounds(this._mControl.Left, this._mControl.Top, this._mControl.Width, this._mControl.Width);
					}
					else
					{
						this._mControl.SetBounds(this._mControl.Left, this._mControl.Top, this._mControl.Height, this._mControl.Height);
					}
				}

                // An ixsaLiaCombo taller than 150 is set to 204*DPI/96, with the DPI truncated
                // first. At 96 DPI that gives 204.
                if (_mControl is ixsaLiaCombo)
                {
                    int comboHeight = _mControl.Bottom - _mControl.Top;
                    if (comboHeight > 150)
                    {
                        comboHeight = 204 * (int)_imageDPI/ 96;
                        _mControl.SetBounds(_mControl.Left, _mControl.Top, this._mControl.Width, comboHeight);
                        _lastControl = _mControl;
                    }
                }
                // Dibujar los nuevos limites
                int xLeft = _mControl.Left - _boxSize;
                int yTop = _mControl.Top - _boxSize;
                int width2 = _mControl.Width + _boxSize;
                int height2 = _mControl.Height + _boxSize;
                int margin = 4;

                int[] xArr = new int[] { xLeft + margin,
                                             xLeft + width2/2,
                                             xLeft + width2 - margin,
                                             xLeft + width2 - margin,
                                             xLeft + width2 - margin,
                                             xLeft + width2/2,
                                             xLeft + margin,
                                             xLeft + margin,
                                             };
                int[] yArr = new int[] { yTop + margin,
                                             yTop+ margin,
                                             yTop + margin,
                                             yTop + height2/2,
                                             yTop + height2 - margin,
                                             yTop + height2 - margin,
                                             yTop + height2 - margin ,
                                             yTop + height2/2};

                for (int i = 0; i < _boxSize; i++)
                {
                    _lbl[i].SetBounds(xArr[i], yArr[i], _boxSize, _boxSize);
                }

                this._lastControl = this._mControl;
            }
        }
        /// <summary>
        /// Records the starting bounds and pointer position that every handle move is measured
        /// from. The handles stay shown while dragging: Mono loses the release of a hidden handle.
        /// </summary>
        private void lbl_MouseDown(object sender, MouseEventArgs e)
        {
            dragging = true;
            _startl = _mControl.Left;
            _startt = _mControl.Top;
            _startw = _mControl.Width;
            _starth = _mControl.Height;
            _startMouse = Control.MousePosition;
        }
        private void lbl_MouseMove(object sender, MouseEventArgs e)
        {
            // e carries the pointer's movement since the press, not the place on the handle.
            e = new MouseEventArgs(e.Button, e.Clicks, Control.MousePosition.X - _startMouse.X, Control.MousePosition.Y - _startMouse.Y, e.Delta);
            int xLeft = _mControl.Left;
            int w = _mControl.Width;
            int yTop = _mControl.Top;
            int h = _mControl.Height;

            // Move events with no drag in progress change nothing.
            if (dragging == true)
            {
                // e.X and e.Y are the pointer's movement since the press. Left and top edges
                // stop _minSize short of the opposite start edge, and widths and heights never go
                // below _minSize. The opposite edge stays at its starting position.
                // Math.Max takes the moved edge where it is stopped at the page's top left corner below.
                switch (((Label)sender).TabIndex)
                {
                    // Example for handle 0: with start Left 100 and Width 60, a pointer 50 px
                    // right gives 150, which is not below 140, so xLeft is 140 and w is 20. At 150
                    // px left, xLeft is -50 and w is 160 - 0 = 160. xLeft then becomes 0 below,
                    // which keeps the right edge at 160.
                    case 0:
                        xLeft = (_startl + e.X) < (_startl + _startw - _minSize) ? _startl + e.X : _startl + _startw - _minSize;
                        yTop = (_startt + e.Y) < (_startt + _starth - _minSize) ? _startt + e.Y : _startt + _starth - _minSize;
                        w = _startl + _startw - Math.Max(xLeft, 0);
                        h = _startt + _starth - Math.Max(yTop, 0);
                        break;
                    case 1:
                        // Check boxes and radio buttons ignore the edge handles 1, 3, 5 and 7, so
                        // they resize only from corners, and MoveHandles squares them on release.
                        if (_mControl is MyCheckBox || _mControl is MyRadioButton)
                            return;
                        yTop = (_startt + e.Y) < (_startt + _starth - _minSize) ? _startt + e.Y : _startt + _starth - _minSize;
                        h = _startt + _starth - Math.Max(yTop, 0);
                        break;
                    case 2:
                        // Right-side handles keep Left and change only the width. From width 60,
                        // moving 30 px left gives 30, while 50 px left stops at 20.
                        w = (_startw + e.X) > _minSize ? _startw + e.X : _minSize;
                        yTop = (_startt + e.Y) < (_startt + _starth - _minSize) ? _startt + e.Y : _startt + _starth - _minSize;
                        h = _startt + _starth - Math.Max(yTop, 0);
                        break;
                    case 3:
                        if (_mControl is MyCheckBox || _mControl is MyRadioButton)
                            return;
                        w = (_startw + e.X) > _minSize ? _startw + e.X : _minSize;
                        break;
                    case 4:
                        w = (_startw + e.X) > _minSize ? _startw + e.X : _minSize;
                        h = (_starth + e.Y) > _minSize ? _starth + e.Y : _minSize;
                        break;
                    case 5:
                        if (_mControl is MyCheckBox || _mControl is MyRadioButton)
                            return;
                        h = (_starth + e.Y) > _minSize ? _starth + e.Y : _minSize;
                        break;
                    case 6:
                        xLeft = (_startl + e.X) < (_startl + _startw - _minSize) ? _startl + e.X : _startl + _startw - _minSize;
                        w = _startl + _startw - Math.Max(xLeft, 0);
                        h = (_starth + e.Y) > _minSize ? _starth + e.Y : _minSize;
                        break;
                    case 7:
                        if (_mControl is MyCheckBox || _mControl is MyRadioButton)
                            return;
                        xLeft = (_startl + e.X) < (_startl + _startw - _minSize) ? _startl + e.X : _startl + _startw - _minSize;
                        w = _startl + _startw - Math.Max(xLeft, 0);
                        break;
                }
                // Any handle move marks the field as moved, even one that leaves its bounds
                // unchanged.
                this._isControlMoved = true;

                // Control cannot be moved past the top left corner
                xLeft = (xLeft < 0) ? 0 : xLeft;
                yTop = (yTop < 0) ? 0 : yTop;

                _mControl.SetBounds(xLeft, yTop, w, h);
            }
        }
        private void lbl_MouseUp(object sender, MouseEventArgs e)
        {
            this._isControlMoved = true;
            dragging = false;
            // Release runs the MoveHandles rules on the dragged bounds and puts the handles at the
            // new edges. During the drag they stay where they were.
            MoveHandles();
            ShowHandles();
        }
        private void ctl_MouseDown(object sender, MouseEventArgs e)
        {
            dragging = true;
            _startx = e.X;
            _starty = e.Y;
            // Handles are hidden while the field itself is dragged and come back on release.
            HideHandles();

            if (_lastControl != null)
            {
                c = new Control.ControlCollection(_lastControl);
            }
        }
        private void ctl_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragging)
            {
                // The field moves with the pointer, so e.X - _startx is the movement since the
                // last event. A field grabbed at x 10 and moved to x 13 shifts Left by 3, and the
                // grab point stays under the pointer.
                int xLeft = _mControl.Left + e.X - _startx;
                int yTop = _mControl.Top + e.Y - _starty;
                int w = _mControl.Width;
                int h = _mControl.Height;

                // Keeps the field inside its parent's client area. With a 600 px wide parent and
                // an 80 px field, xLeft 530 becomes 520.
                xLeft = (xLeft < 0) ? 0 : ((xLeft + w) > (_mControl.Parent.ClientRectangle.Width)) ? _mControl.Parent.ClientRectangle.Width - w : xLeft;

                yTop = (yTop < 0) ? 0 : ((yTop + h) > (_mControl.Parent.ClientRectangle.Height)) ? _mControl.Parent.ClientRectangle.Height - h : yTop;
                // While the field's current right edge lies past the page width, drag moves are
                // ignored; MoveHandles trims the width on release.
                if (this._mControl.Right - 1 > this._innerPic.Width)
                {
                    return;                    
                }
                
                _mControl.Left = xLeft;
                _mControl.Top = yTop;
                this._isControlMoved = true;
                this._lastControl = this._mControl;
            }
        }
        private void ctl_MouseUp(object sender, MouseEventArgs e)
        {
            dragging = false;
            MoveHandles();
            ShowHandles();
        }
        private void ctl_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrows move the field 10 px only when exactly one of Ctrl, Alt or Shift is held.
            // Other keys still set the moved flag and refresh the handles. A field pressed but
            // not yet clicked is not selected, and keys leave it alone.
            if (_mControl == null)
                return;
            if (e.Modifiers == Keys.Control || e.Modifiers == Keys.Alt || e.Modifiers == Keys.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Right:
                        {
                                // The test uses the position before the move. A field ending 5 px
                                // inside a 600 px page still moves 10 px and overshoots, and
                                // MoveHandles below then trims its width.
                                if ((_mControl.Left + _mControl.Width) < this.InnerPic.Width - 2)
                                {
                                    _mControl.Left = _mControl.Left + 10;
                                }
                                else return;
                                break;
                        }
                    case Keys.Left:
                        {
                            // Moves left only when Left is at least 7. Unlike the other arrows, a
                            // blocked left press still falls through to the moved flag and the
                            // refresh.
                            if (_mControl.Left + 3 - 10 >= 0)//-5*2
                            {
                                _mControl.Left = _mControl.Left - 10;
                            }
                            break;
                        }
                    case Keys.Up:
                        {
                                // Moving up needs Top to be at least 8.
                                if (_mControl.Top + 2 - 10 >= 0)//-5*2
                                {
                                    _mControl.Top = _mControl.Top - 10;
                                }
                                else return;
                            break;
                        }
                    case Keys.Down:
                        {
                             if ((_mControl.Top + _mControl.Height) < this.InnerPic.Height-2)
                             {
                                _mControl.Top = _mControl.Top + 10;
                             }
                             else return;
                             break;
                        }
                }

            }
            this._isControlMoved = true;
            this.MoveHandles();
            this._lastControl = _mControl;
        }
        #endregion

        #region -- Properties --
        /// <summary>
        /// Set to true by every drag, resize and key on a selected field, and never reset here.
        /// </summary>
        public bool IsControlMoved
        {
            get { return _isControlMoved; }
            set { _isControlMoved = value; }
        }

        /// <summary>
        /// The page picture whose width and height bound the fields. MoveHandles reads it on every
        /// selection and change.
        /// </summary>
        public PictureBox InnerPic
        {
            get { return _innerPic; }
            set { _innerPic = value; }
        }

        public string ZoomPercentage
        {
            get { return _percentage; }
            set { _percentage = value; }
        }


        /// <summary>
        /// Scales the list box and combo sizes in MoveHandles. A value of 96 leaves the 96-based
        /// sizes unchanged.
        /// </summary>
        public float ImageDPI
        {
            get { return _imageDPI; }
            set { _imageDPI = value; }
        }

        #endregion
    }
}
