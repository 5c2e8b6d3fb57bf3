using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Threading;

namespace SignTool
{
    public partial class PDFSigner : System.Windows.Forms.Form
    {
        /// <summary>
        /// Designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// File menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFile;

        /// <summary>
        /// Open PDF File.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFileOpen;

        /// <summary>
        /// Save PDF File.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFileSave;

        /// <summary>
        /// Save As 'Save As File Menu Item.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFileSaveAs;

        /// <summary>
        /// Secure PDF Document.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFileSecureDoc;

        /// <summary>
        /// Close PDF File.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFileClose;

        /// <summary>
        /// Print PDF File.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFilePrint;

        /// <summary>
        /// Print Preview.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFilePrintPreview;

        /// <summary>
        /// File menu separator.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator mnuFileSeparator1;

        /// <summary>
        /// Recent files topstripmenu item.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFileRecentFile;

        /// <summary>
        /// File menu Recent File seperator.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator mnuFileSeparator2;

        /// <summary>
        /// Exit File.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuFileExit;

        /// <summary>
        /// File menu topstrip menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;

        /// <summary>
        /// Clode File Strip.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;

        /// <summary>
        /// Exit File Strip.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;

        /// <summary>
        /// Open new file.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;

        /// <summary>
        /// Save File.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;

        /// <summary>
        /// Save as.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;

        /// <summary>
        /// Print pdf.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;

        /// <summary>
        /// Tool menu
        /// </summary>
        /// 
        private System.Windows.Forms.ToolStripMenuItem mnuTools;

        /// <summary>
        /// Preferences.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuToolsPreferences;

        /// <summary>
        /// Manipulute Pages.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuToolsManipulatePages;

        /// <summary>
        /// Export Pages.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuToolsExtractPages;

        /// <summary>
        /// Delete Pages.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuToolsDeletePages;

        /// <summary>
        /// Insert Page.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuToolsInsertPages;

        /// <summary>
        /// Replace Page.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuToolsReplacePages;

        /// <summary>
        /// Export Metadata File.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuToolsExportMetaData;

        /// <summary>
        /// Help.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuAbout;

        /// <summary>
        /// About ixsaLia PDF signer.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuAboutAbout;

        /// <summary>
        /// Whats new.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuAboutWhatsNew;

        /// <summary>
        /// Interduce ixsalia pfd signer.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuAboutIntro;

        /// <summary>
        /// Register.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem mnuAboutRegister;

        /// <summary>
        /// Horisontal ToolStrip.
        /// </summary>
        private System.Windows.Forms.ToolStrip hTool;

        /// <summary>
        /// Vertical toolstrip.
        /// </summary>
        private System.Windows.Forms.ToolStrip vTool;

        /// <summary>
        /// Open file.
        /// </summary>
        private System.Windows.Forms.ToolStripButton hToolOpenFile;

        /// <summary>
        /// Save file.
        /// </summary>
        private System.Windows.Forms.ToolStripButton hToolSave;

        /// <summary>
        /// ToolStrip seperator.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator hToolSeparator3;

        /// <summary>
        /// Edectronic signature.
        /// </summary>
        private System.Windows.Forms.ToolStripButton hToolElectronicSignature;

        /// <summary>
        /// hToolstrip separator 4.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator hToolSeparator4;

        /// <summary>
        /// Corresponding PDF page count.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox hToolcmbNavigation;

        /// <summary>
        /// Label for PDF page number.
        /// </summary>
        private System.Windows.Forms.ToolStripLabel hToollblPageNo;

        /// <summary>
        /// Zoom in tool.
        /// </summary>
        private System.Windows.Forms.ToolStripButton hToolZoomIn;

        /// <summary>
        /// Zoom in combo box.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox hToolcmbZoom;

        /// <summary>
        /// Tool identification.
        /// </summary>
        private ToolTip toolTip1;

        /// <summary>
        /// Fisrt page.
        /// </summary>
        private ToolStripButton hToolFirstPage;

        /// <summary>
        /// Previous page.
        /// </summary>
        private ToolStripButton hToolPreviousPage;

        /// <summary>
        /// Next page.
        /// </summary>
        private ToolStripButton hToolNextPage;

        /// <summary>
        /// Last page.
        /// </summary>
        private ToolStripButton hToolLastPage;

        /// <summary>
        /// Zoom out.
        /// </summary>
        private ToolStripButton hToolZoomOut;

