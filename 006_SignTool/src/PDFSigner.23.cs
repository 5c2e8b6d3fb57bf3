using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Threading;
using ceTe.DynamicPDF.Rasterizer;

using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.security;
using SigUtil;
using log4net;
using Microsoft.Win32;

namespace SignTool
{
	public partial class PDFSigner : Form
	{
		/// <summary>
		/// The path has no hive prefix; the hive is chosen where the key is opened. Backslashes are
		/// escaped because this is a regular string literal.
		/// </summary>
		public static string rflRegKey = "SOFTWARE\\ixsaLia Signer\\Designer\\RecentFileList";

		/// <summary>
		/// This is static, so one value is shared by every PDFSigner instance. It defaults to
		/// false.
		/// </summary>
		public static bool _licenseRequired = false;
		/// <summary>
		/// Holds one on/off switch per toolbar button, menu item or action. Because this is a
		/// struct, a new value has every flag false. Assigning it copies all flags, so changing a
		/// copy does not affect the original.
		/// </summary>
		public struct SecureOptions
		{
			public bool ToolSign;
			public bool ToolSave;
			public bool ToolSignatureFields;
			public bool ToolFirstPage;
			public bool ToolPreviousPage;
			public bool ToolNextPage;
			public bool ToolLastPage;
			public bool ToolZoomOut;
			public bool ToolZoomIn;
			public bool ToolcmbNavigation;
			public bool ToolcmbZoom;
			public bool ToolComments;
			public bool ToolPencil;
			public bool ToolErase;
			public bool ToollblPageNo;
			public bool ToolAttachments;
			public bool ToolPrint;
			public bool MenuFileSave;
			public bool MenuFileSaveAs;
			public bool MenuFilePrint;
			public bool MenuFileClose;
			public bool MenuFileCertPfxPath;
			public bool MenuToolsExtractPages;
			public bool MenuToolsInsertPages;
			public bool MenuToolsDeletePages;
			public bool MenuToolsReplacePages;
			public bool MenuFileSecureDoc;
			public bool AttachButton;
			public bool DeleteButton;
			public bool Signing;
			public bool MenuFileRecentFile;
			public bool MenuFileOpen;
			public bool MenuToolsPreferences;
			public bool MenuInsertElectronicSignature;
			public bool MenuInsertTextbox;
			public bool MenuInsertRadioButton;
			public bool MenuInsertCheckbox;
			public bool MenuInsertListbox;
			public bool MenuInsertCombobox;
			public bool ToolElectronicSignature	;
			public bool ToolTextbox;
			public bool ToolRadioButton;
			public bool ToolCheckbox;
			public bool ToolListbox;
			public bool ToolCombobox;
			public bool EditFormFields;
			public bool ToolDeleteFields;
			public bool MenuDeleteFields;
			public bool MenuFilePrintPreview;
			public bool ToolPrintPreview;
		}
	}

