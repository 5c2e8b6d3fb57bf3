/*
 * Declares two mutable static fields shared by every PDFSigner form, plus a value type of public
 * bool flags whose names follow toolbar tools, menu items and a few actions; nothing in this file
 * reads or sets the flags.
 */
using System.Windows.Forms;

namespace SignTool
{
	public partial class PDFSigner : Form
	{
		/// <summary>
		/// Holds a path under SOFTWARE in the registry form; it is public and not readonly, so any
		/// code may reassign it for the whole process.
		/// </summary>
		public static string rflRegKey = "SOFTWARE\\ixsaLia Signer\\Designer\\RecentFileList";

		/// <summary>
		/// Starts false and, being static, is one value shared by all PDFSigner instances.
		/// </summary>
		public static bool _licenseRequired = false;
		/// <summary>
		/// As a struct it is copied on assignment, so changes to a copy do not reach the original;
		/// a default instance has every flag false.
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
}
