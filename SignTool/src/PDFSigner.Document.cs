/*
 * Opens, saves and closes the PDF document of the main window, and handles the recent-file list,
 * page navigation, zoom, the geometry of the page shown and the enabled state of the tools.
 * OpenPDFFile reads the chosen file with PdfReader, asking for a password if needed, and copies it
 * to a temp file. It records the document state in fields and fills the page list. Selecting the
 * first page then runs hToolcmbNavigation_SelectedIndexChanged, which calls DrawImage.
 * SaveDocument copies the temp file back over a user file, and CloseDocument releases everything
 * and deletes the temp file. A null _pdfFile means no document is open, and _dirty marks unsaved
 * changes; every path that opens, saves or closes keeps both in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text.pdf;

namespace SignTool
{
    public partial class PDFSigner : System.Windows.Forms.Form
    {
        #region Designer items
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripButton hToolTextBox;
        private System.Windows.Forms.ToolStripButton hToolRadioButton;
        private System.Windows.Forms.ToolStripButton hToolCheckBox;
        private System.Windows.Forms.ToolStripButton hToolListBox;
        private System.Windows.Forms.ToolStripButton hToolComboBox;
        private System.Windows.Forms.ToolStripButton hToolDeleteField;
        private System.Windows.Forms.ToolStripSeparator hToolSeparator6;
        #endregion

        #region Runtime controls
        private SplitContainer _splitter1;
        private Panel _pnlDefaultPanel;
        private PickBox _pickBox;
        private ContextMenuStrip _contextProperties;
        private ToolStripMenuItem _rightClickProperties;
        private ToolStripMenuItem _rightClickCopyMnu;
        private ToolStripMenuItem _rightClickPasteMnu;
        private ContextMenuStrip _contextMnuStrip;
        private ToolStripMenuItem _rightClickSigProperties;
        private ToolStripMenuItem _rightClickSigCopyMnu;
        private ToolStripMenuItem _deleteMnu;
        private TreeView _signatureTreeView;
        private TreeView _attachTreeView;
        private Button _btnDelete;
        private Button _btnView;
        private PrintDialog _printDialog;
        private PrintDocument _printDocument;
        private PrintPreviewDialog _previewDialog;
        /// <summary>
        /// Disposed and set to null by CloseDocument, so each document gets its own rasterizer and
        /// input.
        /// </summary>
        private ceTe.DynamicPDF.Rasterizer.PdfRasterizer _rasterizer;
        private ceTe.DynamicPDF.Rasterizer.InputPdf _openedPDF;
        private StatusBar StatusBar = new StatusBar();
        private StatusBarPanel copyrightpanel = new StatusBarPanel();
        #endregion

        #region State
        // Set by Program from the command line: the file to open, the signed-version mode, the
        // request to delete the file on close and the caption of a signed version.
        public string _orgPDFFile;
        public bool _signedVersion;
        public bool _deleteOnClose;
        public string _signedVersionCaption;

        /// <summary>
        /// Width of the page shown in its displayed orientation, in PDF units, set by
        /// ReadCropBoxValues from GetPageSizeWithRotation.
        /// </summary>
        public float _ActualPageWidth;
        /// <summary>
        /// Bottom of the crop box in displayed orientation, written through an out parameter of
        /// CalculateCropValuesWithRotation; _CropTop is derived from it.
        /// </summary>
        public float _cropBottom;
        /// <summary>
        /// The crop box as the reader returns it, without rotation, so its width and height change
        /// roles at 90 and 270 degrees.
        /// </summary>
        private iTextSharp.text.Rectangle _CropBox;
        private iTextSharp.text.Rectangle _pageRect;
        private float pageWidth;
        private float pageHeight;
        /// <summary>
        /// Read once in PDFSigner_Load from the form's graphics; the zoom steps are fractions and
        /// multiples of it.
        /// </summary>
        private float _screenDPIX;
        private float _imageDPI;
        /// <summary>
        /// Cleared together with the picture box image when the document closes.
        /// </summary>
        private Bitmap _hBMP;
        private float _picBoxHeight;
        private float _picBoxWidth;
        private System.Drawing.Rectangle _mouseRect;

        /// <summary>
        /// Base window title; with a document the title becomes the file name, a dash and this
        /// caption.
        /// </summary>
        private string _caption;
        /// <summary>
        /// File name without folder, used in the title, the save prompt and as the default name in
        /// Save As.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// Taken from IsOpenedWithFullPermissions when the file is opened and reset on close.
        /// </summary>
        private bool _openWithPermissions;
        /// <summary>
        /// Flags for the tools and menus; SetOptions copies each to a control's Enabled state.
        /// </summary>
        private SecureOptions m_SecureOptions;
        /// <summary>
        /// Filled in the constructor by PopulateFieldFontNames.
        /// </summary>
        private Dictionary<string, string> _FieldFontNames;
        private string _actualFontName;

        private bool _sign;
        private bool _comments;
        private bool _pencil;
        private bool _textBox;
        private bool _checkBox;
        private bool _radioButton;
        private bool _listBox;
        private bool _comboBox;
        private bool _isSigning;
        private bool _findBlankSignFld;
        private bool _blankSignFld;
        private bool _CopyBlankSignatureField;
        /// <summary>
        /// True when the file had at least one signature name when it was opened; reset on close.
        /// </summary>
        private bool _isDocumentSigned;
        /// <summary>
        /// Set to the same value as _isDocumentSigned on open, so a signed document starts with its
        /// form fields hidden.
        /// </summary>
        private bool _hideFormFields;
        /// <summary>
        /// True when the opened file has no AcroForm fields at all; _exportMetaDataToXml is set to
        /// its inverse.
        /// </summary>
        private bool _hideDeleteFields;
        private bool _exportMetaDataToXml;
        private bool _tabletPC;
        private bool _textBoxDirty;
        private bool _listBoxDirty;
        private bool _comboBoxDirty;

        /// <summary>
        /// Reset to an empty string on close, so nothing copied from one document can be pasted
        /// into the next.
        /// </summary>
        private string _copyMnutag;
        private string _pasteMnutag;
        private string _attachFileName;
        /// <summary>
        /// These three side-panel flags are cleared on close together with collapsing Panel1.
        /// </summary>
        private bool _attachPanel;
        private bool _signList;
        private bool _signPanel;
        private bool _signaturePanelTree;
        private bool _listClick;
        private int _keyPress;
        private int _prevUnSignedNodeSel;
        private float _posX0;
        private float _posY0;
        private float _posX1;
        private float _posY1;
        private int _sigX0;
        private int _sigY0;
        private int _sigX1;
        private int _sigY1;
        private string _signatureVerificationResult;
        private string _verifiedDate;
        private string m_errorMessage;
        private string signFieldCustomPages;
        private string signFieldcustompageNos;

        private bool _preview;
        private int _printStartPage;
        private int _printEndPage;

        private bool _hasExpired;
        private bool _registered;
        private string _installDate;
        private int _trialPeriod;
        #endregion

        /// <summary>
        /// Builds the main window: the designer controls, the page area, the context menus, the
        /// status bar and the zoom steps. Without a document only Open, Recent Files and
        /// Preferences are enabled. When a licence is required and the check fails, the form
        /// closes itself, and Program does not show it.
        /// </summary>
        public PDFSigner()
        {
            // Must run first: the code below uses designer members such as hToolcmbZoom, the menu
            // items and the components container.
            InitializeComponent();

            // The grey panel fills the window until the first page is drawn. DrawImage then hides
            // it and shows the split container, whose Panel2 holds the page image.
            this._pnlDefaultPanel = new Panel();
            this._pnlDefaultPanel.BackColor = Color.Gray;
            this._pnlDefaultPanel.Dock = DockStyle.Fill;
            // The page image; field overlays are added to it as child controls, and
            // ReleaseAllRuntimeControls removes them.
            this._innerpic = new PictureBox();
            this._innerpic.Location = new Point(0, 0);
            this._innerpic.MouseDown += new MouseEventHandler(this.innerpic_MouseDown);
            this._innerpic.MouseUp += new MouseEventHandler(this.innerpic_MouseUp);
            this._innerpic.MouseMove += new MouseEventHandler(this.innerpic_MouseMove);
            this._innerpic.MouseDoubleClick += new MouseEventHandler(this.innerpic_MouseDoubleClick);
            // The stored grid setting is in effect from the start, as after ChangeGrid.
            this._innerpic.Paint += new PaintEventHandler(this.innerpic_Paint);
            this._splitter1 = new SplitContainer();
            this._splitter1.Dock = DockStyle.Fill;
            this._splitter1.Panel1Collapsed = true;
            this._splitter1.Visible = false;
            this.Controls.Add(this._pnlDefaultPanel);
            this.Controls.Add(this._splitter1);
            // Fill controls must be laid out after the menu and the tool strips.
            this._pnlDefaultPanel.BringToFront();
            this._splitter1.BringToFront();

            // Overlays are wired to the pick box for selection; ReleaseAllRuntimeControls unwires
            // them all before removing them.
            this._pickBox = new PickBox();

            // Menu of the form-field overlays and of the empty page.
            this._rightClickProperties = new ToolStripMenuItem("Properties");
            this._rightClickCopyMnu = new ToolStripMenuItem("Copy");
            this._rightClickPasteMnu = new ToolStripMenuItem("Paste");
            // Created on the components container, so the menus are disposed with the form.
            this._contextProperties = new ContextMenuStrip(this.components);
            this._contextProperties.Items.AddRange(new ToolStripItem[] { this._rightClickProperties, this._rightClickCopyMnu, this._rightClickPasteMnu });
            this._contextProperties.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMnuProperties_clicked);

            // Menu of the signature fields.
            this._rightClickSigProperties = new ToolStripMenuItem("Properties");
            this._rightClickSigCopyMnu = new ToolStripMenuItem("Copy");
            this._deleteMnu = new ToolStripMenuItem("Delete");
            this._contextMnuStrip = new ContextMenuStrip(this.components);
            this._contextMnuStrip.Items.AddRange(new ToolStripItem[] { this._rightClickSigProperties, this._rightClickSigCopyMnu, this._deleteMnu });
            this._contextMnuStrip.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMnuStrip_ItemClicked);

            this.DisplayStatusBar();

            // DrawImage maps the index to the render DPI: index 3 is the screen DPI (100%), and
            // every step is a quarter of it.
            this.hToolcmbZoom.Items.AddRange(new object[] { "25%", "50%", "75%", "100%", "125%", "150%", "175%", "200%" });
            // Setting the index here raises hToolcmbZoom_SelectedIndexChanged, which only updates
            // the zoom buttons because no document is open yet.
            this.hToolcmbZoom.SelectedIndex = 3;

            // Open passwords are turned into bytes with this encoding, both in OpenPDFFile and
            // whenever ReadCropBoxValues reopens the temp file, so both must keep using the same
            // encoding.
            this._encoding = new UTF8Encoding();
            this._ixsaLiaCulture = CultureInfo.CurrentCulture;
            // The property dialogs join their check-box and radio-button lists with this.
            this._endSeperator = "~#~";
            this._caption = "ixsaLia Forms Designer";
            // A new SecureOptions is applied by SetPermissions below, before any document exists.
            this.m_SecureOptions = new SecureOptions();
            this.Text = this._caption;

            this.PopulateFieldFontNames();
            this.SetPermissions();

            if (_licenseRequired)
            {
                if (!this.CheckLicense())
                {
                    // Closing inside the constructor leaves a disposed form; the summary above
                    // notes that Program does not show it.
                    this.Close();
                }
            }
        }

        private void PDFSigner_Load(object sender, EventArgs e)
        {
            try
            {
                // The zoom steps are multiples of the screen DPI.
                using (Graphics g = this.CreateGraphics())
                {
                    // With a DPI of 96, the steps give (index + 1) / 4 × 96: index 0 (25%) renders
                    // at 24 DPI, index 3 at 96 and index 7 (200%) at 192.
                    this._screenDPIX = g.DpiX;
                }
                UpdateRegistry updateRegistry = new UpdateRegistry();
                // A missing "ShowPopup" key throws here and ends in the message below; the
                // command-line file is still opened, because that step is outside the try.
                Dictionary<string, object> preferences = updateRegistry.GetRegistryValues();
                this.LoadRecentFileMenu();
                // A signed version is shown by a second instance, which does not repeat the tip.
                if (!this._signedVersion && preferences["ShowPopup"].ToString() == "1")
                {
                    frmPopup popup = new frmPopup();
                    popup.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The file given on the command line (Program sets it after the constructor).
            if (!string.IsNullOrEmpty(this._orgPDFFile))
            {
                // Runs after the window is loaded, so the screen DPI is known before the first
                // page is drawn.
                this.OpenPDFFile(this._orgPDFFile);
            }
        }

        private void PDFSigner_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // CloseDocument returns false when the user cancels the save prompt or the save
                // fails, and then the window stays open. If it throws, the message is shown and
                // the window still closes.
                if (!this.CloseDocument())
                {
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The trees of the side panel reach from below their buttons to the bottom of the page
        /// area, so they follow the window size.
        /// </summary>
        private void PDFSigner_Resize(object sender, EventArgs e)
        {
            // While minimized the splitter has no useful height, so the trees keep their size
            // until the window is restored.
            if (this.WindowState == FormWindowState.Minimized)
            {
                return;
            }
            if (this._attachTreeView != null)
            {
                this._attachTreeView.Height = this._splitter1.Height - this._attachTreeView.Top;
            }
            if (this._signatureTreeView != null)
            {
                this._signatureTreeView.Height = this._splitter1.Height - this._signatureTreeView.Top;
            }
        }

        #region File menu
        private void mnuFileOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = "PDF files (*.pdf)|*.pdf";
            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                this.OpenPDFFile(openDialog.FileName);
            }
        }

        private void hToolOpenFile_Click(object sender, EventArgs e)
        {
            this.mnuFileOpen_Click(sender, e);
        }

        private void mnuFileRecentFileItem_Click(object sender, EventArgs e)
        {
            // The Tag holds the full path, set by LoadRecentFileMenu.
            string fileName = ((ToolStripMenuItem)sender).Tag.ToString();
            if (!File.Exists(fileName))
            {
                MessageBox.Show("The file " + fileName + " could not be found. It is removed from the list of recent files.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Passing true removes the path from the stored list and rebuilds the menu.
                this.UpdateRecentFileMenu(fileName, true);
                return;
            }
            this.OpenPDFFile(fileName);
        }

        private void mnuFileSave_Click(object sender, EventArgs e)
        {
            // Saves to the user's file, not to the temp copy the program edits.
            this.SaveDocument(this._orgPDFFile);
        }

        private void hToolSave_Click(object sender, EventArgs e)
        {
            this.mnuFileSave_Click(sender, e);
        }

        /// <summary>
        /// Saves the document to a file chosen by the user, which from then on is the document's
        /// file.
        /// </summary>
        private void mnuFileSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "PDF files (*.pdf)|*.pdf";
            saveDialog.DefaultExt = "pdf";
            // Starts the dialog with the current file name; with no document open this is null and
            // the box is empty.
            saveDialog.FileName = this._fileName;
            if (saveDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // Kept because a successful save replaces _orgPDFFile, and a delete-on-close file must
            // still be found afterwards.
            string previousFile = this._orgPDFFile;
            // On failure SaveDocument has already shown the error, and the document keeps its old
            // file and title.
            if (!this.SaveDocument(saveDialog.FileName))
            {
                return;
            }
            this._orgPDFFile = saveDialog.FileName;
            this._fileName = Path.GetFileName(this._orgPDFFile);
            this.Text = this._fileName + " - " + this._caption;
            // The file to be deleted on close is no longer the document's file, so it goes now.
            if (this._deleteOnClose)
            {
                // The delete-on-close request applied to the old file; clearing the flag keeps
                // CloseDocument from deleting the newly saved file.
                File.Delete(previousFile);
                this._deleteOnClose = false;
            }
            this.UpdateRecentFileMenu(this._orgPDFFile, false);
        }

        private void mnuFileClose_Click(object sender, EventArgs e)
        {
            try
            {
                this.CloseDocument();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void mnuFileExit_Click(object sender, EventArgs e)
        {
            // Saving and releasing the document is done by FormClosing.
            this.Close();
        }
        #endregion

        #region Open, save and close
        /// <summary>
        /// Closes the current document and opens fileName. An open password is asked for with
        /// SecureForm, and a wrong one is refused. The program edits a working copy in the temp
        /// folder (_pdfFile); _orgPDFFile stays the user's file until it is saved.
        /// </summary>
        private void OpenPDFFile(string fileName)
        {
            PdfReader reader = null;
            try
            {
                // The current document is closed first, so its temp copy is freed. If the user
                // cancels the save prompt, the new file is not opened.
                if (!this.CloseDocument())
                {
                    return;
                }
                string openPwd = string.Empty;
                bool secureWithOpenPwd = false;
                try
                {
                    // A first attempt without a password; PdfReader throws BadPasswordException
                    // when one is required.
                    reader = new PdfReader(fileName);
                }
                catch (BadPasswordException)
                {
                    SecureForm secureForm = new SecureForm();
                    secureForm.MessageCaption = "ixsaLia Forms Designer";
                    if (secureForm.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    openPwd = secureForm.SecurePwd;
                    try
                    {
                        // The password is passed as UTF-8 bytes; the same bytes are used again in
                        // ReadCropBoxValues.
                        reader = new PdfReader(fileName, this._encoding.GetBytes(openPwd));
                    }
                    catch (BadPasswordException)
                    {
                        MessageBox.Show("The specified password is incorrect.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    secureWithOpenPwd = true;
                }
                // All facts about the file are read before the reader is closed, because the
                // reader is not kept.
                int pageCount = reader.NumberOfPages;
                // Opened with the permissions password, the document is not restricted by its
                // permission bits (SetPermissions).
                bool openWithPermissions = reader.IsOpenedWithFullPermissions;
                // Counts signature names among the AcroForm fields; any count above zero marks the
                // document as signed.
                bool signed = reader.AcroFields.GetSignatureNames().Count > 0;
                this._hideDeleteFields = (reader.AcroFields.Fields.Count == 0);
                this._exportMetaDataToXml = !this._hideDeleteFields;
                reader.Close();
                // Set to null so the finally block does not close it a second time.
                reader = null;

                // The temp name is the file name without extension plus Environment.TickCount, so
                // a file named form opened at tick 123456 becomes form123456.pdf in the temp
                // folder, and each opening gets its own name.
                string workingCopy = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(fileName) + Environment.TickCount.ToString() + ".pdf");
                // A byte-for-byte copy that keeps any encryption, which is why later readers of
                // the temp file need _openPwd.
                File.WriteAllBytes(workingCopy, File.ReadAllBytes(fileName));
                // The state fields are set only after the copy succeeded, so a failed copy leaves
                // the closed state from CloseDocument.
                this._orgPDFFile = fileName;
                this._pdfFile = workingCopy;
                this._fileName = Path.GetFileName(fileName);
                this._openPwd = openPwd;
                this._secureWithOpenPwd = secureWithOpenPwd;
                this._openWithPermissions = openWithPermissions;
                this._isDocumentSigned = signed;
                this._hideFormFields = signed;
                this._dirty = false;

                // SetPermissions keeps the state of the save, zoom and page buttons, so they get
                // the state of a document that was just opened on its first page.
                this.hToolSave.Enabled = false;
                this.mnuFileSave.Enabled = false;
                this.hToolZoomOut.Enabled = (this.hToolcmbZoom.SelectedIndex > 0);
                this.hToolZoomIn.Enabled = (this.hToolcmbZoom.SelectedIndex < this.hToolcmbZoom.Items.Count - 1);
                this.hToolFirstPage.Enabled = false;
                this.hToolPreviousPage.Enabled = false;
                this.hToolNextPage.Enabled = (pageCount > 1);
                this.hToolLastPage.Enabled = (pageCount > 1);

                // Index i holds page i + 1: DrawImage uses the index, other code the item text.
                for (int iCnt = 1; iCnt <= pageCount; iCnt++)
                {
                    // For three pages this gives items 1, 2 and 3 at indices 0, 1 and 2, and the
                    // label reads "of 3".
                    this.hToolcmbNavigation.Items.Insert(iCnt - 1, iCnt);
                }
                this.hToollblPageNo.Text = "of " + pageCount;

                // Applied after the navigation buttons were set, so the permission rules see a
                // loaded document.
                this.SetPermissions();
                if (signed)
                {
                    this.ViewFormFieldToolBar();
                    // A signed document gets the form-field toolbar and the restrictions for
                    // signed documents, in that order.
                    this.PermissionsForSignedDocuments();
                }
                if (this._signedVersion)
                {
                    // A signed version turns off the editing tools after the permissions above, so
                    // its flags have the last word.
                    this.SetSignedVersionOptions();
                }
                if (this._signedVersion && !string.IsNullOrEmpty(this._signedVersionCaption))
                {
                    this.Text = this._signedVersionCaption;
                }
                else
                {
                    this.Text = this._fileName + " - " + this._caption;
                }

                // Selecting the first page draws it.
                this.hToolcmbNavigation.SelectedIndex = 0;

                // A signed version is a temporary file, which is not offered again.
                if (!this._signedVersion)
                {
                    this.UpdateRecentFileMenu(fileName, false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Only reached when an exception was thrown before the reader was closed, for
                // example while reading NumberOfPages.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// A signed version is only viewed: every tool that changes the document is turned off.
        /// </summary>
        private void SetSignedVersionOptions()
        {
            // Only flags are changed here; nothing takes effect until SetOptions at the end.
            this.m_SecureOptions.ToolSave = false;
            this.m_SecureOptions.MenuFileSave = false;
            this.m_SecureOptions.MenuFileSaveAs = false;
            this.m_SecureOptions.MenuFileSecureDoc = false;
            this.m_SecureOptions.MenuToolsExtractPages = false;
            this.m_SecureOptions.MenuToolsDeletePages = false;
            this.m_SecureOptions.MenuToolsInsertPages = false;
            this.m_SecureOptions.MenuToolsReplacePages = false;
            this.m_SecureOptions.Signing = false;
            this.m_SecureOptions.EditFormFields = false;
            this.m_SecureOptions.ToolSign = false;
            this.m_SecureOptions.ToolComments = false;
            this.m_SecureOptions.ToolPencil = false;
            this.m_SecureOptions.ToolErase = false;
            this.m_SecureOptions.AttachButton = false;
            this.m_SecureOptions.DeleteButton = false;
            this.m_SecureOptions.ToolElectronicSignature = false;
            this.m_SecureOptions.ToolTextbox = false;
            this.m_SecureOptions.ToolRadioButton = false;
            this.m_SecureOptions.ToolCheckbox = false;
            this.m_SecureOptions.ToolListbox = false;
            this.m_SecureOptions.ToolCombobox = false;
            this.m_SecureOptions.ToolDeleteFields = false;
            this.m_SecureOptions.MenuInsertElectronicSignature = false;
            this.m_SecureOptions.MenuInsertTextbox = false;
            this.m_SecureOptions.MenuInsertRadioButton = false;
            this.m_SecureOptions.MenuInsertCheckbox = false;
            this.m_SecureOptions.MenuInsertListbox = false;
            this.m_SecureOptions.MenuInsertCombobox = false;
            this.m_SecureOptions.MenuDeleteFields = false;
            // The flags without a control of their own stay read where they apply, as the
            // SetOptions summary explains.
            this.SetOptions();
        }

        /// <summary>
        /// Writes the working copy, with the pending field changes, to fileName and turns Save
        /// off until the next change. Returns false when it fails.
        /// </summary>
        private bool SaveDocument(string fileName)
        {
            try
            {
                // Moved overlay positions are written first, then the field values, both into the
                // temp copy, so the copy holds everything before it is written out.
                this.SaveFormFieldRectangles();
                this.SaveAllFormFields();
                // Copies the whole temp file over the target, replacing a file that is already
                // there.
                File.WriteAllBytes(fileName, File.ReadAllBytes(this._pdfFile));
                // Only after a successful copy do _dirty and the Save tools go back to their
                // unchanged state.
                this._dirty = false;
                this.hToolSave.Enabled = false;
                this.mnuFileSave.Enabled = false;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Asks to save a changed document, then releases it and returns to the state without a
        /// document. Returns false when the user cancels (or the save fails).
        /// </summary>
        private bool CloseDocument()
        {
            // A null _pdfFile means no document is open, so there is nothing to ask or release.
            if (this._pdfFile == null)
            {
                return true;
            }
            // Moved or resized fields are written first, so that they count as a change.
            this.SaveFormFieldRectangles();
            if (this._dirty)
            {
                DialogResult result = MessageBox.Show("Do you want to save the changes to " + this._fileName + "?", "ixsaLia Forms Designer", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                {
                    return false;
                }
                // Yes saves to the user's file, and a failed save stops the close. No goes on and
                // drops the changes.
                if ((result == DialogResult.Yes) && !this.SaveDocument(this._orgPDFFile))
                {
                    return false;
                }
            }

            // The overlays go first, while the objects they were built from still exist.
            this.ReleaseAllRuntimeControls();
            if (this._stamper != null)
            {
                // Closed and cleared so the next document does not start with this one's stamper
                // or reader.
                this._stamper.Close();
                this._stamper = null;
            }
            if (this._reader != null)
            {
                this._reader.Close();
                this._reader = null;
            }
            if (this._rasterizer != null)
            {
                this._rasterizer.Dispose();
                this._rasterizer = null;
            }
            if (this._openedPDF != null)
            {
                this._openedPDF.Dispose();
                this._openedPDF = null;
            }

            this._innerpic.Image = null;
            this._hBMP = null;
            this._splitter1.Panel1.Controls.Clear();
            this._splitter1.Panel1Collapsed = true;
            this._splitter1.Visible = false;
            this._pnlDefaultPanel.Visible = true;
            this._signList = false;
            this._signPanel = false;
            this._attachPanel = false;
            this.vToolAttachments.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
            this.vToolSignatureFields.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);

            // The temp copy is deleted only after the objects that read it are closed and
            // disposed.
            File.Delete(this._pdfFile);
            if (this._deleteOnClose)
            {
                // The user's file is removed when Program asked for it, and the flag is cleared so
                // a later close does not try again.
                File.Delete(this._orgPDFFile);
                this._deleteOnClose = false;
            }
            // From here on the form is in the no-document state that the null check at the top
            // looks for.
            this._pdfFile = null;
            this._orgPDFFile = null;
            this._fileName = null;
            this._openPwd = null;
            this._secureWithOpenPwd = false;
            this._openWithPermissions = false;
            this._isDocumentSigned = false;
            this._hideFormFields = false;
            this._dirty = false;
            this._copyMnutag = string.Empty;
            // Emptying the list sets the selected index to -1, which the navigation handler skips.
            this.hToolcmbNavigation.Items.Clear();
            this.hToollblPageNo.Text = "PageNo";
            this.Text = this._caption;
            // With no document, SetPermissions brings back the state where only Open, Recent Files
            // and Preferences are enabled.
            this.SetPermissions();
            return true;
        }
        #endregion

        #region Recent files
        /// <summary>
        /// Fills the Recent Files menu from the stored list, at most FileMax entries.
        /// </summary>
        private void LoadRecentFileMenu()
        {
            UpdateRegistry updateRegistry = new UpdateRegistry();
            // A missing or non-numeric FileMax makes this throw; the callers handle that in their
            // own try blocks.
            int fileMax = Convert.ToInt32(updateRegistry.GetRegistryValues()["FileMax"]);
            this.mnuFileRecentFile.DropDownItems.Clear();
            // Menu order is the order in which the stored list is enumerated.
            foreach (KeyValuePair<string, object> recentFile in updateRegistry.GetRecentFileList())
            {
                // For example, with FileMax 4 and six stored paths only the first four become menu
                // items.
                if (this.mnuFileRecentFile.DropDownItems.Count >= fileMax)
                {
                    break;
                }
                ToolStripMenuItem item = new ToolStripMenuItem(recentFile.Value.ToString());
                item.Tag = recentFile.Value.ToString();
                item.Click += new EventHandler(this.mnuFileRecentFileItem_Click);
                this.mnuFileRecentFile.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Puts fileName first in the stored recent-file list, or removes it, keeps at most
        /// FileMax entries and fills the menu again.
        /// </summary>
        private void UpdateRecentFileMenu(string fileName, bool remove)
        {
            UpdateRegistry updateRegistry = new UpdateRegistry();
            Dictionary<string, object> preferences = updateRegistry.GetRegistryValues();
            int fileMax = Convert.ToInt32(preferences["FileMax"]);
            List<string> files = new List<string>();
            // When adding, the file goes first, so the newest file tops the menu.
            if (!remove)
            {
                files.Add(fileName);
            }
            foreach (object recentFile in updateRegistry.GetRecentFileList().Values)
            {
                // Skips the file's older entry and stops at FileMax. With FileMax 3 and stored a,
                // b, c: opening b gives b, a, c, opening d gives d, a, b, and removing b gives a,
                // c.
                if ((recentFile.ToString() != fileName) && (files.Count < fileMax))
                {
                    files.Add(recentFile.ToString());
                }
            }
            // The stored list is written as FileMax plus File1, File2 and so on, numbered from
            // one.
            Dictionary<string, object> recentFiles = new Dictionary<string, object>();
            recentFiles.Add("FileMax", preferences["FileMax"]);
            for (int i = 0; i < files.Count; i++)
            {
                recentFiles.Add("File" + (i + 1), files[i]);
            }
            // The whole list is replaced, so any entry left out here disappears from the stored
            // values.
            updateRegistry.UpdateRecentFileList(recentFiles);
            this.LoadRecentFileMenu();
        }
        #endregion

        #region Page navigation and zoom
        /// <summary>
        /// Another page was chosen: the page buttons follow, the moved fields of the page shown
        /// are saved and the page is drawn.
        /// </summary>
        private void hToolcmbNavigation_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Closing the document empties the list, and then there is no page to draw.
                if (hToolcmbNavigation.SelectedIndex < 0)
                {
                    return;
                }
                // With several pages the buttons depend on the position: first page, a middle page
                // or the last page.
                if (hToolcmbNavigation.Items.Count > 1)
                {
                    if (hToolcmbNavigation.SelectedIndex == 0)
                    {
                        hToolFirstPage.Enabled = false;
                        hToolPreviousPage.Enabled = false;
                        hToolNextPage.Enabled = true;
                        hToolLastPage.Enabled = true;

                    }
                    else if ((hToolcmbNavigation.SelectedIndex > 0) && (hToolcmbNavigation.SelectedIndex < hToolcmbNavigation.Items.Count - 1))
                    {
                        hToolFirstPage.Enabled = true;
                        hToolPreviousPage.Enabled = true;
                        hToolNextPage.Enabled = true;
                        hToolLastPage.Enabled = true;
                    }
                    else if (hToolcmbNavigation.SelectedIndex == hToolcmbNavigation.Items.Count - 1)
                    {
                        hToolFirstPage.Enabled = true;
                        hToolPreviousPage.Enabled = true;
                        hToolNextPage.Enabled = false;
                        hToolLastPage.Enabled = false;
                    }
                }
                else
                {
                    // A document of one page has no page to move to.
                    hToolFirstPage.Enabled = false;
                    hToolPreviousPage.Enabled = false;
                    hToolNextPage.Enabled = false;
                    hToolLastPage.Enabled = false;
                }

                // Runs after the new index is already set, before DrawImage draws the new page.
                this.SaveFormFieldRectangles();
                DrawImage();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void hToolFirstPage_Click(object sender, EventArgs e)
        {
            // Choosing the index that is already selected raises no change event, so nothing is
            // drawn again.
            hToolcmbNavigation.SelectedIndex = 0;
        }

        private void hToolPreviousPage_Click(object sender, EventArgs e)
        {
            // The guards keep the index in range; the buttons are also disabled at the ends.
            if (hToolcmbNavigation.SelectedIndex > 0)
            {
                hToolcmbNavigation.SelectedIndex = hToolcmbNavigation.SelectedIndex - 1;
            }
        }

        private void hToolNextPage_Click(object sender, EventArgs e)
        {
            if (hToolcmbNavigation.SelectedIndex < hToolcmbNavigation.Items.Count - 1)
            {
                hToolcmbNavigation.SelectedIndex = hToolcmbNavigation.SelectedIndex + 1;
            }
        }

        private void hToolLastPage_Click(object sender, EventArgs e)
        {
            // The last item has the index Count - 1.
            hToolcmbNavigation.SelectedIndex = hToolcmbNavigation.Items.Count - 1;
        }

        /// <summary>
        /// Another zoom step was chosen: the zoom buttons follow, and an open document is drawn
        /// again at the new DPI.
        /// </summary>
        private void hToolcmbZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.hToolZoomOut.Enabled = (this.hToolcmbZoom.SelectedIndex > 0);
                this.hToolZoomIn.Enabled = (this.hToolcmbZoom.SelectedIndex < this.hToolcmbZoom.Items.Count - 1);
                // With no document only the zoom buttons change; the chosen step is used when the
                // next page is drawn.
                if (this._pdfFile != null)
                {
                    this.SaveFormFieldRectangles();
                    this.DrawImage();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void hToolZoomOut_Click(object sender, EventArgs e)
        {
            // The zoom buttons only move the list selection, and the change event does the
            // redrawing.
            if (this.hToolcmbZoom.SelectedIndex > 0)
            {
                this.hToolcmbZoom.SelectedIndex = this.hToolcmbZoom.SelectedIndex - 1;
            }
        }

        private void hToolZoomIn_Click(object sender, EventArgs e)
        {
            if (this.hToolcmbZoom.SelectedIndex < this.hToolcmbZoom.Items.Count - 1)
            {
                this.hToolcmbZoom.SelectedIndex = this.hToolcmbZoom.SelectedIndex + 1;
            }
        }
        #endregion

        #region Page display
        /// <summary>
        /// Reads the page size, crop box and rotation of the page shown. The sizes and the crop
        /// values are in the page's displayed orientation, as CalculateCropValuesWithRotation
        /// uses them.
        /// </summary>
        private void ReadCropBoxValues()
        {
            PdfReader reader = null;
            try
            {
                // The temp copy keeps the original's encryption, so it is reopened with the same
                // password bytes as in OpenPDFFile.
                if (this._secureWithOpenPwd)
                {
                    reader = new PdfReader(this._pdfFile, this._encoding.GetBytes(this._openPwd));
                }
                else
                {
                    reader = new PdfReader(this._pdfFile);
                }
                // The combo box index is zero-based and PDF pages are one-based.
                int page = this.hToolcmbNavigation.SelectedIndex + 1;
                // GetPageSizeWithRotation swaps width and height for a quarter turn: a 595 × 842
                // page with rotation 90 gives 842 × 595.
                this._pageRect = reader.GetPageSizeWithRotation(page);
                this._CropBox = reader.GetCropBox(page);
                this._pageRotation = reader.GetPageRotation(page);
                this._ActualPageWidth = this._pageRect.Width;
                this._ActualPageHeight = this._pageRect.Height;
                // Must follow the rotation and page size above, because
                // CalculateCropValuesWithRotation uses them.
                this.GetCropValuesWithRotation();
                // At 90 and 270 degrees the crop box width is the displayed height.
                if ((this._pageRotation == 90) || (this._pageRotation == 270))
                {
                    // For a crop box of 595 × 842 at 90 degrees and a crop bottom of 0, the crop
                    // top is 0 + 595 = 595.
                    this._CropTop = this._cropBottom + this._CropBox.Width;
                }
                else
                {
                    this._CropTop = this._cropBottom + this._CropBox.Height;
                }
            }
            finally
            {
                if (reader != null)
                {
                    // The reader is closed even when reading fails, so the temp file is not left
                    // open.
                    reader.Close();
                }
            }
        }

        private void GetCropValuesWithRotation()
        {
            // The results go straight into the crop fields through the out parameters.
            this.CalculateCropValuesWithRotation(out this._cropBottom, out this._cropLeft);
        }

        /// <summary>
        /// Removes the field overlays of the page shown. The handle labels of the pick box are
        /// only removed, because its next selection adds them again.
        /// </summary>
        private bool ReleaseAllRuntimeControls()
        {
            try
            {
                // Unwired first, so the pick box no longer handles events of controls that are
                // about to be disposed.
                this._pickBox.UnWireAllWiredControls();
                // Walks backwards because RemoveAt shifts the later controls down one index.
                for (int i = this._innerpic.Controls.Count - 1; i >= 0; i--)
                {
                    Control control = this._innerpic.Controls[i];
                    this._innerpic.Controls.RemoveAt(i);
                    if (!(control is Label))
                    {
                        control.Dispose();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Failures are swallowed and reported only by the return value, which
                // CloseDocument does not check.
                return false;
            }
        }

        /// <summary>
        /// Applies every m_SecureOptions flag to its control. The flags without a control here
        /// (ToolSign, ToolComments, ToolPencil, ToolErase, MenuFileCertPfxPath, the MenuInsert
        /// flags, MenuDeleteFields) are not used; Signing, EditFormFields, AttachButton and
        /// DeleteButton are read where they apply.
        /// </summary>
        private void SetOptions()
        {
            // Each line copies one flag, so a control's state here depends only on m_SecureOptions
            // and not on the document or the page shown.
            this.hToolSave.Enabled = this.m_SecureOptions.ToolSave;
            this.hToolElectronicSignature.Enabled = this.m_SecureOptions.ToolElectronicSignature;
            this.hToolTextBox.Enabled = this.m_SecureOptions.ToolTextbox;
            this.hToolRadioButton.Enabled = this.m_SecureOptions.ToolRadioButton;
            this.hToolCheckBox.Enabled = this.m_SecureOptions.ToolCheckbox;
            this.hToolListBox.Enabled = this.m_SecureOptions.ToolListbox;
            this.hToolComboBox.Enabled = this.m_SecureOptions.ToolCombobox;
            this.hToolDeleteField.Enabled = this.m_SecureOptions.ToolDeleteFields;
            // The page buttons take their flag values here; the navigation handler sets them again
            // whenever the page changes.
            this.hToolFirstPage.Enabled = this.m_SecureOptions.ToolFirstPage;
            this.hToolPreviousPage.Enabled = this.m_SecureOptions.ToolPreviousPage;
            this.hToolNextPage.Enabled = this.m_SecureOptions.ToolNextPage;
            this.hToolLastPage.Enabled = this.m_SecureOptions.ToolLastPage;
            this.hToolcmbNavigation.Enabled = this.m_SecureOptions.ToolcmbNavigation;
            this.hToollblPageNo.Enabled = this.m_SecureOptions.ToollblPageNo;
            this.hToolZoomOut.Enabled = this.m_SecureOptions.ToolZoomOut;
            this.hToolZoomIn.Enabled = this.m_SecureOptions.ToolZoomIn;
            this.hToolcmbZoom.Enabled = this.m_SecureOptions.ToolcmbZoom;
            this.vToolPrint.Enabled = this.m_SecureOptions.ToolPrint;
            this.vToolPrintPreview.Enabled = this.m_SecureOptions.ToolPrintPreview;
            this.vToolSignatureFields.Enabled = this.m_SecureOptions.ToolSignatureFields;
            this.vToolAttachments.Enabled = this.m_SecureOptions.ToolAttachments;
            // The File and Tools menu items follow the same one-flag-per-control rule as the tool
            // strip buttons above.
            this.mnuFileOpen.Enabled = this.m_SecureOptions.MenuFileOpen;
            this.mnuFileSave.Enabled = this.m_SecureOptions.MenuFileSave;
            this.mnuFileSaveAs.Enabled = this.m_SecureOptions.MenuFileSaveAs;
            this.mnuFileSecureDoc.Enabled = this.m_SecureOptions.MenuFileSecureDoc;
            this.mnuFileClose.Enabled = this.m_SecureOptions.MenuFileClose;
            this.mnuFilePrint.Enabled = this.m_SecureOptions.MenuFilePrint;
            this.mnuFilePrintPreview.Enabled = this.m_SecureOptions.MenuFilePrintPreview;
            this.mnuFileRecentFile.Enabled = this.m_SecureOptions.MenuFileRecentFile;
            this.mnuToolsPreferences.Enabled = this.m_SecureOptions.MenuToolsPreferences;
            this.mnuToolsExtractPages.Enabled = this.m_SecureOptions.MenuToolsExtractPages;
            this.mnuToolsDeletePages.Enabled = this.m_SecureOptions.MenuToolsDeletePages;
            this.mnuToolsInsertPages.Enabled = this.m_SecureOptions.MenuToolsInsertPages;
            this.mnuToolsReplacePages.Enabled = this.m_SecureOptions.MenuToolsReplacePages;
        }
        #endregion
    }
}
