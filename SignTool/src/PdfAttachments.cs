using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using iTextSharp.text.pdf;

namespace SignTool
{
    /// <summary>
    /// The files embedded in a PDF (the EmbeddedFiles name tree of its catalog), as the
    /// attachments panel lists them: each by the F entry of its file specification.
    /// </summary>
    public class PdfAttachments
    {
        /// <summary>
        /// Writes the attachment named attachName out of the document into a folder named appId
        /// under the temporary folder and opens it with the program the system associates with
        /// its type. Problems are shown in a message box with the given caption.
        /// </summary>
        public void ViewFile(bool secureWithOpenPwd, string pdfFile, string openPwd, string attachName, string caption, UTF8Encoding encoding, string appId)
        {
            PdfReader reader = null;
            try
            {
                if (secureWithOpenPwd)
                {
                    reader = new PdfReader(pdfFile, encoding.GetBytes(openPwd));
                }
                else
                {
                    reader = new PdfReader(pdfFile);
                }
                PdfDictionary fileSpec = FindAttachment(reader.Catalog, attachName);
                if (fileSpec == null)
                {
                    MessageBox.Show("The selected file could not be found in the document.", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The embedded file stream is the F entry of the specification's EF dictionary.
                PdfDictionary embeddedFile = fileSpec.GetAsDict(PdfName.EF);
                PrStream fileStream = (PrStream)PdfReader.GetPdfObject(embeddedFile.Get(PdfName.F));
                byte[] fileData = PdfReader.GetStreamBytes(fileStream);
                reader.Close();

                string folder = Path.Combine(Path.GetTempPath(), appId);
                Directory.CreateDirectory(folder);
                string fileName = Path.Combine(folder, attachName);
                File.WriteAllBytes(fileName, fileData);
                // Mono's shell execute never hands a document to the desktop's opener, so there
                // the file goes to xdg-open itself.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    Process.Start("xdg-open", "\"" + fileName + "\"");
                }
                else
                {
                    Process.Start(fileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// True when the document already holds an attachment with this name.
        /// </summary>
        public bool CheckForAttachFileExists(PdfDictionary catalog, string attachName)
        {
            return FindAttachment(catalog, attachName) != null;
        }

        /// <summary>
        /// The file specification whose F entry is attachName, or null. The Names array of the
        /// name tree holds key and file specification pairs.
        /// </summary>
        private PdfDictionary FindAttachment(PdfDictionary catalog, string attachName)
        {
            PdfDictionary pdfNames = (PdfDictionary)PdfReader.GetPdfObject(catalog.Get(PdfName.NAMES));
            if (pdfNames == null)
            {
                return null;
            }
            PdfDictionary pdfEmbdDict = (PdfDictionary)PdfReader.GetPdfObject(pdfNames.Get(PdfName.EMBEDDEDFILES));
            if (pdfEmbdDict == null)
            {
                return null;
            }
            PdfArray array = pdfEmbdDict.GetAsArray(PdfName.NAMES);
            if (array == null)
            {
                return null;
            }
            for (int i = 1; i < array.Size; i += 2)
            {
                PdfDictionary efDict = array.GetAsDict(i);
                if (efDict != null)
                {
                    PdfString fileName = (PdfString)efDict.Get(PdfName.F);
                    if (fileName != null && fileName.ToString() == attachName)
                    {
                        return efDict;
                    }
                }
            }
            return null;
        }
    }
}
