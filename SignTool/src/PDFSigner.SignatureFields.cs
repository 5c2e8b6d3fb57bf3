/*
 * Supports the signature side of a PDF form window: moving through signature fields in a tree,
 * verifying signed fields, opening a signed revision in a separate process, showing a context menu
 * over signature fields, hit-testing ink annotations and exporting field definitions to XML. Most
 * methods open their own PdfReader on _pdfFile, passing the open password when _secureWithOpenPwd
 * is set, and close it again, mostly in a finally block that also closes _stamper. Results pass
 * through shared fields: the rectangle _posX0, _posY0, _posX1, _posY1 with _listClick, the click
 * point _x1Pos, _y1Pos, and the navigation combo, whose zero-based index is one less than the PDF
 * page number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml;

using iTextSharp.text.log;
using iTextSharp.text.pdf;

namespace SignTool
{
    public partial class PDFSigner : Form
    {
        /// <summary>
        /// Handles a selection in the signature tree. Header nodes, whose text lacks the on-page
        /// marker, pass the selection on to a child node. Field nodes have their first widget
        /// looked up in the PDF so that the page is shown with that rectangle marked. A View signed
        /// version node opens the parent's revision. Nothing beyond the save and unwire steps runs
        /// while _signedVersion is true.
        /// </summary>
        private void SignatureTreeView_AfterSelect(Object sender, TreeViewEventArgs e)
        {
            try
            {
                // Field rectangles are saved and the pick box unwired before any tool state is
                // reset, as the export handler also does.
                SaveFormFieldRectangles();
                _pickBox.UnWireAllWiredControls();
                if (!this._signedVersion)
                {
                    // Every drawing tool flag is cleared and the cursor reset, so no tool flag
                    // stays set after a tree selection.
                    _sign = false;
                    _comments = false; _pencil = false;
                    _textBox = false; _checkBox = false; _radioButton = false;
                    _listBox = false; _comboBox = false;
                    _innerpic.Cursor = Cursors.Default;
                    // The marked rectangle and _listClick are zeroed here; they are set again only
                    // when the selected name matches a field with a nonzero rectangle.
                    _posX0 = 0; _posX1 = 0; _posY0 = 0; _posY1 = 0;  _listClick = false;
                    String strSelectedNode = string.Empty;
                    // get the selected node
                    TreeNode tn = _signatureTreeView.SelectedNode;
                    // Text without the Main_Tree_Onpage marker is treated as a group header, and
                    // its selection is handed on to a child below.
                    int idx = tn.Text.IndexOf(ResourceSigner.Main_Tree_Onpage);
                    if (idx == -1)
                    {
                        TreeNode tmpNodeSignatures = null;
                        // Which child gets selected depends on _keyPress and on how many root
                        // nodes exist. Setting SelectedNode to another node raises AfterSelect
                        // again, so this handler runs for the child, while the current call goes
                        // on with tn still being the header.
                        if (tn.Text == "Signatures")
                        {
                            // With _keyPress 1 and two roots, the last child of the first root is
                            // chosen; with one root, its first child.
                            if (_keyPress == 1)
                            {
                                if (_signatureTreeView.Nodes.Count > 1)
                                { 
                                    tmpNodeSignatures= _signatureTreeView.Nodes[0];
                                    if (tmpNodeSignatures.Nodes.Count > 0)
                                    {
                                        TreeNode childNode = tmpNodeSignatures.Nodes[tmpNodeSignatures.Nodes.Count - 1];
                                        _signatureTreeView.SelectedNode = childNode;
                                    }
                                }
                                else
                                {
                                    tmpNodeSignatures = _signatureTreeView.Nodes[0];
                                    if (tmpNodeSignatures.Nodes.Count > 0)
                                    {
                                        TreeNode childNode = tmpNodeSignatures.Nodes[0];
                                        _signatureTreeView.SelectedNode = childNode;
                                    }
                                }
                            }
                            else
                            {
                                // For any other _keyPress, two roots select the first child of the
                                // second root; one root selects the last child of the first root,
                                // or that child's own last child when it has any.
                                if (_signatureTreeView.Nodes.Count > 1)
                                {
                                    tmpNodeSignatures = _signatureTreeView.Nodes[1];
                                    if (tmpNodeSignatures.Nodes.Count > 0)
                                    {
                                        TreeNode childNode = tmpNodeSignatures.Nodes[0];
                                        _signatureTreeView.SelectedNode = childNode;
                                    }
                                }
                                else
                                {
                                    tmpNodeSignatures = _signatureTreeView.Nodes[0];
                                    if (tmpNodeSignatures.Nodes.Count > 0)
                                    {
                                        TreeNode childVersionNode = tmpNodeSignatures.Nodes[tmpNodeSignatures.Nodes.Count - 1];
                                        if (childVersionNode.Nodes.Count > 0)
                                        { 
                                            TreeNode childNode = childVersionNode.Nodes[childVersionNode.Nodes.Count - 1];
                                            _signatureTreeView.SelectedNode = childNode;
                                        }
                                        else 
                                        { 
                                            _signatureTreeView.SelectedNode = childVersionNode;
                                        }
                                    }
                                }
                            }
                        }
                        else if (tn.Text == "Unsigned Signature Fields")
                        {
                            // For the unsigned header, _keyPress 1 selects the first child of the
                            // first root.
                            if (_keyPress == 1)
                            {
                                tmpNodeSignatures = _signatureTreeView.Nodes[0];
                                if (tmpNodeSignatures.Nodes.Count > 0)
                                {
                                    TreeNode childNode = tmpNodeSignatures.Nodes[0];
                                    _signatureTreeView.SelectedNode = childNode;
                                }
                            }
                            // selected unsigned node, so select the last sign  node
                            else
                            {
                                tmpNodeSignatures = _signatureTreeView.Nodes[0];
                                if (tmpNodeSignatures.Nodes.Count > 0)
                                { 
                                    TreeNode childNode = tmpNodeSignatures.Nodes[tmpNodeSignatures.Nodes.Count - 1];
                                    _signatureTreeView.SelectedNode = childNode;
                                }                                    
                            }
                        }
                    }
                    // This stores the index of the node now selected, which after a redirect is
                    // the child, not tn.
                    _prevUnSignedNodeSel = _signatureTreeView.SelectedNode.Index;
                    // strSelectedNode takes tn's own text, so after a redirect it is still the
                    // header text, which has no " on Page " and is not "View signed version", so
                    // neither branch below runs.
                    strSelectedNode = tn.Text;
                    int indexOnPage = 0;
                    // For a node such as "Sig1 on Page 2", the part before the marker, "Sig1", is
                    // kept, trimmed and compared with the document's field names.
                    indexOnPage = strSelectedNode.IndexOf(" on Page ");
                    if (indexOnPage != -1)
                    {
                        strSelectedNode = strSelectedNode.Substring(0, indexOnPage);
                        strSelectedNode = strSelectedNode.Trim();
                        // _reader is reopened here from _pdfFile; the finally block closes it on
                        // every exit, including the early returns below.
                        _reader = null;
                        if (_secureWithOpenPwd)
                        {
                            _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                        }
                        else
                        {
                            _reader = new PdfReader(_pdfFile);
                        }
                        // Blank signature fields are searched first. Only the first widget of a
                        // matching field is used, and its rectangle is stored in PDF units as
                        // left, bottom, right and top.
                        IList<String> blankSignatureNames = _reader.AcroFields.GetBlankSignatureNames();
                        if (blankSignatureNames.Count > 0)
                        {
                            for (int k = 0; k < blankSignatureNames.Count; k++)
                            {
                                // Names must match exactly, case included, after the trim above.
                                if (strSelectedNode == blankSignatureNames[k].ToString())
                                {
                                    FieldPositionList fldNamePositions = _reader.AcroFields.GetFieldPositions(blankSignatureNames[k].ToString());
                                    if (fldNamePositions.Count > 0)
                                    {
                                        _posX0 = fldNamePositions[0].position.Left;
                                        _posY0 = fldNamePositions[0].position.Bottom;
                                        _posX1 = fldNamePositions[0].position.Right;
                                        _posY1 = fldNamePositions[0].position.Top;
                                        // An all-zero rectangle returns at once, leaving
                                        // _listClick false and the page unchanged; the finally
                                        // block still closes the reader.
                                        if ((_posX0 == 0) && (_posX1 == 0) && (_posY0 == 0) && (_posY1 == 0)) return;
                                        _listClick = true;
                                        // When the field lies on the page already shown, the page
                                        // is redrawn directly with DrawImage; when it lies
                                        // elsewhere, only the navigation index changes. Example: a
                                        // widget on page 3 maps to index 2.
                                        if (hToolcmbNavigation.SelectedIndex == fldNamePositions[0].page - 1)
                                        {
                                            hToolcmbNavigation.SelectedIndex = (fldNamePositions[0].page - 1);
                                            DrawImage();
                                        }
                                        else
                                        {
                                            hToolcmbNavigation.SelectedIndex = (fldNamePositions[0].page - 1);
                                        }
                                    }
                                }
                            }
                        }
                        // Focus goes back to the tree after the navigation combo has been changed.
                        tn.TreeView.Focus();

                        // Signed fields are searched in the same way next; a match also expands tn
                        // to show its child nodes.
                        IList<String> signatureNames = _reader.AcroFields.GetSignatureNames();
                        if (signatureNames.Count > 0)
                        {
                            for (int k = 0; k < signatureNames.Count; k++)
                            {
                                if (strSelectedNode == signatureNames[k].ToString())
                                {
                                    FieldPositionList fldNamePositions = _reader.AcroFields.GetFieldPositions(signatureNames[k].ToString());
                                    if (fldNamePositions.Count > 0)
                                    {
                                        _posX0 = fldNamePositions[0].position.Left;
                                        _posY0 = fldNamePositions[0].position.Bottom;
                                        _posX1 = fldNamePositions[0].position.Right;
                                        _posY1 = fldNamePositions[0].position.Top;
                                        // As with blank fields, an all-zero rectangle returns
                                        // before _listClick is set.
                                        if ((_posX0 == 0) && (_posX1 == 0) && (_posY0 == 0) && (_posY1 == 0)) return;

                                        _listClick = true;
                                        if (hToolcmbNavigation.SelectedIndex == fldNamePositions[0].page - 1)
                                        {
                                            hToolcmbNavigation.SelectedIndex = (fldNamePositions[0].page - 1);
                                            DrawImage(); tn.Expand();
                                        }
                                        else
                                        { 
                                            hToolcmbNavigation.SelectedIndex = (fldNamePositions[0].page - 1); tn.Expand();
                                        }
                                    }
                                }
                            }
                        }
                        tn.TreeView.Focus();
                        if (_reader != null) _reader.Close();
                    }
                    else if (strSelectedNode == "View signed version")
                    {
                        string strCaption = string.Empty;
                        // The caption is built from the parent version node's text up to the
                        // " on Page " marker. The child nodes are read by position: Nodes[0] must hold "Title:"
                        // and Nodes[1] must hold "Time:". Each offset of 6 skips that label plus
                        // one more character. Any other tree layout throws, and the catch below
                        // reports it.
                        strCaption = _fileName + " - " + _caption + ", Version: " + tn.Parent.Text.Substring(0, tn.Parent.Text.IndexOf(" on Page ")).Trim() + ", Signed by" + tn.Parent.Nodes[0].Text.Substring(tn.Parent.Nodes[0].Text.IndexOf("Title:") + 6) + "," + tn.Parent.Nodes[1].Text.Substring(tn.Parent.Nodes[1].Text.IndexOf("Time:") + 6) + " - " + _caption;
                        // The name passed on is the parent's text before " on Page ", so a parent
                        // "Sig1 on Page 2" extracts the revision of field Sig1.
                        ShowSignedVersion(tn.Parent.Text.Substring(0, (tn.Parent.Text.IndexOf(" on Page "))).Trim(), strCaption);
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                // Any exception, including a failed PdfReader open or a failed caption parse
                // above, ends in this message box; the finally block then closes _stamper and
                // _reader when they are set.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (_stamper != null) _stamper.Close();
                if (_reader != null) _reader.Close();
            }
        }

        /// <summary>
        /// Verifies one signature field and returns a status code: 1 when Verify fails, 2 when the
        /// signature covers the latest revision, 3 when it covers an earlier one, and -1 when any
        /// step throws. The matching text goes to _signatureVerificationResult, which is cleared on
        /// entry.
        /// </summary>
        private int VerifySignatureStatus(string signatureFieldName)
        {
            _signatureVerificationResult = string.Empty;
            PdfReader reader = null;
            int valid = -1;
            try
            {
                if (_secureWithOpenPwd)
                {
                    reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                { 
                    reader = new PdfReader(_pdfFile);            
                }
                AcroFields af = reader.AcroFields;
                iTextSharp.text.pdf.security.PdfPKCS7 pkcs7 = af.VerifySignature(signatureFieldName);
                // The result of Verify alone decides code 1; the revision check below runs only
                // when it returns true.
                bool digestResult = pkcs7.Verify();
                // _verifiedDate is set only when Verify returns, using the current culture's
                // default date and time format.
                _verifiedDate = DateTime.Now.ToString();
                if (!digestResult)
                {
                    _signatureVerificationResult = "Signature Invalid - The document has been altered or corrupted since the signature was applied.";
                    valid = 1;
                }
                else
                {
                    // A signature whose revision equals TotalRevisions covers the whole file.
                    // Example: revision 2 of 3 means a later revision exists, so the code is 3.
                    int revision = af.GetRevision(signatureFieldName);
                    int totRevision = af.TotalRevisions;
                    if (revision == totRevision)
                    {
                        _signatureVerificationResult = "Signature Valid - The document has not been modified since the signature was applied.";
                        valid = 2;
                    }
                    else
                    {
                        _signatureVerificationResult = "Signature Valid - The revision of the document that was covered by the signature has not been altered; however there have been subsequent changes to the document.";
                        valid = 3;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message goes both to the result text and to m_errorMessage;
                // _verifiedDate keeps its earlier value.
                _signatureVerificationResult = ex.Message;
                this.m_errorMessage = ex.Message;
                valid = -1;
            }
            finally
            {
                if (_stamper != null) _stamper.Close();
                if (reader != null) reader.Close();
            }
            return valid;
        }

        /// <summary>
        /// Writes the revision covered by signFldName to a temporary file and starts the executable
        /// in the application's base directory on that file with the given caption. The method
        /// returns as soon as the process has started, without waiting for it.
        /// </summary>
        private void ShowSignedVersion(String signFldName, String signVerCaption)
        {
            try
            {
                _reader = null;
                if (_secureWithOpenPwd)
                {
                    _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    _reader = new PdfReader(_pdfFile);
                }
                Stream ms = _reader.AcroFields.ExtractRevision5(signFldName);
                string randomTempPath = Path.GetTempPath();
                // The base name is taken after the folder and before the last dot. A name
                // without a dot makes Remove throw, which is caught below.
                string fullFileName = Path.GetFileName(_pdfFile);
                string fileName = fullFileName.Remove(fullFileName.LastIndexOf("."));
                // The temp name joins the temp folder, the base name and Environment.TickCount;
                // report.pdf at tick 12345 gives the temp folder path followed by report12345.tmp.
                randomTempPath = randomTempPath + fileName + Environment.TickCount.ToString() + ".tmp";
                // A zero-length revision stream makes SaveStreamToFile return without creating
                // this file.
                SaveStreamToFile(randomTempPath, ms);
                if (_reader != null) _reader.Close();
                // Double quotes in the caption get a backslash so the caption stays a single
                // quoted argument; a null caption becomes empty.
                string safeCaption = (signVerCaption ?? string.Empty).Replace("\"", "\\\"");
                Process objProcess = new Process();
                objProcess.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ixsaLia Forms Designer.exe");
                // The arguments are the quoted temp path, the two literal flags true true and the
                // quoted caption, in that order.
                objProcess.StartInfo.Arguments = '"' + randomTempPath + '"' + " true true " + '"' + safeCaption + '"';
                objProcess.Start();

            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (_stamper != null) _stamper.Close();
                if (_reader != null) _reader.Close();
            }
        }

        /// <summary>
        /// Copies the stream into fileFullPath through one byte array of stream.Length bytes,
        /// reading from the stream's current position. A zero-length stream returns before
        /// File.Create, so no file is created.
        /// </summary>
        private void SaveStreamToFile(string fileFullPath, Stream stream)
        {
            if (stream.Length == 0) return;

            // Create a FileStream object to write a stream to a file
            using (FileStream fileStream = System.IO.File.Create(fileFullPath, (int)stream.Length))
            {
                // Fill the bytes[] array with the stream data
                byte[] bytesInStream = new byte[stream.Length];
                stream.Read(bytesInStream, 0, bytesInStream.Length);

                // Use FileStream object to write to the specified file
                fileStream.Write(bytesInStream, 0, bytesInStream.Length);
            }
        }

        private void SignExistingSignatureField()
        { }

        /// <summary>
        /// Shows the context menu at (x, y) on pic when the click falls inside the first widget of
        /// a signature field on the current page. Signed fields are tested against _x1Pos and
        /// _y1Pos with crop offsets, and blank fields against left and top directly. Each match
        /// sets the visibility and Tag of the menu items and then calls Show.
        /// </summary>
        private void ShowMenuOnSignatureField(int x, int y, float left, float top, PictureBox pic)
        {
            try
            {
                bool ro = false;
                _reader = null;
                if (_secureWithOpenPwd)
                {
                    _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    _reader = new PdfReader(_pdfFile);
                }

                // totalCropHeight is the page height less _CropTop. Field edges are shifted by it
                // and by _cropLeft before the comparison. Example: height 792 and _CropTop 742
                // give 50, so a top edge of 700 is compared as 650.
                float totalCropHeight = _pageRect.Height - _CropTop;
                IList<String> signatureNames = _reader.AcroFields.GetSignatureNames();

                // When signed fields exist, _y1Pos is flipped against _picBoxHeight and _x1Pos is
                // used as it stands. Otherwise both are replaced by left and top. Example:
                // _picBoxHeight 800 and _y1Pos 300 give 500.
                if (signatureNames != null && signatureNames.Count > 0)
                {
                    _y1Pos = _picBoxHeight - _y1Pos;
                }
                else
                {
                    _x1Pos = left;
                    _y1Pos = top;
                }
                for (int k = 0; k < signatureNames.Count; ++k)
                {
                    FieldPositionList fp = _reader.AcroFields.GetFieldPositions(signatureNames[k].ToString());
                    if (fp.Count > 0)
                    {
                        if ((hToolcmbNavigation.SelectedIndex + 1) == fp[0].page)
                        {
                            // A hit on a signed field shows only Properties, tagged with the field
                            // name; Delete and Copy are hidden.
                            if ((_x1Pos <= fp[0].position.Right - _cropLeft) && (_x1Pos >= fp[0].position.Left - _cropLeft) && (_y1Pos <= fp[0].position.Top - totalCropHeight) && (_y1Pos >= fp[0].position.Bottom - totalCropHeight))
                            {
                                _deleteMnu.Visible = false;
                                _rightClickSigProperties.Visible = true;
                                _rightClickSigCopyMnu.Visible = false;
                                _rightClickSigProperties.Tag = signatureNames[k].ToString();
                                _contextMnuStrip.Show(pic, new Point(x, y));
                            }
                        }
                    }
                }

                IList<String> blankSignatureNames = _reader.AcroFields.GetBlankSignatureNames();

                for (int k = 0; k < blankSignatureNames.Count; ++k)
                {
                    FieldPositionList fp = _reader.AcroFields.GetFieldPositions(blankSignatureNames[k].ToString());
                    if (fp.Count > 0)
                    {
                        if ((hToolcmbNavigation.SelectedIndex + 1) == fp[0].page)
                        {
                            // Blank fields use the raw left and top with no crop offset, inclusive
                            // on all four edges.
                            if ((left <= fp[0].position.Right) && (left >= fp[0].position.Left) && (top <= fp[0].position.Top) && (top >= fp[0].position.Bottom))
                            {
                                // The annotation flags F of the first merged dictionary set ro:
                                // the locked bit marks the field as read-only for the Delete rule
                                // below.
                                AcroFields.Item it = _reader.AcroFields.GetFieldItem(blankSignatureNames[k].ToString());

                                if (it != null)
                                {
                                    PdfDictionary merged = it.GetMerged(0);
                                    if (merged != null)
                                    {
                                        PdfNumber f2 = merged.GetAsNumber(PdfName.F);
                                        if (f2 != null && (f2.IntValue & PdfAnnotation.FLAGS_LOCKED) == PdfAnnotation.FLAGS_LOCKED)
                                        {
                                            ro = true;
                                        }
                                        else
                                        {
                                            ro = false;
                                        }
                                    }
                                }

                                // Delete is hidden whenever the document has any signed field.
                                // Otherwise it is shown for an unencrypted file unless the field
                                // is locked; for an encrypted file it is shown only when
                                // _securedDoc is set, whatever the lock.
                                if (signatureNames.Count > 0)
                                {
                                    _deleteMnu.Visible = false;
                                }
                                else
                                {
                                    if (!_reader.IsEncrypted())
                                    {
                                        if (ro)
                                        {
                                            _deleteMnu.Visible = false;
                                        }
                                        else
                                        {
                                            _deleteMnu.Visible = true;
                                        }
                                    }
                                    else
                                    {
                                        if (_securedDoc)
                                        {
                                            _deleteMnu.Visible = true;
                                        }
                                        else
                                        {
                                            _deleteMnu.Visible = false;
                                        }
                                    }
                                }
                                _rightClickSigProperties.Visible = true;
                                _rightClickSigProperties.Tag = blankSignatureNames[k].ToString();
                                // Copy is offered only while hToolElectronicSignature is enabled;
                                // its Tag puts S; before the name, so a field Sig1 gives S;Sig1.
                                if (!(hToolElectronicSignature.Enabled)) { _rightClickSigCopyMnu.Visible = false; }
                                else { _rightClickSigCopyMnu.Visible = true; _rightClickSigCopyMnu.Tag = "S;" + blankSignatureNames[k].ToString(); }
                                _contextMnuStrip.Show(pic, new Point(x, y));
                            }
                        }
                    }
                }
                if (_reader != null) _reader.Close();
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (_stamper != null) _stamper.Close();
                if (_reader != null) _reader.Close();
            }
        }

        /// <summary>
        /// Finds the ink annotation on the current page that contains the click point _x1Pos,
        /// _y1Pos and stores its Rect, turned to the page rotation, in _posX0, _posY0, _posX1,
        /// _posY1. Nothing is searched when the document has any signed field or the page has no
        /// annotations. When no ink annotation contains the point, the four fields keep their
        /// earlier values. The first hit ends the search.
        /// </summary>
        private void DrawPencilRectangle()
        {
            _reader = null;
            try
            {
                if (_secureWithOpenPwd)
                {
                    _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    _reader = new PdfReader(_pdfFile);
                }
                IList<String> signatureNames = _reader.AcroFields.GetSignatureNames();
                if (signatureNames.Count > 0)
                { 
                    return;
                }
                PdfDictionary pageDict = _reader.GetPageN(hToolcmbNavigation.SelectedIndex + 1);
                PdfArray annotArray = pageDict.GetAsArray(PdfName.ANNOTS);

                if (annotArray == null || annotArray.Length == 0)
                {
                    return;
                }

                int pgRotation = _reader.GetPageRotation(hToolcmbNavigation.SelectedIndex + 1);
                foreach (PdfObject po in annotArray.ArrayList)
                {
                    // Each entry can be an indirect reference, so it is resolved before the
                    // subtype test.
                    PdfDictionary annot = (PdfDictionary)PdfReader.GetPdfObject(po);
                    if ((annot.Get(PdfName.SUBTYPE)).Equals(PdfName.INK))
                    {
                        PdfArray inkRect = annot.GetAsArray(PdfName.RECT);
                        // As named here, pH holds the rotated width and pW the rotated height;
                        // Rect is read as llx, lly, urx, ury at indexes 0 to 3.
                        iTextSharp.text.Rectangle r = _reader.GetPageSizeWithRotation(hToolcmbNavigation.SelectedIndex + 1);
                        float pH = r.Width;
                        float pW = r.Height;
                        // At 90 degrees the axes of the click are swapped with no flip. On a hit,
                        // X comes from lly to ury and Y from pW less urx up to pW less llx.
                        if (pgRotation == 90)
                        {
                            float x1Pos = _y1Pos;
                            float y1Pos = _x1Pos;
                            // Rect entries are read through ToString and float.Parse, with the
                            // PDF's dot decimals whatever the current culture is.
                            if ((x1Pos >= float.Parse(inkRect.ArrayList[0].ToString(), CultureInfo.InvariantCulture)) && (x1Pos <= float.Parse(inkRect.ArrayList[2].ToString(), CultureInfo.InvariantCulture)) && (y1Pos >= float.Parse(inkRect.ArrayList[1].ToString(), CultureInfo.InvariantCulture)) && (y1Pos <= float.Parse(inkRect.ArrayList[3].ToString(), CultureInfo.InvariantCulture)))
                            {
                                _posX0 = 0; _posX1 = 0; _posY0 = 0; _posY1 = 0;
                                _posX0 = float.Parse(inkRect.ArrayList[1].ToString(), CultureInfo.InvariantCulture);
                                _posX1 = float.Parse(inkRect.ArrayList[3].ToString(), CultureInfo.InvariantCulture);
                                _posY0 = pW - float.Parse(inkRect.ArrayList[2].ToString(), CultureInfo.InvariantCulture);
                                _posY1 = pW - float.Parse(inkRect.ArrayList[0].ToString(), CultureInfo.InvariantCulture);
                                break;
                            }
                        }
                        else if (pgRotation == 180)
                        {
                            // At 180 degrees the click x is mirrored against pH. Example: pH 612
                            // and _x1Pos 500 give 112, which is tested against llx to urx. A hit
                            // stores both axes mirrored, with X running from pH less urx to pH
                            // less llx.
                            float x1Pos = pH - _x1Pos;
                            float y1Pos = _y1Pos;
                            if ((x1Pos <= float.Parse(inkRect.ArrayList[2].ToString(), CultureInfo.InvariantCulture)) && (x1Pos >= float.Parse(inkRect.ArrayList[0].ToString(), CultureInfo.InvariantCulture)) && (y1Pos <= float.Parse(inkRect.ArrayList[3].ToString(), CultureInfo.InvariantCulture)) && (y1Pos >= float.Parse(inkRect.ArrayList[1].ToString(), CultureInfo.InvariantCulture)))
                            {
                                _posX0 = 0; _posX1 = 0; _posY0 = 0; _posY1 = 0;
                                _posX0 = pH - float.Parse(inkRect.ArrayList[2].ToString(), CultureInfo.InvariantCulture);
                                _posX1 = pH - float.Parse(inkRect.ArrayList[0].ToString(), CultureInfo.InvariantCulture);
                                _posY0 = pW - float.Parse(inkRect.ArrayList[3].ToString(), CultureInfo.InvariantCulture);
                                _posY1 = pW - float.Parse(inkRect.ArrayList[1].ToString(), CultureInfo.InvariantCulture);
                                break;
                            }
                        }
                        else if (pgRotation == 270)
                        {
                            // At 270 degrees both axes are swapped and mirrored: x1Pos is pW less
                            // _y1Pos and y1Pos is pH less _x1Pos.
                            float x1Pos = pW - _y1Pos;
                            float y1Pos = pH - _x1Pos;
                            if ((x1Pos <= float.Parse(inkRect.ArrayList[2].ToString(), CultureInfo.InvariantCulture)) && (x1Pos >= float.Parse(inkRect.ArrayList[0].ToString(), CultureInfo.InvariantCulture)) && (y1Pos >= float.Parse(inkRect.ArrayList[1].ToString(), CultureInfo.InvariantCulture)) && (y1Pos <= float.Parse(inkRect.ArrayList[3].ToString(), CultureInfo.InvariantCulture)))
                            {
                                _posX0 = 0; _posX1 = 0; _posY0 = 0; _posY1 = 0;
                                _posX0 = pH - float.Parse(inkRect.ArrayList[3].ToString(), CultureInfo.InvariantCulture);
                                _posX1 = pH - float.Parse(inkRect.ArrayList[1].ToString(), CultureInfo.InvariantCulture);
                                _posY0 = float.Parse(inkRect.ArrayList[0].ToString(), CultureInfo.InvariantCulture);
                                _posY1 = float.Parse(inkRect.ArrayList[2].ToString(), CultureInfo.InvariantCulture);
                                break;
                            }
                        }
                        else
                        {
                            // Any other rotation, 0 included, flips only y. Example: pW 792 and
                            // _y1Pos 100 give 692, so a Rect of 50, 680, 200, 700 with _x1Pos 120
                            // is a hit and is stored unchanged.
                            float x1Pos = _x1Pos;
                            float y1Pos = pW - _y1Pos;
                            if ((x1Pos <= float.Parse(inkRect.ArrayList[2].ToString(), CultureInfo.InvariantCulture)) && (x1Pos >= float.Parse(inkRect.ArrayList[0].ToString(), CultureInfo.InvariantCulture)) && (y1Pos <= float.Parse(inkRect.ArrayList[3].ToString(), CultureInfo.InvariantCulture)) && (y1Pos >= float.Parse(inkRect.ArrayList[1].ToString(), CultureInfo.InvariantCulture)))
                            {
                                _posX0 = 0; _posX1 = 0; _posY0 = 0; _posY1 = 0;
                                _posX0 = float.Parse(inkRect.ArrayList[0].ToString(), CultureInfo.InvariantCulture);
                                _posY0 = float.Parse(inkRect.ArrayList[1].ToString(), CultureInfo.InvariantCulture);
                                _posX1 = float.Parse(inkRect.ArrayList[2].ToString(), CultureInfo.InvariantCulture);
                                _posY1 = float.Parse(inkRect.ArrayList[3].ToString(), CultureInfo.InvariantCulture);
                                break;
                            }
                        }

                    }
                }
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (_stamper != null) _stamper.Close();
                if (_reader != null) _reader.Close();
            }
        }

        /// <summary>
        /// Maps the code from VerifySignatureStatus to a status bitmap: 1 to Corrupt, 2 to Valid, 3
        /// to Valid_Changes and -1 to Questionmark. The call also refreshes
        /// _signatureVerificationResult and, when Verify ran, _verifiedDate.
        /// </summary>
        private Bitmap GetSignatureValidityIcon(String signFieldName)
        {
            Bitmap bmp = null;
            try
            {
                int result = VerifySignatureStatus(signFieldName);
                if (result == 1)
                {
                    bmp = Resource1.Corrupt;
                }
                else if (result == 2)
                {
                    bmp = Resource1.Valid;
                }
                else if (result == 3)
                {
                    bmp = Resource1.Valid_Changes;
                }
                else if (result == -1)
                {
                    bmp = Resource1.Questionmark;
                }
                return bmp;

            } catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return bmp;
            }
        }

        /// <summary>
        /// Returns true when signFldName has a widget on the current page whose dictionary carries
        /// the read-only bit in its field flags Ff. The first such widget decides. No match gives
        /// false, and so does any exception, after a message box.
        /// </summary>
        private bool SignFieldReadOnly(PdfReader reader, string signFldName)
        {
            try
            {
                FieldPositionList fpos = reader.AcroFields.GetFieldPositions(signFldName);
                if (fpos.Count > 0)
                {
                    for (int k = 0; k < fpos.Count; ++k)
                    {
                        if (hToolcmbNavigation.SelectedIndex + 1 == fpos[k].page)
                        {
                            AcroFields.Item it = reader.AcroFields.GetFieldItem(signFldName);
                            if (it != null)
                            {
                                PdfDictionary merged = null;
                                // A field with several widgets reads the k-th value dictionary. A
                                // single widget reads merged dictionary k (always 0 here), which
                                // also holds an Ff that sits on the parent field.
                                if (fpos.Count > 1)
                                {
                                    merged = it.GetValue(k);
                                }
                                else
                                {
                                    merged = it.GetMerged(k);
                                }
                                if (merged != null)
                                {
                                    PdfNumber f2 = merged.GetAsNumber(PdfName.FF);
                                    if (f2 != null)
                                    {
                                        // FF_READ_ONLY is a single bit, so a flags value that also
                                        // has other bits set still counts as read-only.
                                        if ((f2.IntValue & PdfFormField.FF_READ_ONLY) == PdfFormField.FF_READ_ONLY)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return false;

            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }

        /// <summary>
        /// Exports the field definitions of the form as XML into a folder the user picks. Nothing
        /// happens when no file is open, when the folder dialog is cancelled or when an overwrite
        /// is declined.
        /// </summary>
        private void mnuToolsExportMetaData_Click(object sender, EventArgs e)
        {
            _copyMnutag = string.Empty;
            if (_pdfFile == null)
            {
                return;
            }
            string xmlPath = string.Empty;
            SaveFormFieldRectangles();
            _pickBox.UnWireAllWiredControls();
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            DialogResult r = dlg.ShowDialog();
            if (r == DialogResult.OK)
            {
                xmlPath = dlg.SelectedPath + "\\";
                // The XML file is named after _orgPDFFile, not _pdfFile; folder C:\Out and
                // form.pdf give C:\Out\form.xml.
                string fileName = Path.GetFileNameWithoutExtension(_orgPDFFile);
                string xmlFileName = xmlPath + fileName + ".xml";
                if (File.Exists(xmlFileName))
                {
                    if (System.Windows.Forms.MessageBox.Show("A file with the name " + xmlFileName + " already exists in the folder. Do you want to overwrite?",
                        "ixsaLia Forms Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }

                if (_secureWithOpenPwd)
                {
                    _reader = new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
                }
                else
                {
                    _reader = new PdfReader(_pdfFile);
                }
                try
                {
                    iTextSharp.text.pdf.AcroFields pdfFormFields = _reader.AcroFields;
                    // Signature names are gathered blank ones first, then signed ones, and
                    // WriteXMLFile receives them in that order.
                    List<string> signatureFieldsLst = new List<string>();
                    IList<string> blankSignatureNames = pdfFormFields.GetBlankSignatureNames();
                    IList<string> signatureNames = pdfFormFields.GetSignatureNames();
                    List<string> radioList = new List<string>();// Radio
                    List<string> textList = new List<string>();// text
                    List<string> checkList = new List<string>();// check
                    if (blankSignatureNames.Count > 0)
                    {
                        for (int k = 0; k < blankSignatureNames.Count; ++k)
                        {
                            signatureFieldsLst.Add(blankSignatureNames[k]);
                        }
                    }
                    if (signatureNames.Count > 0)
                    {
                        for (int k = 0; k < signatureNames.Count; ++k)
                        {
                            signatureFieldsLst.Add(signatureNames[k]);
                        }
                    }
                    // GetFieldType gives one type per field, so each field goes into at most one
                    // of the radio, text and check lists; fields of any other type are left out.
                    foreach (KeyValuePair<string, iTextSharp.text.pdf.AcroFields.Item> kvp in pdfFormFields.Fields)
                    {
                        if (pdfFormFields.GetFieldType(kvp.Key) == iTextSharp.text.pdf.AcroFields.FIELD_TYPE_RADIOBUTTON)
                        {
                            radioList.Add(kvp.Key);
                        }
                        if (pdfFormFields.GetFieldType(kvp.Key) == AcroFields.FIELD_TYPE_TEXT)
                        {
                            textList.Add(kvp.Key);
                        }
                        if (pdfFormFields.GetFieldType(kvp.Key) == AcroFields.FIELD_TYPE_CHECKBOX)
                        {
                            checkList.Add(kvp.Key);
                        }
                    }

                    if (File.Exists(xmlFileName))
                    {
                        // A read-only XML file has that attribute cleared first, because
                        // File.Delete fails on read-only files.
                        FileAttributes attributes = File.GetAttributes(xmlFileName);
                        //make file RW if it isRO
                        if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            File.SetAttributes(xmlFileName, attributes & ~FileAttributes.ReadOnly);
                        }
                        File.Delete(xmlFileName);
                    }
                    {
                        // The XML is built from the open reader, so the reader is closed only
                        // after Save.
                        XmlDocument xmlDoc = WriteXMLFile(pdfFormFields, _reader, signatureFieldsLst, radioList, textList, checkList, false);
                        xmlDoc.Save(xmlFileName);
                        MessageBox.Show("Field definition data is exported successfully.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        if (_reader != null)
                        {
                            _reader.Close();
                            _reader = null;
                        }
                    }
                }// try end
                catch (Exception ex)
                {
                    // On failure the reader is closed and cleared before the message box, as on
                    // success.
                    if (_reader != null)
                    {
                        _reader.Close();
                        _reader = null;
                    }
                    MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                 }
            }
        }
    }
}