	#region Resources

	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Resource1
	{

		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resource1()
		{
		}

		/// <summary>
		///  Returns the cached ResourceManager instance used by this class.
		///</summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				// The manager is created lazily on first use. There is no lock, so two threads may
				// each create one; the last one assigned is kept and both behave the same.
				if ((object.ReferenceEquals(resourceMan, null)))
				{
					// The base name must match the embedded resource name "SignTool.Resource1",
					// otherwise every lookup fails at runtime.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SignTool.Resource1", typeof(Resource1).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///  Overrides the current thread's CurrentUICulture property for all
		///  resource lookups using this strongly typed resource class.
		///</summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				// A null Culture means lookups use the current thread's CurrentUICulture.
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon App
		{
			get
			{
				// GetObject returns null for a missing name, and the cast passes null through, so
				// callers receive null rather than an exception.
				object obj = ResourceManager.GetObject("App", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Attachment
		{
			get
			{
				object obj = ResourceManager.GetObject("Attachment", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Checkbox
		{
			get
			{
				object obj = ResourceManager.GetObject("Checkbox", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Checkbox_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Checkbox_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Checkbox1
		{
			get
			{
				object obj = ResourceManager.GetObject("Checkbox1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Combobox
		{
			get
			{
				object obj = ResourceManager.GetObject("Combobox", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Combobox_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Combobox_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Combobox1
		{
			get
			{
				object obj = ResourceManager.GetObject("Combobox1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Comments
		{
			get
			{
				object obj = ResourceManager.GetObject("Comments", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Comments16X16
		{
			get
			{
				object obj = ResourceManager.GetObject("Comments16X16", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Corrupt
		{
			get
			{
				object obj = ResourceManager.GetObject("Corrupt", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap DeleteField
		{
			get
			{
				object obj = ResourceManager.GetObject("DeleteField", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon DeleteField1
		{
			get
			{
				object obj = ResourceManager.GetObject("DeleteField1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Erase
		{
			get
			{
				object obj = ResourceManager.GetObject("Erase", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Information
		{
			get
			{
				object obj = ResourceManager.GetObject("Information", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon InsertComment
		{
			get
			{
				object obj = ResourceManager.GetObject("InsertComment", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Left1
		{
			get
			{
				object obj = ResourceManager.GetObject("Left1", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Left2
		{
			get
			{
				object obj = ResourceManager.GetObject("Left2", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Listbox
		{
			get
			{
				object obj = ResourceManager.GetObject("Listbox", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Listbox_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Listbox_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Listbox1
		{
			get
			{
				object obj = ResourceManager.GetObject("Listbox1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Lock
		{
			get
			{
				object obj = ResourceManager.GetObject("Lock", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Lock1
		{
			get
			{
				object obj = ResourceManager.GetObject("Lock1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Open
		{
			get
			{
				object obj = ResourceManager.GetObject("Open", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Pencil
		{
			get
			{
				object obj = ResourceManager.GetObject("Pencil", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Print
		{
			get
			{
				object obj = ResourceManager.GetObject("Print", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap PrintPreview
		{
			get
			{
				object obj = ResourceManager.GetObject("PrintPreview", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon PrintPreview1
		{
			get
			{
				object obj = ResourceManager.GetObject("PrintPreview1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Questionmark
		{
			get
			{
				object obj = ResourceManager.GetObject("Questionmark", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Radiobutton
		{
			get
			{
				object obj = ResourceManager.GetObject("Radiobutton", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Radiobutton_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Radiobutton_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Radiobutton1
		{
			get
			{
				object obj = ResourceManager.GetObject("Radiobutton1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Right1
		{
			get
			{
				object obj = ResourceManager.GetObject("Right1", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Right2
		{
			get
			{
				object obj = ResourceManager.GetObject("Right2", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Save
		{
			get
			{
				object obj = ResourceManager.GetObject("Save", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Settings
		{
			get
			{
				object obj = ResourceManager.GetObject("Settings", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon settings1
		{
			get
			{
				object obj = ResourceManager.GetObject("settings1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap ShowComment
		{
			get
			{
				object obj = ResourceManager.GetObject("ShowComment", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Byte[].
		///</summary>
		internal static byte[] SigExtractPublicKey
		{
			get
			{
				object obj = ResourceManager.GetObject("SigExtractPublicKey", resourceCulture);
				// Raw bytes are returned as stored, with no decoding.
				return ((byte[])(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Sign
		{
			get
			{
				object obj = ResourceManager.GetObject("Sign", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Signature
		{
			get
			{
				object obj = ResourceManager.GetObject("Signature", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Signature_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Signature_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Signature1
		{
			get
			{
				object obj = ResourceManager.GetObject("Signature1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Signatures
		{
			get
			{
				object obj = ResourceManager.GetObject("Signatures", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Textbox
		{
			get
			{
				object obj = ResourceManager.GetObject("Textbox", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Textbox_16x16
		{
			get
			{
				object obj = ResourceManager.GetObject("Textbox_16x16", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Icon.
		///</summary>
		internal static System.Drawing.Icon Textbox1
		{
			get
			{
				object obj = ResourceManager.GetObject("Textbox1", resourceCulture);
				return ((System.Drawing.Icon)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap unsigned
		{
			get
			{
				object obj = ResourceManager.GetObject("unsigned", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Valid
		{
			get
			{
				object obj = ResourceManager.GetObject("Valid", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Valid_Changes
		{
			get
			{
				object obj = ResourceManager.GetObject("Valid_Changes", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Zoomin
		{
			get
			{
				object obj = ResourceManager.GetObject("Zoomin", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///  Looks up a localized resource of type System.Drawing.Bitmap.
		///</summary>
		internal static System.Drawing.Bitmap Zoomout
		{
			get
			{
				object obj = ResourceManager.GetObject("Zoomout", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}
	}
	#endregion

	#region pdf print
	/// <summary>
	/// Prints, or shows a print preview of, a one-based inclusive page range of a PDF by
	/// rasterising each page and drawing it as an image.
	/// </summary>
	public class PdfPrint
	{
		/// <summary>
		/// _currentPage is the zero-based index of the next page to draw.
		/// </summary>
		private PdfRasterizer _rasterizer;
		private int _currentPage;
		private int _startPage;
		private int _endPage;
        private InputPdf _openedPDF;
        private bool _preview;


        /// <summary>
        /// Page numbers are one-based and inclusive. startPageNo must be at least 1 and not above
        /// endPageNo, and endPageNo must not exceed the document's page count, because OnPrintPage
        /// stops only when the counter exactly equals endPageNo.
        /// </summary>
        public PdfPrint(string filePath, string openPwd, bool secureOpenPwd, int startPageNo, int endPageNo, bool isPreview)
		{
            // secureOpenPwd decides whether the document is opened with openPwd. When it is false,
            // openPwd is not used.
            if (secureOpenPwd)
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The whole file is loaded into memory and InputPdf is built from that byte
                    // array. The file is opened only for reading.
                    byte[] bytes = System.IO.File.ReadAllBytes(filePath); 
                    fs.Read(bytes, 0, System.Convert.ToInt32(fs.Length));
                    fs.Close();
                    _openedPDF = new InputPdf(bytes, openPwd);
                }
            }
            else
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(filePath);
                    fs.Read(bytes, 0, System.Convert.ToInt32(fs.Length));
                    fs.Close();
                    _openedPDF = new InputPdf(bytes);
                }
            }
			// The rasterizer wraps the opened document, so both must stay alive until Print
			// finishes.
			_rasterizer = new PdfRasterizer(_openedPDF);
			_startPage = startPageNo;
			_endPage = endPageNo;
            _preview = isPreview;
		}

		private void previewDialog_Activated(object sender, System.EventArgs e)
		{
			// The counter returns to the first requested page each time the dialog is activated. A
			// rendering pass that runs after activation therefore starts from startPageNo rather
			// than from where the previous pass stopped.
			_currentPage = _startPage-1;
		}

		public void OnPrintPage(Object sender, PrintPageEventArgs e)
		{
			// For printer graphics, Display units are hundredths of an inch. That is the same unit
			// as MarginBounds and HardMarginX/Y, so the values below can be mixed without
			// conversion.
			e.Graphics.PageUnit = GraphicsUnit.Display;

            PdfRasterizerPageList pages = _rasterizer.Pages;
            // Each call rasterises one page at 300 dpi in 32-bit ARGB, then advances the counter.
            // The bitmap is then scaled into the target rectangle by DrawImage and disposed.
            Bitmap pageBitmap = pages[_currentPage++].DrawToBitmap(BitmapColorFormat.Format32bppArgb, ImageSize.Dpi300);
			float lMargin = e.PageSettings.HardMarginX;
			float tMargin = e.PageSettings.HardMarginY;
			// The page area is shrunk by the hard margin on both sides. On a Letter sheet
			// MarginBounds.Width is 850; with HardMarginX of 25 the image is drawn 800 wide
			// starting at x = 25.
			float pWidth = e.MarginBounds.Width - (2 * lMargin);
			float pHeight = e.MarginBounds.Height - (2 * tMargin);

			e.Graphics.DrawImage(pageBitmap, lMargin, tMargin, pWidth, pHeight);
			pageBitmap.Dispose();

            // _currentPage is a zero-based index, but start and end are one-based inclusive page
            // numbers. With start 2 and end 4 the indices drawn are 1, 2 and 3. After index 3 the
            // counter reads 4, which equals _endPage, so printing stops after three pages (end -
            // start + 1).
            if (_currentPage == _endPage)
                e.HasMorePages = false;
            else
                e.HasMorePages = true;
		}

		public void Print()
        {
            // The counter is reset before each run because OnPrintPage advances it and never
            // rewinds it.
            _currentPage = _startPage - 1;
			PrintDocument pd = new PrintDocument();
			// All margins are zeroed so that MarginBounds covers the whole sheet. OnPrintPage then
			// places the image using only the printer's hard margins.
			pd.DefaultPageSettings.Margins.Left = 0;
			pd.DefaultPageSettings.Margins.Top = 0;
			pd.DefaultPageSettings.Margins.Right = 0;
			pd.DefaultPageSettings.Margins.Bottom = 0;
			// Drawing coordinates are taken relative to the margin bounds. Because the margins are
			// zero, the offsets in OnPrintPage are the only inset applied.
			pd.OriginAtMargins = true;
			// The handler is attached before the branch, so preview and direct printing run the
			// same page loop.
			pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(OnPrintPage);         
			if (_preview)
			{
                PrintPreviewDialog previewDialog = new PrintPreviewDialog();
                // The preview dialog can render the document more than once. Activated is used to
                // rewind the page counter before that happens.
                previewDialog.Activated += new System.EventHandler(previewDialog_Activated);
                // BeginPrint rewinds it too, so a print from the dialog's own button starts at
                // startPageNo.
                pd.BeginPrint += new PrintEventHandler(previewDialog_Activated);
                previewDialog.Document = pd;
                // This is only the initial size of the dialog; the user can resize it.
                previewDialog.ClientSize = new System.Drawing.Size(600, 700);
                previewDialog.ShowDialog(); 
                previewDialog.Dispose();
			}
			else                 
			    pd.Print();
			pd.Dispose();

            // Both objects are disposed once printing or the preview is done, so an instance
            // serves a single Print call. A second call would reuse disposed objects. ShowDialog
            // and PrintDocument.Print both return only when finished, so nothing is still drawing
            // at this point.
            if (_openedPDF != null)
                _openedPDF.Dispose();
            if (_rasterizer != null)
                _rasterizer.Dispose();
		}
	}
	#endregion
}
