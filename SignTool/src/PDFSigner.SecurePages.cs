using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using iTextSharp.text.pdf;

namespace SignTool
{
    public partial class PDFSigner : Form
    {
        #region Secure Document
        /// <summary>
        /// Secures the open document with the passwords and permissions chosen in SecureDocForm.
        /// The printing choice (0 None, 1 Allow Printing) and the changes choice (0 None, 1
        /// signing and filling, 2 also comments and attachments, 3 insertion and deletion of
        /// pages, 4 all except extract pages) become the permission bits that SetPermissions
        /// decodes; copying and screen readers are always allowed, so Allow Printing with choice 4
        /// gives -1028. SetPermissions offers Secure Document only for unencrypted documents, so
        /// the file is read without a password.
        /// </summary>
        private void mnuFileSecureDoc_Click(object sender, EventArgs e)
        {
            if (_pdfFile == null)
            {
                return;
            }
            // Pending field edits are written first, because the file is rewritten below.
            SaveFieldEdits();
            SecureDocForm secureDocForm = new SecureDocForm();
            secureDocForm.FileName = Path.GetFileName(_orgPDFFile);
            secureDocForm.MessageCaption = "ixsaLia Forms Designer";
            if (secureDocForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            int permissions = PdfWriter.AllowCopy | PdfWriter.AllowScreenReaders;
            if (secureDocForm.PrintPermissions == 1)
            {
                permissions |= PdfWriter.AllowPrinting;
            }
            switch (secureDocForm.ChangePermissions)
            {
                case 1:
                    permissions |= PdfWriter.AllowFillIn;
                    break;
                case 2:
                    permissions |= PdfWriter.AllowFillIn | PdfWriter.AllowModifyAnnotations;
                    break;
                case 3:
                    permissions |= PdfWriter.AllowAssembly;
                    break;
                case 4:
                    permissions |= PdfWriter.AllowModifyContents | PdfWriter.AllowFillIn | PdfWriter.AllowModifyAnnotations;
                    break;
            }

            PdfReader reader = null;
            try
            {
                reader = new PdfReader(_pdfFile);
                using (MemoryStream ms = new MemoryStream())
                {
                    // 128-bit encryption keeps the unused permission bits clear. The passwords
                    // are encoded as the program encodes them when it opens a file.
                    PdfEncryptor.Encrypt(reader, ms, _encoding.GetBytes(secureDocForm.OpenPwd), _encoding.GetBytes(secureDocForm.PermissionsPwd), permissions, true);
                    reader.Close();
                    File.WriteAllBytes(_pdfFile, ms.ToArray());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            // The program keeps the permissions password, so that its own edits (through
            // PdfStamper, which needs it) go on working. _openWithPermissions stays false, so
            // SetPermissions shows the permissions just chosen, as a user who opens the file with
            // its open password sees them.
            _openPwd = secureDocForm.PermissionsPwd;
            _secureWithOpenPwd = true;
            _openWithPermissions = false;
            SetDirtyFlag();
            SetPermissions();
            DrawImage();
        }
        #endregion

        #region Manipulate Pages
        /// <summary>
        /// Writes the chosen pages of the document to a new PDF file; the document is unchanged.
        /// </summary>
        private void mnuToolsExtractPages_Click(object sender, EventArgs e)
        {
            if (_pdfFile == null)
            {
                return;
            }
            SaveFieldEdits();
            frmPages pagesForm = new frmPages("Extract Pages", "Pages to extract (for example 1-3,5):", false);
            pagesForm.LastPage = hToolcmbNavigation.Items.Count;
            if (pagesForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "PDF files (*.pdf)|*.pdf";
            saveDialog.Title = "Save the extracted pages as";
            if (saveDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            PdfReader reader = null;
            try
            {
                reader = OpenWorkingFile();
                reader.SelectPages(pagesForm.PageNumbers);
                using (MemoryStream ms = new MemoryStream())
                {
                    PdfStamper stamper = new PdfStamper(reader, ms);
                    stamper.Close();
                    reader.Close();
                    File.WriteAllBytes(saveDialog.FileName, ms.ToArray());
                }
                MessageBox.Show("The pages have been extracted to " + saveDialog.FileName + ".", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Removes the chosen pages from the document. At least one page must remain.
        /// </summary>
        private void mnuToolsDeletePages_Click(object sender, EventArgs e)
        {
            if (_pdfFile == null)
            {
                return;
            }
            SaveFieldEdits();
            int pageCount = hToolcmbNavigation.Items.Count;
            frmPages pagesForm = new frmPages("Delete Pages", "Pages to delete (for example 1-3,5):", false);
            pagesForm.LastPage = pageCount;
            if (pagesForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            List<int> keepPages = new List<int>();
            for (int page = 1; page <= pageCount; page++)
            {
                if (!pagesForm.PageNumbers.Contains(page))
                    keepPages.Add(page);
            }
            if (keepPages.Count == 0)
            {
                MessageBox.Show("All the pages of the document cannot be deleted.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            PdfReader reader = null;
            try
            {
                reader = OpenWorkingFile();
                reader.SelectPages(keepPages);
                using (MemoryStream ms = new MemoryStream())
                {
                    PdfStamper stamper = new PdfStamper(reader, ms);
                    stamper.KeepEncryption();
                    stamper.Close();
                    reader.Close();
                    ReloadChangedDocument(ms.ToArray(), keepPages.Count);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Inserts all the pages of another PDF file after the chosen page (0 puts them before the
        /// first page). Only the page content is taken, not the other file's fields.
        /// </summary>
        private void mnuToolsInsertPages_Click(object sender, EventArgs e)
        {
            if (_pdfFile == null)
            {
                return;
            }
            SaveFieldEdits();
            frmPages pagesForm = new frmPages("Insert Pages", "Insert after page (0 = before the first page):", true);
            pagesForm.FirstPage = 0;
            pagesForm.LastPage = hToolcmbNavigation.Items.Count;
            pagesForm.SinglePage = true;
            if (pagesForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            int afterPage = pagesForm.PageNumbers[0];

            PdfReader reader = null;
            PdfReader insertReader = null;
            try
            {
                reader = OpenWorkingFile();
                insertReader = new PdfReader(pagesForm.PdfFile);
                using (MemoryStream ms = new MemoryStream())
                {
                    PdfStamper stamper = new PdfStamper(reader, ms);
                    stamper.KeepEncryption();
                    for (int page = 1; page <= insertReader.NumberOfPages; page++)
                    {
                        // A blank page of the same size is inserted, then given the content.
                        stamper.InsertPage(afterPage + page, insertReader.GetPageSizeWithRotation(page));
                        stamper.ReplacePage(insertReader, page, afterPage + page);
                    }
                    stamper.Close();
                    reader.Close();
                    ReloadChangedDocument(ms.ToArray(), hToolcmbNavigation.Items.Count + insertReader.NumberOfPages);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (insertReader != null)
                    insertReader.Close();
            }
        }

        /// <summary>
        /// Replaces the chosen pages, in the order given, with the pages of another PDF file from
        /// its first page on. Only the page content is replaced, not the fields.
        /// </summary>
        private void mnuToolsReplacePages_Click(object sender, EventArgs e)
        {
            if (_pdfFile == null)
            {
                return;
            }
            SaveFieldEdits();
            frmPages pagesForm = new frmPages("Replace Pages", "Pages to replace (for example 1-3,5):", true);
            pagesForm.LastPage = hToolcmbNavigation.Items.Count;
            if (pagesForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            PdfReader reader = null;
            PdfReader replaceReader = null;
            try
            {
                replaceReader = new PdfReader(pagesForm.PdfFile);
                if (replaceReader.NumberOfPages < pagesForm.PageNumbers.Count)
                {
                    MessageBox.Show("The selected PDF file has fewer pages than the pages to replace.", "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                reader = OpenWorkingFile();
                using (MemoryStream ms = new MemoryStream())
                {
                    PdfStamper stamper = new PdfStamper(reader, ms);
                    stamper.KeepEncryption();
                    for (int i = 0; i < pagesForm.PageNumbers.Count; i++)
                    {
                        stamper.ReplacePage(replaceReader, i + 1, pagesForm.PageNumbers[i]);
                    }
                    stamper.Close();
                    reader.Close();
                    ReloadChangedDocument(ms.ToArray(), hToolcmbNavigation.Items.Count);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (replaceReader != null)
                    replaceReader.Close();
            }
        }

        /// <summary>
        /// Writes moved field rectangles and typed field values to the file and ends field
        /// editing, before the file is read for a page or security change.
        /// </summary>
        private void SaveFieldEdits()
        {
            SaveFormFieldRectangles();
            _pickBox.UnWireAllWiredControls();
            if (SaveAllFormFields())
                SetDirtyFlag();
        }

        /// <summary>
        /// Opens the working file, with the password when the document has one.
        /// </summary>
        private PdfReader OpenWorkingFile()
        {
            if (_secureWithOpenPwd)
            {
                return new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd));
            }
            return new PdfReader(_pdfFile);
        }

        /// <summary>
        /// Writes the changed document over the working file, refills the page list ("1".."N",
        /// "of N") keeping the current page where it still exists, and recomputes the menu and
        /// tool states. Selecting the page draws it.
        /// </summary>
        private void ReloadChangedDocument(byte[] pdfData, int pageCount)
        {
            File.WriteAllBytes(_pdfFile, pdfData);
            SetDirtyFlag();
            int pageIndex = Math.Min(hToolcmbNavigation.SelectedIndex, pageCount - 1);
            hToolcmbNavigation.Items.Clear();
            for (int iCnt = 1; iCnt <= pageCount; iCnt++)
            {
                hToolcmbNavigation.Items.Add(iCnt.ToString());
            }
            hToollblPageNo.Text = "of " + pageCount;
            hToolcmbNavigation.SelectedIndex = pageIndex;
            SetPermissions();
        }
        #endregion

        #region Preferences
        /// <summary>
        /// Shows the preferences; the grid on the page follows the saved values.
        /// </summary>
        private void mnuToolsPreferences_Click(object sender, EventArgs e)
        {
            PreferencesForm preferencesForm = new PreferencesForm(this);
            preferencesForm.ShowDialog();
            ChangeGrid();
        }
        #endregion

        #region About
        private void mnuAboutAbout_Click(object sender, EventArgs e)
        {
            AboutpDocSigner aboutForm = new AboutpDocSigner();
            aboutForm.ShowDialog();
        }

        private void mnuAboutWhatsNew_Click(object sender, EventArgs e)
        {
            ShowDocument("What's New in ixsaLia Forms Designer.pdf", "What's New in ixsaLia Forms Designer");
        }

        private void mnuAboutIntro_Click(object sender, EventArgs e)
        {
            ShowDocument("Introducing ixsaLia Forms Designer.pdf", "Introducing ixsaLia Forms Designer");
        }

        /// <summary>
        /// Opens a document shipped in the Docs folder read-only in a second instance of the
        /// program, as ShowSignedVersion does. The third argument is false, so that instance does
        /// not delete the document when it closes. The program's folder is the application base
        /// (Application.StartupPath is the host's folder when another program runs this form).
        /// </summary>
        private void ShowDocument(string docFileName, string caption)
        {
            try
            {
                Process objProcess = new Process();
                objProcess.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ixsaLia Forms Designer.exe");
                objProcess.StartInfo.Arguments = '"' + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Docs", docFileName) + '"' + " true false " + '"' + caption + '"';
                objProcess.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the licence key form; CheckForExpiry then hides this menu item once a key that
        /// never expires is stored.
        /// </summary>
        private void mnuAboutRegister_Click(object sender, EventArgs e)
        {
            frmSoftwareLicenseKey licenseKeyForm = new frmSoftwareLicenseKey();
            licenseKeyForm.ShowDialog();
            CheckForExpiry();
        }
        #endregion
    }
}