        /// <summary>
        /// print.
        /// </summary>
        private ToolStripButton vToolPrint;

        /// <summary>
        /// Tool strop separator.
        /// </summary>
        private ToolStripSeparator vToolSeparator1;

        /// <summary>
        /// Print preview.
        /// </summary>
        private ToolStripButton vToolPrintPreview;

        /// <summary>
        /// VTool strip separator.
        /// </summary>
        private ToolStripSeparator vToolSeparator2;

        /// <summary>
        /// Signature fields.
        /// </summary>
        private ToolStripButton vToolSignatureFields;

        /// <summary>
        /// VTool strip separtor.
        /// </summary>
        private ToolStripSeparator vToolSeparator3;

        /// <summary>
        /// Attachments.
        /// </summary>
        private ToolStripButton vToolAttachments;

        #region PDFDesignerDevice

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDFSigner));
            mnuFile = new ToolStripMenuItem();
            mnuFileOpen = new ToolStripMenuItem();
            mnuFileSave = new ToolStripMenuItem();
            mnuFileSaveAs = new ToolStripMenuItem();
            mnuFileSecureDoc = new ToolStripMenuItem();
            mnuFileClose = new ToolStripMenuItem();
            mnuFilePrint = new ToolStripMenuItem();
            mnuFilePrintPreview = new ToolStripMenuItem();
            mnuFileSeparator1 = new ToolStripSeparator();
            mnuFileRecentFile = new ToolStripMenuItem();
            mnuFileSeparator2 = new ToolStripSeparator();
            mnuFileExit = new ToolStripMenuItem();
            mnuTools = new ToolStripMenuItem();
            mnuToolsPreferences = new ToolStripMenuItem();
            mnuToolsManipulatePages = new ToolStripMenuItem();
            mnuToolsExtractPages = new ToolStripMenuItem();
            mnuToolsDeletePages = new ToolStripMenuItem();
            mnuToolsInsertPages = new ToolStripMenuItem();
            mnuToolsReplacePages = new ToolStripMenuItem();
            mnuToolsExportMetaData = new ToolStripMenuItem();
            fileToolStripMenuItem = new ToolStripMenuItem();
            closeToolStripMenuItem = new ToolStripMenuItem();
            exitToolStripMenuItem = new ToolStripMenuItem();
            toolTip1 = new ToolTip(components);
            openToolStripMenuItem = new ToolStripMenuItem();
            saveToolStripMenuItem = new ToolStripMenuItem();
            saveAsToolStripMenuItem = new ToolStripMenuItem();
            printToolStripMenuItem = new ToolStripMenuItem();
            menuStrip1 = new MenuStrip();
            mnuAbout = new ToolStripMenuItem();
            mnuAboutAbout = new ToolStripMenuItem();
            mnuAboutWhatsNew = new ToolStripMenuItem();
            mnuAboutIntro = new ToolStripMenuItem();
            mnuAboutRegister = new ToolStripMenuItem();
            hTool = new ToolStrip();
            hToolOpenFile = new ToolStripButton();
            hToolSave = new ToolStripButton();
            hToolSeparator3 = new ToolStripSeparator();
            hToolElectronicSignature = new ToolStripButton();
            hToolTextBox = new ToolStripButton();
            hToolRadioButton = new ToolStripButton();
            hToolCheckBox = new ToolStripButton();
            hToolListBox = new ToolStripButton();
            hToolComboBox = new ToolStripButton();
            hToolDeleteField = new ToolStripButton();
            hToolSeparator6 = new ToolStripSeparator();
            hToolFirstPage = new ToolStripButton();
            hToolPreviousPage = new ToolStripButton();
            hToolNextPage = new ToolStripButton();
            hToolLastPage = new ToolStripButton();
            hToolcmbNavigation = new ToolStripComboBox();
            hToollblPageNo = new ToolStripLabel();
            hToolSeparator4 = new ToolStripSeparator();
            hToolZoomOut = new ToolStripButton();
            hToolZoomIn = new ToolStripButton();
            hToolcmbZoom = new ToolStripComboBox();
            vTool = new ToolStrip();
            vToolPrint = new ToolStripButton();
            vToolSeparator1 = new ToolStripSeparator();
            vToolPrintPreview = new ToolStripButton();
            vToolSeparator2 = new ToolStripSeparator();
            vToolSignatureFields = new ToolStripButton();
            vToolSeparator3 = new ToolStripSeparator();
            vToolAttachments = new ToolStripButton();
            menuStrip1.SuspendLayout();
            hTool.SuspendLayout();
            vTool.SuspendLayout();
            SuspendLayout();
            // 
            // mnuFile
            // 
            mnuFile.DropDownItems.AddRange(new ToolStripItem[] { mnuFileOpen, mnuFileSave, mnuFileSaveAs, mnuFileSecureDoc, mnuFileClose, mnuFilePrint, mnuFilePrintPreview, mnuFileSeparator1, mnuFileRecentFile, mnuFileSeparator2, mnuFileExit });
            mnuFile.Name = "mnuFile";
            mnuFile.Size = new System.Drawing.Size(37, 20);
            mnuFile.Text = "&File";
            //
            // mnuFileOpen
            //
            mnuFileOpen.Image = SignTool.Resource1.Open;
            mnuFileOpen.Name = "mnuFileOpen";
            mnuFileOpen.Size = new System.Drawing.Size(168, 22);
            mnuFileOpen.Text = "&Open...";
            mnuFileOpen.Click += new EventHandler(mnuFileOpen_Click);
            //
            // mnuFileSave
            //
            mnuFileSave.Image = SignTool.Resource1.Save;
            mnuFileSave.Name = "mnuFileSave";
            mnuFileSave.Size = new System.Drawing.Size(168, 22);
            mnuFileSave.Text = "&Save";
            mnuFileSave.Click += new EventHandler(mnuFileSave_Click);
            //
            // mnuFileSaveAs
            //
            mnuFileSaveAs.Name = "mnuFileSaveAs";
            mnuFileSaveAs.Size = new System.Drawing.Size(168, 22);
            mnuFileSaveAs.Text = "Save &As...";
            mnuFileSaveAs.Click += new EventHandler(mnuFileSaveAs_Click);
            //
            // mnuFileSecureDoc
            //
            mnuFileSecureDoc.Image = SignTool.Resource1.Lock;
            mnuFileSecureDoc.ImageScaling = ToolStripItemImageScaling.None;
            mnuFileSecureDoc.Name = "mnuFileSecureDoc";
            mnuFileSecureDoc.Size = new System.Drawing.Size(168, 22);
            mnuFileSecureDoc.Text = "Secure Document";
            mnuFileSecureDoc.Click += new EventHandler(mnuFileSecureDoc_Click);
            //
            // mnuFileClose
            //
            mnuFileClose.Name = "mnuFileClose";
            mnuFileClose.Size = new System.Drawing.Size(168, 22);
            mnuFileClose.Text = "&Close";
            mnuFileClose.Click += new EventHandler(mnuFileClose_Click);
            // 
            // mnuFilePrint
            //
            mnuFilePrint.Image = SignTool.Resource1.Print;
            mnuFilePrint.Name = "mnuFilePrint";
            mnuFilePrint.Size = new System.Drawing.Size(168, 22);
            mnuFilePrint.Text = "&Print...";
            mnuFilePrint.Click += new EventHandler(mnuFilePrint_Click);
            //
            // mnuFilePrintPreview
            // 
            mnuFilePrintPreview.Image = SignTool.Resource1.PrintPreview;
            mnuFilePrintPreview.Name = "mnuFilePrintPreview";
            mnuFilePrintPreview.Size = new System.Drawing.Size(168, 22);
            mnuFilePrintPreview.Text = "Print Previe&w";
            mnuFilePrintPreview.Click += new EventHandler(mnuFilePrintPreview_Click);
            //
            // mnuFileSeparator1
            //
            mnuFileSeparator1.Name = "mnuFileSeparator1";
            mnuFileSeparator1.Size = new System.Drawing.Size(165, 6);
            //
            // mnuFileRecentFile
            //
            mnuFileRecentFile.Name = "mnuFileRecentFile";
            mnuFileRecentFile.Size = new System.Drawing.Size(168, 22);
            mnuFileRecentFile.Text = "&Recent Files";
            //
            // mnuFileSeparator2
            //
            mnuFileSeparator2.Name = "mnuFileSeparator2";
            mnuFileSeparator2.Size = new System.Drawing.Size(165, 6);
            //
            // mnuFileExit
            //
            mnuFileExit.Name = "mnuFileExit";
            mnuFileExit.Size = new System.Drawing.Size(168, 22);
            mnuFileExit.Text = "Exit";
            mnuFileExit.Click += new EventHandler(mnuFileExit_Click);

            mnuTools.DropDownItems.AddRange(new ToolStripItem[] { mnuToolsPreferences, mnuToolsManipulatePages, mnuToolsExportMetaData });
            mnuTools.Name = "mnuTools";
            mnuTools.Size = new System.Drawing.Size(47, 20);
            mnuTools.Text = "&Tools";
            //
            // mnuToolsPreferences
            // 
            mnuToolsPreferences.Image = SignTool.Resource1.Settings;
            mnuToolsPreferences.Name = "mnuToolsPreferences";
            mnuToolsPreferences.Size = new System.Drawing.Size(217, 22);
            mnuToolsPreferences.Text = "&Preferences";
            mnuToolsPreferences.Click += new EventHandler(mnuToolsPreferences_Click);
            //
            // mnuToolsManipulatePages
            //
            mnuToolsManipulatePages.DropDownItems.AddRange(new ToolStripItem[] {mnuToolsExtractPages,mnuToolsDeletePages,mnuToolsInsertPages,mnuToolsReplacePages });
            mnuToolsManipulatePages.Name = "mnuToolsManipulatePages";
            mnuToolsManipulatePages.Size = new System.Drawing.Size(217, 22);
            mnuToolsManipulatePages.Text = "Manipulate Pages";
            //
            // mnuToolsExtractPages
            //
            mnuToolsExtractPages.Name = "mnuToolsExtractPages";
            mnuToolsExtractPages.Size = new System.Drawing.Size(149, 22);
            mnuToolsExtractPages.Text = "Extract Pages";
            mnuToolsExtractPages.Click += new EventHandler(mnuToolsExtractPages_Click);
            //
            // mnuToolsDeletePages
            //
            mnuToolsDeletePages.Name = "mnuToolsDeletePages";
            mnuToolsDeletePages.Size = new System.Drawing.Size(149, 22);
            mnuToolsDeletePages.Text = "Delete Pages";
            mnuToolsDeletePages.Click += new EventHandler(mnuToolsDeletePages_Click);
            //
            // mnuToolsInsertPages
            //
            mnuToolsInsertPages.Name = "mnuToolsInsertPages";
            mnuToolsInsertPages.Size = new System.Drawing.Size(149, 22);
            mnuToolsInsertPages.Text = "Insert Pages";
            mnuToolsInsertPages.Click += new EventHandler(mnuToolsInsertPages_Click);
            //
            // mnuToolsReplacePages
            //
            mnuToolsReplacePages.Name = "mnuToolsReplacePages";
            mnuToolsReplacePages.Size = new System.Drawing.Size(149, 22);
            mnuToolsReplacePages.Text = "Replace Pages";
            mnuToolsReplacePages.Click += new EventHandler(mnuToolsReplacePages_Click);
            //
            // mnuToolsExportMetaData
            //
            mnuToolsExportMetaData.Name = "mnuToolsExportMetaData";
            mnuToolsExportMetaData.Size = new System.Drawing.Size(217, 22);
            mnuToolsExportMetaData.Text = "Export Field Definition Data";
            mnuToolsExportMetaData.Click += new EventHandler(mnuToolsExportMetaData_Click);

            //
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            fileToolStripMenuItem.Text = "File";
            //
            // closeToolStripMenuItem
            //
            closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            closeToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            closeToolStripMenuItem.Text = "Close     Ctrl+W";
            //
            // exitToolStripMenuItem
            //
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            exitToolStripMenuItem.Text = "Exit";
            //
            // openToolStripMenuItem
            //
            openToolStripMenuItem.Name = "openToolStripMenuItem";
            openToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            openToolStripMenuItem.Text = "Open... Ctrl+O";
            //
            // saveToolStripMenuItem
            //
            saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            saveToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            saveToolStripMenuItem.Text = "Save     Ctrl+S";
            //
            // saveAsToolStripMenuItem
            //
            saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            saveAsToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            saveAsToolStripMenuItem.Text = "SaveAs...";
            //
            // printToolStripMenuItem
            //
            printToolStripMenuItem.Name = "printToolStripMenuItem";
            printToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            printToolStripMenuItem.Text = "Print...   Ctrl+P";
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new ToolStripItem[] { mnuFile, mnuTools, mnuAbout });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.RenderMode = ToolStripRenderMode.System;
            menuStrip1.Size = new System.Drawing.Size(720, 24);
            menuStrip1.TabIndex = 15;
            menuStrip1.Text = "menuStrip1";
            //
            // mnuAbout
            //
            mnuAbout.DropDownItems.AddRange(new ToolStripItem[] { mnuAboutAbout, mnuAboutWhatsNew, mnuAboutIntro, mnuAboutRegister });
            mnuAbout.Name = "mnuAbout";
            mnuAbout.Size = new System.Drawing.Size(52, 20);
            mnuAbout.Text = "&About";
            //
            // mnuAboutAbout
            //
            mnuAboutAbout.Name = "mnuAboutAbout";
            mnuAboutAbout.Size = new System.Drawing.Size(252, 22);
            mnuAboutAbout.Text = "About &ixsaLia Forms Designer";
            mnuAboutAbout.Click += new EventHandler(mnuAboutAbout_Click);
            //
            // mnuAboutWhatsNew
            //
            mnuAboutWhatsNew.Name = "mnuAboutWhatsNew";
            mnuAboutWhatsNew.Size = new System.Drawing.Size(252, 22);
            mnuAboutWhatsNew.Text = "What's &New";
            mnuAboutWhatsNew.Click += new EventHandler(mnuAboutWhatsNew_Click);
            //
            // mnuAboutIntro
            //
            mnuAboutIntro.Name = "mnuAboutIntro";
            mnuAboutIntro.Size = new System.Drawing.Size(252, 22);
            mnuAboutIntro.Text = "&Introducing ixsaLia Forms Designer";
            mnuAboutIntro.Click += new EventHandler(mnuAboutIntro_Click);
            //
            // mnuAboutRegister
            //
            mnuAboutRegister.Name = "mnuAboutRegister";
            mnuAboutRegister.Size = new System.Drawing.Size(252, 22);
            mnuAboutRegister.Text = "&Acquire ixsaLia Signer";
            mnuAboutRegister.Click += new EventHandler(mnuAboutRegister_Click);
            //
            // hTool
            //
            hTool.BackColor = SystemColors.Control;
            hTool.GripMargin = new Padding(0);
            hTool.GripStyle = ToolStripGripStyle.Hidden;
            hTool.ImageScalingSize = new System.Drawing.Size(24, 24);
            hTool.Items.AddRange(new ToolStripItem[] { hToolOpenFile, hToolSave, hToolSeparator3, hToolElectronicSignature, hToolTextBox, hToolRadioButton, hToolCheckBox, hToolListBox, hToolComboBox, hToolDeleteField, hToolSeparator6, hToolFirstPage, hToolPreviousPage, hToolNextPage, hToolLastPage, hToolcmbNavigation, hToollblPageNo, hToolSeparator4, hToolZoomOut, hToolZoomIn, hToolcmbZoom });
            hTool.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            hTool.Location = new System.Drawing.Point(0, 24);
            hTool.Name = "hTool";
            hTool.Padding = new Padding(35, 0, 0, 0);
            hTool.RenderMode = ToolStripRenderMode.System;
            hTool.Size = new System.Drawing.Size(720, 31);
            hTool.TabIndex = 16;
            hTool.Text = "ixsaLiaSignerHToolStrip";
            // 
            // hToolOpenFile
            // 
            hToolOpenFile.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolOpenFile.Image = global::SignTool.Properties.Resources.Open;
            hToolOpenFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            hToolOpenFile.Name = "hToolOpenFile";
            hToolOpenFile.Size = new System.Drawing.Size(28, 28);
            hToolOpenFile.Text = "OpenFileButton";
            hToolOpenFile.ToolTipText = "Open File";
            hToolOpenFile.Click += new EventHandler(hToolOpenFile_Click);
            // 
            // hToolSave
            // 
            hToolSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolSave.Image = SignTool.Resource1.Save;
            hToolSave.ImageTransparentColor = Color.Magenta;
            hToolSave.Name = "hToolSave";
            hToolSave.Size = new System.Drawing.Size(28, 28);
            hToolSave.Text = "SaveButton";
            hToolSave.ToolTipText = "Save";
            hToolSave.Click += new EventHandler(hToolSave_Click);
            // 
            // hToolSeparator3
            // 
            hToolSeparator3.Name = "hToolSeparator3";
            hToolSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // hToolElectronicSignature
            // 
            hToolElectronicSignature.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolElectronicSignature.Image = global::SignTool.Properties.Resources.Signature;
            hToolElectronicSignature.ImageTransparentColor = Color.Magenta;
            hToolElectronicSignature.Name = "hToolElectronicSignature";
            hToolElectronicSignature.Size = new System.Drawing.Size(28, 28);
            hToolElectronicSignature.ToolTipText = "Insert Electronic Signature Box";
            hToolElectronicSignature.Click += new EventHandler(hToolElectronicSignature_Click);
            // 
            // hToolTextBox
            // 
            hToolTextBox.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolTextBox.Image = ((System.Drawing.Image)(resources.GetObject("hToolTextBox.Image")));
            hToolTextBox.ImageTransparentColor = Color.Magenta;
            hToolTextBox.Name = "hToolTextBox";
            hToolTextBox.Size = new System.Drawing.Size(28, 28);
            hToolTextBox.Text = "toolStripButton1";
            hToolTextBox.ToolTipText = "Insert Text Box";
            hToolTextBox.Click += new EventHandler(hToolTextBox_Click);
            // 
            // hToolRadioButton
            // 
            hToolRadioButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolRadioButton.Image = ((System.Drawing.Image)(resources.GetObject("hToolRadioButton.Image")));
            hToolRadioButton.ImageTransparentColor = Color.Magenta;
            hToolRadioButton.Name = "hToolRadioButton";
            hToolRadioButton.Size = new System.Drawing.Size(28, 28);
            hToolRadioButton.Text = "toolStripButton1";
            hToolRadioButton.ToolTipText = "Insert Radio Button";
            hToolRadioButton.Click += new EventHandler(hToolRadioButton_Click);
            // 
            // hToolCheckBox
            // 
            hToolCheckBox.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolCheckBox.Image = ((System.Drawing.Image)(resources.GetObject("hToolCheckBox.Image")));
            hToolCheckBox.ImageTransparentColor = Color.Magenta;
            hToolCheckBox.Name = "hToolCheckBox";
            hToolCheckBox.Size = new System.Drawing.Size(28, 28);
            hToolCheckBox.ToolTipText = "Insert Check Box";
            hToolCheckBox.Click += new EventHandler(hToolCheckBox_Click);
            // 
            // hToolListBox
            // 
            hToolListBox.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolListBox.Image = ((System.Drawing.Image)(resources.GetObject("hToolListBox.Image")));
            hToolListBox.ImageTransparentColor = Color.Magenta;
            hToolListBox.Name = "hToolListBox";
            hToolListBox.Size = new System.Drawing.Size(28, 28);
            hToolListBox.ToolTipText = "Insert List Box";
            hToolListBox.Click += new EventHandler(hToolListBox_Click);
            // 
            // hToolComboBox
            // 
            hToolComboBox.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolComboBox.Image = ((System.Drawing.Image)(resources.GetObject("hToolComboBox.Image")));
            hToolComboBox.ImageTransparentColor = Color.Magenta;
            hToolComboBox.Name = "hToolComboBox";
            hToolComboBox.Size = new System.Drawing.Size(28, 28);
            hToolComboBox.ToolTipText = "Insert Combo Box";
            hToolComboBox.Click += new EventHandler(hToolComboBox_Click);
            // 
            // hToolDeleteField
            // 
            hToolDeleteField.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolDeleteField.Image = SignTool.Resource1.DeleteField;
            hToolDeleteField.ImageTransparentColor = Color.Magenta;
            hToolDeleteField.Name = "hToolDeleteField";
            hToolDeleteField.Size = new System.Drawing.Size(28, 28);
            hToolDeleteField.Text = "toolStripButton1";
            hToolDeleteField.ToolTipText = "Delete Field…";
            hToolDeleteField.Click += new EventHandler(hToolDeleteField_Click);
            // 
            // hToolSeparator6
            // 
            hToolSeparator6.Name = "hToolSeparator6";
            hToolSeparator6.Size = new System.Drawing.Size(6, 31);
            // 
            // hToolFirstPage 
            //
            hToolFirstPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolFirstPage.Image = SignTool.Resource1.Left2;
            hToolFirstPage.ImageTransparentColor = Color.Magenta;
            hToolFirstPage.Name = "hToolFirstPage";
            hToolFirstPage.Size = new System.Drawing.Size(28, 28);
            hToolFirstPage.Text = "toolStripButton4";
            hToolFirstPage.ToolTipText = "First Page";
            hToolFirstPage.Click += new EventHandler(hToolFirstPage_Click);
            //
            // hToolPreviousPage 
            // 
            hToolPreviousPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolPreviousPage.Image = SignTool.Resource1.Left1;
            hToolPreviousPage.ImageTransparentColor = Color.Magenta;
            hToolPreviousPage.Name = "hToolPreviousPage";
            hToolPreviousPage.Size = new System.Drawing.Size(28, 28);
            hToolPreviousPage.Text = "toolStripButton5";
            hToolPreviousPage.ToolTipText = "Previous Page";
            hToolPreviousPage.Click += new EventHandler(hToolPreviousPage_Click);
            // 
            // hToolNextPage 
            //
            hToolNextPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolNextPage.Image = SignTool.Resource1.Right1;
            hToolNextPage.ImageTransparentColor = Color.Magenta;
            hToolNextPage.Name = "hToolNextPage";
            hToolNextPage.Size = new System.Drawing.Size(28, 28);
            hToolNextPage.Text = "toolStripButton1";
            hToolNextPage.ToolTipText = "Next Page";
            hToolNextPage.Click += new EventHandler(hToolNextPage_Click);
            // 
            // hToolLastPage 
            //
            hToolLastPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolLastPage.Image = SignTool.Resource1.Right2;
            hToolLastPage.ImageTransparentColor = Color.Magenta;
            hToolLastPage.Name = "hToolLastPage";
            hToolLastPage.Size = new System.Drawing.Size(28, 28);
            hToolLastPage.Text = "toolStripButton2";
            hToolLastPage.ToolTipText = "Last Page";
            hToolLastPage.Click += new EventHandler(hToolLastPage_Click);
            // 
            // hToolcmbNavigation
            // 
            hToolcmbNavigation.DropDownStyle = ComboBoxStyle.DropDownList;
            hToolcmbNavigation.Enabled = false;
            hToolcmbNavigation.Margin = new Padding(1);
            hToolcmbNavigation.Name = "hToolcmbNavigation";
            hToolcmbNavigation.Size = new System.Drawing.Size(85, 29);
            hToolcmbNavigation.SelectedIndexChanged += new EventHandler(hToolcmbNavigation_SelectedIndexChanged);
            //
            // hToollblPageNo
            //
            hToollblPageNo.Name = "hToollblPageNo";
            hToollblPageNo.Size = new System.Drawing.Size(49, 28);
            hToollblPageNo.Text = "PageNo";
            // 
            // hToolSeparator4
            // 
            hToolSeparator4.Name = "hToolSeparator4";
            hToolSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // hToolZoomOut 
            //
            hToolZoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolZoomOut.Image = SignTool.Resource1.Zoomout;
            hToolZoomOut.ImageTransparentColor = Color.Magenta;
            hToolZoomOut.Name = "hToolZoomOut";
            hToolZoomOut.Size = new System.Drawing.Size(28, 28);
            hToolZoomOut.ToolTipText = "Zoom Out";
            hToolZoomOut.Click += new EventHandler(hToolZoomOut_Click);
            // 
            // hToolZoomIn 
            //
            hToolZoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            hToolZoomIn.Image = SignTool.Resource1.Zoomin;
            hToolZoomIn.ImageTransparentColor = Color.Magenta;
            hToolZoomIn.Name = "hToolZoomIn";
            hToolZoomIn.Size = new System.Drawing.Size(28, 28);
            hToolZoomIn.ToolTipText = "Zoom In";
            hToolZoomIn.Click += new EventHandler(hToolZoomIn_Click);
            // 
            // hToolcmbZoom 
            //
            hToolcmbZoom.DropDownStyle = ComboBoxStyle.DropDownList;
            hToolcmbZoom.Margin = new Padding(2, 3, 2, 3);
            hToolcmbZoom.Name = "hToolcmbZoom";
            hToolcmbZoom.Size = new System.Drawing.Size(105, 23);
            hToolcmbZoom.SelectedIndexChanged += new EventHandler(hToolcmbZoom_SelectedIndexChanged);
            // 
            // vTool
            // 
            vTool.AutoSize = false;
            vTool.Dock = DockStyle.Left;
            vTool.GripStyle = ToolStripGripStyle.Hidden;
            vTool.ImageScalingSize = new System.Drawing.Size(24, 24);
            vTool.Items.AddRange(new ToolStripItem[] { vToolPrint, vToolSeparator1, vToolPrintPreview, vToolSeparator2, vToolSignatureFields, vToolSeparator3, vToolAttachments });
            vTool.Location = new System.Drawing.Point(0, 55);
            vTool.Name = "vTool";
            vTool.Padding = new Padding(0);
            vTool.RenderMode = ToolStripRenderMode.System;
            vTool.Size = new System.Drawing.Size(37, 372);
            vTool.TabIndex = 17;
            vTool.Text = "ixsaLiaSignerVToolStrip";
            // 
            // vToolPrint
            // 
            vToolPrint.DisplayStyle = ToolStripItemDisplayStyle.Image;
            vToolPrint.Image = SignTool.Resource1.Print;
            vToolPrint.ImageTransparentColor = Color.Magenta;
            vToolPrint.Name = "vToolPrint";
            vToolPrint.Size = new System.Drawing.Size(36, 28);
            vToolPrint.ToolTipText = "Print the PDF Document";
            vToolPrint.Click += new EventHandler(vToolPrint_Click);
            // 
            //vToolSeparator1 
            //
            vToolSeparator1.Name = "vToolSeparator1";
            vToolSeparator1.Size = new System.Drawing.Size(36, 6);
            // 
            //vToolPrintPreview
            //
            vToolPrintPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
            vToolPrintPreview.Image = SignTool.Resource1.PrintPreview;
            vToolPrintPreview.ImageTransparentColor = Color.Magenta;
            vToolPrintPreview.Name = "vToolPrintPreview";
            vToolPrintPreview.Size = new System.Drawing.Size(36, 28);
            vToolPrintPreview.Text = "toolStripButton1";
            vToolPrintPreview.ToolTipText = "Print Preview";
            vToolPrintPreview.Click += new EventHandler(vToolPrintPreview_Click);
            // 
            //vToolSeparator2 
            //
            vToolSeparator2.Name = "vToolSeparator2";
            vToolSeparator2.Size = new System.Drawing.Size(36, 6);
            // 
            //vToolSignatureFields
            //
            vToolSignatureFields.DisplayStyle = ToolStripItemDisplayStyle.Image;
            vToolSignatureFields.Image = SignTool.Resource1.Signatures;
            vToolSignatureFields.ImageTransparentColor = Color.Magenta;
            vToolSignatureFields.Name = "vToolSignatureFields";
            vToolSignatureFields.Size = new System.Drawing.Size(36, 28);
            vToolSignatureFields.ToolTipText = "Show/Hide List of Signed and Unsigned Signature Fields";
            vToolSignatureFields.Click += new EventHandler(vToolSignatureFields_Click);
            // 
            //vToolSeparator3 
            //
            vToolSeparator3.Name = "vToolSeparator3";
            vToolSeparator3.Size = new System.Drawing.Size(36, 6);
            // 
            //vToolAttachments 
            //
            vToolAttachments.DisplayStyle = ToolStripItemDisplayStyle.Image;
            vToolAttachments.Image = SignTool.Resource1.Attachment;
            vToolAttachments.ImageTransparentColor = Color.Magenta;
            vToolAttachments.Name = "vToolAttachments";
            vToolAttachments.Size = new System.Drawing.Size(36, 28);
            vToolAttachments.ToolTipText = "Show/Hide List of Attachments";
            vToolAttachments.Click += new EventHandler(vToolAttachments_Click);
            // 
            // PDFSigner
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            ClientSize = new Size(720, 427);
            Controls.Add(vTool);
            Controls.Add(hTool);
            Controls.Add(menuStrip1);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MainMenuStrip = menuStrip1;
            Name = "PDFSigner";
            StartPosition = FormStartPosition.CenterScreen;
            WindowState = FormWindowState.Maximized;
            Load += new EventHandler(PDFSigner_Load);
            FormClosing += new FormClosingEventHandler(PDFSigner_FormClosing);
            Resize += new EventHandler(PDFSigner_Resize);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            hTool.ResumeLayout(false);
            hTool.PerformLayout();
            vTool.ResumeLayout(false);
            vTool.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion
    }
}
