/*
 * Dialog that lists the form fields of a PDF file and removes the ticked ones from that same file.
 * Before the form loads, the caller sets the file path, the password flag, the password and the
 * page number through the write-only properties. The Load handler reads the PDF with iTextSharp
 * and fills the checked list with text, checkbox, radio, list, combo and signature fields, leaving
 * out any field that has a locked widget on that page. The Delete handler opens the file again,
 * removes each ticked field through a PdfStamper into a memory stream, and writes the result back
 * over the original path. Both handlers put their reader in the shared _reader field and close it
 * in a finally block, while the select and deselect buttons only change the check marks.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Text;

namespace SignTool
{
    /// <summary>
    ///  This form is used to select and delete the multiple fields.
    /// </summary>
    public partial class frmDeleteField : Form
    {
        /// <summary>
        /// Load opens this path to build the list, and the Delete handler opens it again and then
        /// overwrites it.
        /// </summary>
        string _pdfFileName = string.Empty;
        /// <summary>
        /// Passed to PdfReader as ASCII bytes, and only when _secureWithOpenPwd is true.
        /// </summary>
        string _ownerPwd = string.Empty;
        /// <summary>
        /// When false, the PDF is opened with no password and _ownerPwd is ignored.
        /// </summary>
        bool _secureWithOpenPwd;
        /// <summary>
        /// Compared with FieldPosition.page, which iTextSharp numbers from 1, so a value of 0
        /// matches no widget and no lock test ever runs.
        /// </summary>
        int _pageNo;
        /// <summary>
        /// Load and the Delete handler each open a fresh reader into this field and close it before
        /// they finish.
        /// </summary>
        iTextSharp.text.pdf.PdfReader _reader = null;
        PDFSigner _mParent = null;
        string[] _fieldList = null;
        /// <summary>
        /// Sets the pause after each field removal: 1500 ms when true, 300 ms when false.
        /// </summary>
        private bool _win8TabletPc = false;
        /// <summary>
        /// Sets PDF File Name for deletion
        /// </summary>
        public string PDFFileName
        {
            // Must be set before the form is shown, because Load opens this path.
            set
            {
                _pdfFileName = value;
            }
        }
        /// <summary>
        /// Sets Owner Password in case of password protected PDF
        /// </summary>
        public string strOwnerPassword
        {
            set
            {
                _ownerPwd = value;
            }
        }
        /// <summary>
        /// Sets Secured with Open Password or Owner Password
        /// </summary>
        public bool SecurewithOpenPwd
        {
            set
            {
                _secureWithOpenPwd = value;
            }
        }
        /// <summary>
        /// Sets fields which need to be deleted
        /// </summary>
        public string[] FieldList
        {
            set
            {
                _fieldList = value;
            }
        }
        /// <summary>
        /// Sets page no in which fields are to be deleted
        /// </summary>
        public int PageNumber
        {
            // Must be set before the form is shown, because Load uses it to decide which widgets
            // get the lock test.
            set
            {
                _pageNo = value;
            }
        }
        /// <summary>
        /// Sets and Gets pdfDesigner is running on Windows 8 Tablet PC
        /// </summary>
        public bool Win8TabletPc { get { return _win8TabletPc; } set { _win8TabletPc = value; } }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="FrmMain">Parent form object</param>
        public frmDeleteField(PDFSigner FrmMain)
        {
            InitializeComponent();
            _mParent = FrmMain;
        }
        /// <summary>
        /// Close the form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer also gives this button DialogResult.Cancel, so a modal caller receives
            // Cancel.
            Close();
        }
        /// <summary>
        /// Deletes selected field(s).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Declared outside the try so that the finally block can close them on every exit,
            // including the early returns in the using block.
            iTextSharp.text.pdf.PdfStamper stamper = null;
            MemoryStream outputStream = null;
            try
            {
                if (lstFields.CheckedItems.Count == 0)
                {
                    MessageBox.Show("Please select the field to proceed.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Question);
                    // The result stays None, which keeps the dialog open until a field is ticked.
                    this.DialogResult = DialogResult.None;
                }
                else
                {
                    // The field count only picks the wording: one field gets the singular prompt,
                    // two or more get the plural one.
                    DialogResult drsltDeleteField = DialogResult.None;
                    if (lstFields.CheckedItems.Count > 1)
                    {
                        drsltDeleteField = MessageBox.Show("The selected fields will be deleted. Do you want to proceed? ", "ixsaLia Forms Designer", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    }
                    else
                    {
                        drsltDeleteField = MessageBox.Show("The selected field will be deleted. Do you want to proceed? ", "ixsaLia Forms Designer", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    }
                    // Any other answer, including closing the message box, goes to the else branch
                    // and keeps the dialog open.
                    if (drsltDeleteField == DialogResult.OK)
                    {
                        if (_secureWithOpenPwd)
                        {
                            // ASCIIEncoding turns any non-ASCII character of the password into '?'
                            // before PdfReader sees it.
                            ASCIIEncoding ascii = new ASCIIEncoding();
                            _reader = new iTextSharp.text.pdf.PdfReader(_pdfFileName, ascii.GetBytes(_ownerPwd));
                        }
                        else
                        {
                            _reader = new iTextSharp.text.pdf.PdfReader(_pdfFileName);
                        }
                        // The edited PDF is built in memory, so the source file is not touched
                        // until every field has been removed.
                        using (outputStream = new MemoryStream())
                        {
                            try
                            {
                                stamper = new iTextSharp.text.pdf.PdfStamper(_reader, outputStream);
                                // Keeps the source file's encryption on the stamped output so it
                                // is not written unencrypted.
                                stamper.KeepEncryption();
                            }
                            catch (iTextSharp.text.DocumentException)
                            {
                                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. There was a problem reading this document.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // DialogResult is still None here, so the form stays open; stamper
                                // is null, so the finally block only closes the reader.
                                return;
                            }
                            catch (Exception ex)
                            {
                                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            // Fields are removed by the item text, which Load filled with the
                            // field's full name taken from AcroFields.Fields.
                            for (int i = 0; i < lstFields.CheckedItems.Count; i++)
                            {
                                stamper.AcroFields.RemoveField(lstFields.CheckedItems[i].ToString());

                                // The pause applies to each field, so deleting 5 fields waits 7.5
                                // s on a tablet and 1.5 s otherwise.
                                if (_win8TabletPc)
                                    System.Threading.Thread.Sleep(1500);
                                else
                                    System.Threading.Thread.Sleep(300);
                            }
                            // Drops reader objects that nothing references after the removals,
                            // before the stamper writes its output.
                            _reader.RemoveUnusedObjects();
                            // Closing the stamper writes the finished PDF into outputStream.
                            // ToArray below must run after this, and it still works on a closed
                            // MemoryStream.
                            if (stamper != null) stamper.Close();
                            if (_reader != null) _reader.Close();
                            // Forces a full collection and waits for pending finalizers before the
                            // path is overwritten; this is skipped when the file no longer exists.
                            if (File.Exists(_pdfFileName)) { GC.Collect(); GC.WaitForPendingFinalizers(); }
                            // A write failure here is caught by the outer handler, which shows the
                            // message and leaves the dialog open without setting OK.
                            File.WriteAllBytes(_pdfFileName, outputStream.ToArray());
                            System.Threading.Thread.Sleep(300);
                        }
                        System.Threading.Thread.Sleep(500);
                        // Setting OK closes a form shown with ShowDialog and tells the caller that
                        // the file was rewritten.
                        this.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        // None keeps the dialog open with its ticks intact after the user declines
                        // the prompt.
                        this.DialogResult = DialogResult.None;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (stamper != null) stamper.Close();
                if (_reader != null) _reader.Close();
            }
        }
        /// <summary>
        ///  Lists fields, on page , which are to be deleted.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmFieldDelete_Load(object sender, EventArgs e)
        {
            try
            {
                if (_secureWithOpenPwd)
                {
                    ASCIIEncoding ascii = new ASCIIEncoding();
                    _reader = new iTextSharp.text.pdf.PdfReader(_pdfFileName, ascii.GetBytes(_ownerPwd));
                }
                else
                {
                    _reader = new iTextSharp.text.pdf.PdfReader(_pdfFileName);
                }
                // Only text, checkbox, radio, list, combo and signature fields pass the type test
                // below; any other type, such as a push button, is never listed.
                iTextSharp.text.pdf.AcroFields af = _reader.AcroFields;
                foreach (KeyValuePair<string, iTextSharp.text.pdf.AcroFields.Item> kvp in af.Fields)
                {
                    if (af.GetFieldType(kvp.Key.ToString()) == iTextSharp.text.pdf.AcroFields.FIELD_TYPE_TEXT || af.GetFieldType(kvp.Key.ToString()) == iTextSharp.text.pdf.AcroFields.FIELD_TYPE_CHECKBOX || af.GetFieldType(kvp.Key.ToString()) == iTextSharp.text.pdf.AcroFields.FIELD_TYPE_RADIOBUTTON || af.GetFieldType(kvp.Key.ToString()) == iTextSharp.text.pdf.AcroFields.FIELD_TYPE_LIST || af.GetFieldType(kvp.Key.ToString()) == iTextSharp.text.pdf.AcroFields.FIELD_TYPE_COMBO || af.GetFieldType(kvp.Key.ToString()) == iTextSharp.text.pdf.AcroFields.FIELD_TYPE_SIGNATURE)
                    {
                        bool foundLockedFlag = false;
                        iTextSharp.text.pdf.PdfNumber annotFlags = null;

                        // Holds one position per widget, each with the page it sits on.
                        iTextSharp.text.pdf.FieldPositionList fieldPosition = af.GetFieldPositions(kvp.Key.ToString());
                        // A field with no positions is never listed. For the others, only
                        // positions on _pageNo go through the lock test, and the field is added
                        // unless that test sets foundLockedFlag.
                        if (fieldPosition.Count > 0)
                        {
                            for (int j = 0; j < fieldPosition.Count; j++)
                            {
                                if (_pageNo == fieldPosition[j].page)
                                {
                                    iTextSharp.text.pdf.AcroFields.Item fd = af.GetFieldItem(kvp.Key.ToString());
                                    if (fd != null)
                                    {
                                        iTextSharp.text.pdf.PdfDictionary fdictionary = null;
                                        // With several widgets, the merged dictionary at index j
                                        // is read; with a single widget, its widget dictionary is
                                        // read instead.
                                        if (fieldPosition.Count > 1)
                                        {
                                            fdictionary = fd.GetValue(j);
                                        }
                                        else
                                        {
                                            fdictionary = fd.GetWidget(j);
                                        }

                                        if (fdictionary != null)
                                        {
                                            //radio group fields
                                            if (fdictionary.Get(iTextSharp.text.pdf.PdfName.KIDS) != null)
                                            {
                                                // Each kid is paired with the position at the same
                                                // index, so kid i is tested only when position i
                                                // lies on _pageNo.
                                                iTextSharp.text.pdf.PdfArray kidsArray = fdictionary.GetAsArray(iTextSharp.text.pdf.PdfName.KIDS);
                                                if (kidsArray != null)
                                                {
                                                    for (int i = 0; i < kidsArray.Size; i++)
                                                    {
                                                        iTextSharp.text.pdf.PdfDictionary fdictionary2 = kidsArray.GetAsDict(i);
                                                        if (fdictionary2 != null && _pageNo == fieldPosition[i].page)
                                                        {
                                                            annotFlags = null;
                                                            // For example, /F 132 (Print 4 plus Locked 128)
                                                            // gives 132 & 128 = 128, so the field is marked
                                                            // locked; /F 4 gives 0, so it is not.
                                                            annotFlags = fdictionary2.GetAsNumber(iTextSharp.text.pdf.PdfName.F);

                                                            // A field with the Locked bit set in the /F flags of
                                                            // any of its widgets on this page is left out of the
                                                            // list.
                                                            if (annotFlags != null && ((annotFlags.IntValue & iTextSharp.text.pdf.PdfAnnotation.FLAGS_LOCKED) == iTextSharp.text.pdf.PdfAnnotation.FLAGS_LOCKED))
                                                            {
                                                                foundLockedFlag = true;
                                                                // Stops scanning the kids once one locked kid is
                                                                // found.
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    j++;
                                                }
                                            }
                                            else
                                            {
                                                annotFlags = null;
                                                // A single widget reads /F from its own dictionary.
                                                // A missing /F counts as no flags, so the field
                                                // stays in the list.
                                                annotFlags = fdictionary.GetAsNumber(iTextSharp.text.pdf.PdfName.F);

                                                if (annotFlags != null && ((annotFlags.IntValue & iTextSharp.text.pdf.PdfAnnotation.FLAGS_LOCKED) == iTextSharp.text.pdf.PdfAnnotation.FLAGS_LOCKED))
                                                {
                                                    foundLockedFlag = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // foundLockedFlag is gathered across every position of the field, so
                            // one flagged widget on the page leaves out the whole field, even if its
                            // other widgets are not flagged.
                            if (!foundLockedFlag)
                            {
                                lstFields.Items.Add(kvp.Key);
                            }


                        }
                    }
                }
                // Shrinks the layout to fit the list. With the designer sizes, the list bottom is
                // 23 + 84 = 107, so the group height is 117 and its bottom is 128. The buttons
                // move to 138 and end at 166, which gives a client height of 176.
                grpFields.Height = lstFields.Bottom + 10;
                btnOK.Top = grpFields.Bottom + 10;
                btnCancel.Top = grpFields.Bottom + 10;
                this.ClientSize = new System.Drawing.Size(this.Width, btnCancel.Bottom + 10);

                if (_reader != null) _reader.Close();
            }
            catch (Exception ex)
            {
                // After a failure, any fields added so far stay in the list, the resize above is
                // skipped, and the form still opens.
                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (_reader != null) _reader.Close();
            }
        }
        /// <summary>
        ///Selects all page's field (s)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            // Ticks every listed item, so pressing Delete would remove every field in the list.
            for (int i = 0; i < lstFields.Items.Count; i++)
                lstFields.SetItemChecked(i, true);
        }
        /// <summary>
        ///Deselects all page's field (s)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeselectAll_Click(object sender, EventArgs e)
        {
            // Clears every tick, so pressing Delete afterwards only shows the prompt to select a
            // field.
            for (int i = 0; i < lstFields.Items.Count; i++)
                lstFields.SetItemChecked(i, false);
        }
    }
}
