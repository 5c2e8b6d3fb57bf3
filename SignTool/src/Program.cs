/*
 * Turns up to four command-line arguments into settings on a PDFSigner form and then shows it
 * modally. The number of arguments picks the branch: one gives the PDF file only, two add the
 * signed-version flag, three add delete-on-close, and four add a caption. Any other count leaves
 * every setting at its default, but the form is still shown. Flags count only when the text is
 * "true" in any letter case; any other text keeps the default. For example, `a.pdf True no "Copy"`
 * sets the file, sets _signedVersion, leaves _deleteOnClose alone and sets the caption.
 */
using System;
using System.Windows.Forms;

namespace SignTool
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            PDFSigner pSigner = new PDFSigner();
            // If the form is already disposed right after construction, nothing is parsed and no
            // dialog is shown.
            if (!pSigner.IsDisposed)
            {
                if (args.Length > 0)
                {
                    if (args.Length == 1)
                    {
                        pSigner._orgPDFFile = args[0];
                    }
                    if (args.Length == 2)
                    {
                        pSigner._orgPDFFile = args[0];
                        if (args[1].ToString().ToUpper() == "TRUE")
                        {
                            pSigner._signedVersion = true;
                        }
                    }
                    if (args.Length == 3)
                    {
                        pSigner._orgPDFFile = args[0];
                        if (args[1].ToString().ToUpper() == "TRUE")
                        {
                            pSigner._signedVersion = true;
                        }
                        
                        if (args[2].ToString().ToUpper() == "TRUE")
                        {
                            pSigner._deleteOnClose = true;
                        }
                    }
                    if (args.Length == 4)
                    {
                        pSigner._orgPDFFile = args[0];
                        if (args[1].ToString().ToUpper() == "TRUE")
                        {
                            pSigner._signedVersion = true;
                        }
                        if (args[2].ToString().ToUpper() == "TRUE")
                        {
                            pSigner._deleteOnClose = true;
                        }
                        // An empty fourth argument keeps the form's default caption instead of
                        // replacing it with an empty string.
                        if ((args[3] != null))
                        {
                            if (args[3].ToString() != String.Empty)
                            {
                                pSigner._signedVersionCaption = args[3];
                            }
                        }
                    }
                }

                pSigner.ShowDialog();
            }
        }
    }
}
