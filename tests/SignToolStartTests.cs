/*
 * Builds PDFs with TestPdf.Make, starts the main window and drives it through its private handlers
 * and methods. It checks which menu and toolbar items are enabled, the page combo box and label,
 * the rendered page and the fields placed on it, and the private fields _pdfFile and _openPwd.
 * Answers for the file dialog, the password form or a Yes/No/Cancel box are set up before the
 * handler that raises them. The last test calls Program.Main with four arguments and checks the
 * read-only window and the deletion of its file.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SignTool;
using Xunit;

// The main window's start, open, navigation, zoom and close jobs, run through its own handlers.
[Collection("SignTool")]
public class SignToolStartTests
{
    /// <summary>
    /// Same shorthand as in the signature tests.
    /// </summary>
    static T C<T>(PDFSigner form, string name) => Ui.Get<T>(form, name);

    // Types a path into the file dialog and presses its button.
    static void ChooseFile(string path, string button = "Open") => Ui.Answer(f =>
    {
        // The file dialog is told apart from other forms by its editable drop-down combo box,
        // which takes the file name; any other form gets false.
        var name = Ui.All<ComboBox>(f).FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
        if (name == null) return false;
        name.Text = path;
        Ui.Find<Button>(f, button).PerformClick();
        return true;
    });

    /// <summary>
    /// Answers only SecureForm, the password form; internal so other test classes in the assembly
    /// can use it.
    /// </summary>
    internal static void TypePassword(string password) => Ui.Answer(f =>
    {
        if (!(f is SecureForm)) return false;
        Ui.All<TextBox>(f).First().Text = password;
        Ui.Press(f, "OK");
        return true;
    });

    [Fact]
    public void StartWithNoFileEnablesOnlyOpenRecentAndPreferences()
    {
        Ui.Run(() =>
        {
            var form = TestPdf.Start();
            Assert.True(C<MenuStrip>(form, "menuStrip1").Visible);
            Assert.True(C<ToolStrip>(form, "hTool").Visible && C<ToolStrip>(form, "vTool").Visible);
            Assert.True(C<StatusBar>(form, "StatusBar").Visible);
            // With no file open, only opening, recent files and preferences are usable, and every
            // item that needs a document is disabled; the item name doubles as the assertion
            // message.
            foreach (var item in new[] { "mnuFileOpen", "mnuFileRecentFile", "mnuToolsPreferences", "hToolOpenFile" })
                Assert.True(C<ToolStripItem>(form, item).Enabled, item);
            foreach (var item in new[] { "mnuFileSave", "mnuFileSaveAs", "mnuFileSecureDoc", "mnuFileClose", "mnuFilePrint",
                "mnuFilePrintPreview", "mnuToolsExtractPages", "mnuToolsInsertPages", "hToolSave", "hToolTextBox", "hToolElectronicSignature",
                "hToolDeleteField", "hToolNextPage", "hToolZoomIn", "vToolPrint", "vToolSignatureFields", "vToolAttachments" })
                Assert.False(C<ToolStripItem>(form, item).Enabled, item);
        });
    }

    [Fact]
    public void OpenFromMenuAndToolbarShowsFirstPageWithItsFields()
    {
        string first = TestPdf.Make("three.pdf");
        string second = TestPdf.Make("two.pdf", pages: 2);
        Ui.Run(() =>
        {
            var form = TestPdf.Start();
            ChooseFile(first);
            Ui.Handler(form, "mnuFileOpen_Click");
            var pages = C<ToolStripComboBox>(form, "hToolcmbNavigation");
            // Three pages give the items "1" to "3" and the label "of 3".
            Assert.Equal(new object[] { "1", "2", "3" }, pages.Items.Cast<object>().Select(o => o.ToString()).ToArray());
            Assert.Equal(0, pages.SelectedIndex);
            Assert.Equal("of 3", C<ToolStripLabel>(form, "hToollblPageNo").Text);
            var page = C<PictureBox>(form, "_innerpic");
            Assert.NotNull(page.Image);
            // A text box whose tag ends in ";Name" marks the Name form field placed on page 1.
            Assert.Contains(page.Controls.OfType<TextBox>(), t => t.Tag.ToString().EndsWith(";Name"));

            // Opening a second file from the toolbar replaces the first, and the label follows the
            // new page count.
            ChooseFile(second);
            Ui.Handler(form, "hToolOpenFile_Click");
            Assert.Equal("of 2", C<ToolStripLabel>(form, "hToollblPageNo").Text);
            Assert.True(C<ToolStripItem>(form, "mnuFileClose").Enabled);
        });
    }

    [Fact]
    public void PasswordProtectedPdfAsksForThePasswordAndRefusesAWrongOne()
    {
        string path = TestPdf.Make("secret.pdf", userPassword: "user", ownerPassword: "owner");
        Ui.Run(() =>
        {
            var form = TestPdf.Start();
            ChooseFile(path);
            // The wrong password leads to an error box closed with OK; nothing is opened, so
            // _pdfFile stays null.
            TypePassword("wrong");
            Ui.Click("OK");
            Ui.Handler(form, "mnuFileOpen_Click");
            Assert.Contains(Ui.Seen, s => s.Contains("password is incorrect"));
            Assert.Null(C<string>(form, "_pdfFile"));

            // An empty password is refused; the dialog stays open for the right one.
            ChooseFile(path);
            // A password of one space is refused as empty, then the right one is typed into the
            // same dialog.
            TypePassword(" ");
            Ui.Click("OK");
            TypePassword("user");
            Ui.Handler(form, "mnuFileOpen_Click");
            Assert.Contains(Ui.Seen, s => s.Contains("Password should not be empty."));
            Assert.Equal("of 3", C<ToolStripLabel>(form, "hToollblPageNo").Text);
            // The accepted password is kept in _openPwd.
            Assert.Equal("user", C<string>(form, "_openPwd"));
        });
    }

    [Fact]
    public void PageButtonsComboAndZoomMoveThroughTheDocument()
    {
        string path = TestPdf.Make("nav.pdf", pages: 4);
        Ui.Run(() =>
        {
            var form = TestPdf.Start();
            Ui.Call(form, "OpenPDFFile", path);
            var pages = C<ToolStripComboBox>(form, "hToolcmbNavigation");
            // From page 1, Next gives index 1, and Last gives 3 and disables Next; Previous then
            // First return to 0 and disable Previous.
            Ui.Handler(form, "hToolNextPage_Click");
            Assert.Equal(1, pages.SelectedIndex);
            Ui.Handler(form, "hToolLastPage_Click");
            Assert.Equal(3, pages.SelectedIndex);
            Assert.False(C<ToolStripItem>(form, "hToolNextPage").Enabled);
            Ui.Handler(form, "hToolPreviousPage_Click");
            Assert.Equal(2, pages.SelectedIndex);
            Ui.Handler(form, "hToolFirstPage_Click");
            Assert.Equal(0, pages.SelectedIndex);
            Assert.False(C<ToolStripItem>(form, "hToolPreviousPage").Enabled);
            // Setting the combo box directly also updates the buttons and shows page 3, which has
            // no Name field.
            pages.SelectedIndex = 2;
            Assert.True(C<ToolStripItem>(form, "hToolPreviousPage").Enabled);
            Assert.DoesNotContain(C<PictureBox>(form, "_innerpic").Controls.OfType<TextBox>(), t => t.Tag.ToString().EndsWith(";Name"));

            var zoom = C<ToolStripComboBox>(form, "hToolcmbZoom");
            var page = C<PictureBox>(form, "_innerpic");
            // One zoom-in gives 125% and a wider image; two zoom-outs from there go below the
            // starting width.
            int width = page.Image.Width;
            Ui.Handler(form, "hToolZoomIn_Click");
            Assert.Equal("125%", zoom.Text);
            Assert.True(page.Image.Width > width);
            Ui.Handler(form, "hToolZoomOut_Click");
            Ui.Handler(form, "hToolZoomOut_Click");
            Assert.True(page.Image.Width < width);
            // The zoom item at index 7 must give twice the starting width, within a tolerance of 2
            // pixels.
            zoom.SelectedIndex = 7;
            Assert.Equal(2 * width, page.Image.Width, 2.0);
        });
    }

    [Fact]
    public void CloseAsksToSaveWhenDirtyAndExitCloses()
    {
        string path = TestPdf.Make("dirty.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start();
            Ui.Call(form, "OpenPDFFile", path);
            // SetDirtyFlag marks the document changed so closing asks to save; Cancel keeps it
            // open, and No then closes it without saving.
            Ui.Call(form, "SetDirtyFlag");
            Ui.Click("Cancel");
            Ui.Handler(form, "mnuFileClose_Click");
            Assert.NotNull(C<string>(form, "_pdfFile"));
            Ui.Click("No");
            Ui.Handler(form, "mnuFileClose_Click");
            Assert.Null(C<string>(form, "_pdfFile"));
            // After closing, the page label is back to its PageNo text and Close is disabled
            // again.
            Assert.Equal("PageNo", C<ToolStripLabel>(form, "hToollblPageNo").Text);
            Assert.False(C<ToolStripItem>(form, "mnuFileClose").Enabled);
            Ui.Handler(form, "mnuFileExit_Click");
            // Exit may dispose or just hide the window; either counts as closed.
            Assert.True(form.IsDisposed || !form.Visible);
        });
    }

    [Fact]
    public void FourArgumentCommandLineShowsAReadOnlyWindowAndDeletesTheFile()
    {
        string path = TestPdf.Make("revision.tmp");
        Ui.Run(() =>
        {
            TestPdf.Preferences();
            Ui.Answer(f =>
            {
                if (!(f is PDFSigner)) return false;
                Assert.Equal("Signed version 1", f.Text);
                Assert.Equal("of 3", Ui.Get<ToolStripLabel>(f, "hToollblPageNo").Text);
                Assert.False(Ui.Get<ToolStripItem>(f, "hToolTextBox").Enabled);
                Assert.False(Ui.Get<ToolStripItem>(f, "mnuFileSaveAs").Enabled);
                f.Close();
                return true;
            });
            // Four arguments are the file path, two flags and a caption. The caption replaces the
            // normal title, editing and Save As are off, and the .tmp file is gone once the window
            // closes.
            Ui.Call(typeof(PDFSigner).Assembly.GetType("SignTool.Program"), "Main",
                (object)new[] { path, "TRUE", "TRUE", "Signed version 1" });
        });
        Assert.False(File.Exists(path));
    }
}

/// <summary>
/// The window test classes share the registry, preference files and static fields of one program,
/// so their tests run one at a time.
/// </summary>
[CollectionDefinition("SignTool", DisableParallelization = true)]
public class SignToolCollection { }
