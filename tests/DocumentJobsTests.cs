/*
 * Drives the main window (PDFSigner) through its document jobs: save, secure, print and preview,
 * recent files, preferences, page edits and field-definition export. Each test makes a PDF with
 * TestPdf and opens it inside Ui.Run. Answers for the dialogs a handler will show are registered
 * with Ui.Answer, or Ui.Click for message boxes, before Ui.Handler invokes that handler. Results
 * are read from private controls and fields by name, and written files are reopened with
 * iTextSharp's PdfReader. Printing goes through a PrintController that draws onto bitmaps. Tests
 * that change stored preferences restore them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using SignTool;
using Xunit;

// The main window's document jobs: save, secure, print, recent files, preferences, pages, export.
[Collection("SignTool")]
public class DocumentJobsTests
{
    /// <summary>
    /// Whether the named menu or toolbar item is enabled, which is how the window shows the jobs
    /// the current document allows.
    /// </summary>
    static bool On(PDFSigner form, string item) => Ui.Get<ToolStripItem>(form, item).Enabled;

    /// <summary>
    /// Answers a file dialog, recognised by its editable file-name combo box, by typing the path
    /// and clicking the given button; any other form returns false and is left unanswered here.
    /// </summary>
    static void ChooseFile(string path, string button) => Ui.Answer(f =>
    {
        var name = Ui.All<ComboBox>(f).FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
        if (name == null) return false;
        name.Text = path;
        Ui.Find<Button>(f, button).PerformClick();
        return true;
    });

    // Answers frmPages with the pages and, for Insert and Replace, the other PDF.
    static void ChoosePages(string pages, string pdf = null) => Ui.Answer(f =>
    {
        // Sets the page list and the second PDF's path; the path is cleared when none is given, so
        // text from an earlier answer never carries over.
        if (!(f is frmPages)) return false;
        Ui.Get<TextBox>(f, "txtPages").Text = pages;
        Ui.Get<TextBox>(f, "txtPdfFile").Text = pdf ?? "";
        Ui.Press(f, "OK");
        return true;
    });

    // Draws the printed pages on bitmaps, where a printer would print them.
    class PagePrinter : PrintController
    {
        public readonly List<Bitmap> Pages = new List<Bitmap>();

        /// <summary>
        /// Each page gets a new bitmap the size of the page bounds, and the print document draws
        /// into the Graphics returned here, so Pages ends with one bitmap per printed page.
        /// </summary>
        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            Pages.Add(new Bitmap(e.PageBounds.Width, e.PageBounds.Height));
            return Graphics.FromImage(Pages.Last());
        }
    }

    // Mono prints only where a printer is installed: the "PDF" printer of Debian's cups and
    // printer-driver-cups-pdf, whose scheduler is started here when no printer is found.
    static void PdfPrinter()
    {
        if (PrinterSettings.InstalledPrinters.Count > 0) return;
        // Starts the scheduler, waits a second for it, adds an enabled printer named PDF and makes
        // it the default; WaitForExit keeps printing from starting before the printer exists.
        Process.Start("/bin/sh", "-c \"cupsd; sleep 1; lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null; lpadmin -d PDF\"").WaitForExit();
    }

    // Answers the print dialog: pages from-to (all pages when null), printed by `printer`.
    static void Print(Func<PrintDocument> document, PagePrinter printer, string from = null, string to = null)
    {
        PdfPrinter();
        Ui.Answer(f =>
        {
            if (f.Text != "Print") return false;
            // The controller is attached only once the dialog is up, and `document` is a function,
            // because the preview's PrintDocument exists only after the preview has opened.
            document().PrintController = printer;
            if (from != null)
            {
                Ui.Find<RadioButton>(f, "Pages").Checked = true;
                // The first two text boxes of the dialog are taken as the from and to fields of
                // the page range.
                var range = Ui.All<TextBox>(f).ToList();
                range[0].Text = from;
                range[1].Text = to;
            }
            Ui.Find<Button>(f, "OK").PerformClick();
            return true;
        });
    }

    // Whether a printed page shows something: shrunk, its text leaves grey pixels.
    static bool Drawn(Bitmap page)
    {
        // Shrinks the page to an eighth each way and looks for any pixel with red below 200; a
        // 1700 by 2200 page is scanned as 212 by 275, and a blank white page finds none.
        using (var small = new Bitmap(page, page.Width / 8, page.Height / 8))
            return Enumerable.Range(0, small.Width * small.Height).Any(i => small.GetPixel(i % small.Width, i / small.Width).R < 200);
    }

    // A PDF of Letter pages.
    internal static string Letters(string name, int pages)
    {
        // Text is added per page and NewPage runs only from the second page on, so the file has
        // exactly `pages` Letter pages, whose height tells them apart from the A4 pages of
        // TestPdf.Make.
        string path = Path.Combine(TestPdf.Folder(), name);
        using (var stream = new FileStream(path, FileMode.Create))
        {
            var document = new Document(PageSize.Letter);
            PdfWriter writer = PdfWriter.GetInstance(document, stream);
            document.Open();
            for (int i = 1; i <= pages; i++)
            {
                if (i > 1) document.NewPage();
                document.Add(new Paragraph("Letter " + i));
            }
            document.Close();
        }
        return path;
    }

    /// <summary>
    /// Page heights in points in page order; the length gives the page count, and the values tell
    /// A4 from Letter pages.
    /// </summary>
    static float[] Heights(string path)
    {
        var reader = Read(path);
        var heights = Enumerable.Range(1, reader.NumberOfPages).Select(p => reader.GetPageSize(p).Height).ToArray();
        reader.Close();
        return heights;
    }

    // Answers the folder dialog with `folder`.
    static void ChooseFolder(string folder) => Ui.Answer(f =>
    {
        // Recognises the folder dialog by a private "owner" field holding a FolderBrowserDialog;
        // on forms without that field the ?. yields null, so the pattern fails and false is
        // returned.
        if (!(f.GetType().GetField("owner", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(f) is FolderBrowserDialog dialog)) return false;
        dialog.SelectedPath = folder;
        Ui.Find<Button>(f, "OK").PerformClick();
        return true;
    });

    /// <summary>
    /// The password is passed as UTF-8 bytes; null opens the file without one.
    /// </summary>
    static PdfReader Read(string path, string password = null) =>
        new PdfReader(path, password == null ? null : System.Text.Encoding.UTF8.GetBytes(password));

    [Fact]
    public void SaveWritesTheEditAndSaveAsMakesTheChosenFileTheDocument()
    {
        string path = TestPdf.Make("save.pdf");
        string copy = Path.Combine(Path.GetDirectoryName(path), "copy.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            // The page answer is registered before the delete handler, which asks for it when it
            // runs.
            ChoosePages("3");
            Ui.Handler(form, "mnuToolsDeletePages_Click");
            // Deleting a page marks the document changed, enabling both save commands; saving
            // writes the file and disables them again.
            Assert.True(On(form, "hToolSave") && On(form, "mnuFileSave"));
            Ui.Handler(form, "hToolSave_Click");
            Assert.Equal(2, Heights(path).Length);
            Assert.False(On(form, "hToolSave") || On(form, "mnuFileSave"));

            ChooseFile(copy, "Save");
            Ui.Handler(form, "mnuFileSaveAs_Click");
            Assert.Equal(2, Heights(copy).Length);
            // Save As makes the copy the current document: the title names it and it heads the
            // recent-file list.
            Assert.Equal("copy.pdf - ixsaLia Forms Designer", form.Text);
            Assert.Equal(copy, Ui.Get<ToolStripMenuItem>(form, "mnuFileRecentFile").DropDownItems[0].Tag);
        });
    }

    [Fact]
    public void SecureDocumentKeepsPasswordsAndPermissionsThroughAnEditAndASave()
    {
        string path = TestPdf.Make("secure.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            // No password at all is refused; the dialog stays open for them.
            Ui.Answer(f =>
            {
                if (!(f is SecureDocForm)) return false;
                Ui.Press(f, "OK");
                return true;
            });
            Ui.Click("OK");
            Ui.Answer(f =>
            {
                Ui.Get<TextBox>(f, "txtOpenPassword").Text = "open";
                Ui.Get<TextBox>(f, "txtPermissionsPassword").Text = "owner";
                // These indexes give the permissions checked below: no printing, and page
                // insertion and deletion as the only changes.
                Ui.Get<ComboBox>(f, "cmbPrintingAllowed").SelectedIndex = 0;
                Ui.Get<ComboBox>(f, "cmbChangesAllowed").SelectedIndex = 3;
                Ui.Press(f, "OK");
                return true;
            });
            // Answers the confirmation whose text the next assertion finds.
            Ui.Click("Yes");
            Ui.Handler(form, "mnuFileSecureDoc_Click");
            Assert.Contains(Ui.Seen, s => s.Contains("To apply security, provide only permissions password"));
            // Insertion and deletion of pages, no printing, as SetPermissions reads the bits back: after
            // securing, after an edit, and after opening the saved file with its open password.
            Action check = () =>
            {
                Assert.All(new[] { "mnuToolsDeletePages", "mnuToolsInsertPages" }, item => Assert.True(On(form, item), item));
                Assert.All(new[] { "mnuToolsReplacePages", "mnuToolsExtractPages", "mnuFilePrint", "vToolPrintPreview", "hToolTextBox", "mnuFileSecureDoc" },
                    item => Assert.False(On(form, item), item));
            };
            check();
            ChoosePages("1");
            Ui.Handler(form, "mnuToolsDeletePages_Click");
            check();
            Ui.Handler(form, "mnuFileSave_Click");

            var reader = Read(path, "owner");
            Assert.True(reader.IsEncrypted());
            // Of the three masked bits only assembly is set, so printing and form filling were
            // never granted.
            Assert.Equal(PdfWriter.AllowAssembly, reader.Permissions & (PdfWriter.AllowAssembly | PdfWriter.AllowPrinting | PdfWriter.AllowFillIn));
            reader.Close();
            // Opening without a password throws, so the open password survived the edit and the
            // save.
            Assert.Throws<BadPasswordException>(() => Read(path));

            Ui.Answer(f =>
            {
                if (!(f is SecureForm)) return false;
                Ui.All<TextBox>(f).First().Text = "open";
                Ui.Find<Button>(f, "OK").PerformClick();
                return true;
            });
            // Reopening the encrypted file shows SecureForm, answered above with the open
            // password; two pages remain after deleting page 1.
            Ui.Call(form, "OpenPDFFile", path);
            Assert.Equal("of 2", Ui.Get<ToolStripLabel>(form, "hToollblPageNo").Text);
            check();
        });
    }

    [Fact]
    public void PrintRendersThePagesChosenInThePrintDialog()
    {
        string path = TestPdf.Make("print.pdf", pages: 4);
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            var printer = new PagePrinter();
            // Pages 2 to 3 of 4 are chosen, so exactly two bitmaps come out, and both must show
            // text.
            Print(() => Ui.Get<PrintDocument>(form, "_printDocument"), printer, "2", "3");
            Ui.Handler(form, "vToolPrint_Click");
            Assert.Equal(2, printer.Pages.Count);
            Assert.All(printer.Pages, page => Assert.True(Drawn(page)));
        });
    }

    // A 300 dpi page image holds some 34 MB of native memory. The main window's print and the
    // preview's print let go of each page image once it is printed, so printing eight pages does
    // not keep eight of them.
    [Fact]
    public void PrintLetsGoOfEachPageImageOnceItIsPrinted()
    {
        string path = TestPdf.Make("pages.pdf", pages: 8);
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            var printer = new PagePrinter();
            // Measures how far the process's working set grows while one handler runs.
            Func<string, long> grown = handler =>
            {
                long before = Process.GetCurrentProcess().WorkingSet64;
                Ui.Handler(form, handler);
                return Process.GetCurrentProcess().WorkingSet64 - before;
            };
            Print(() => Ui.Get<PrintDocument>(form, "_printDocument"), printer);
            long printed = grown("vToolPrint_Click");
            Form preview = null;
            Ui.Answer(f =>
            {
                if (!(f is PrintPreviewForm)) return false;
                preview = f;
                // BeginInvoke defers printing until the preview is shown, and closing it
                // afterwards lets the preview handler return.
                f.BeginInvoke((MethodInvoker)(() => { Ui.Handler(f, "hToolPrint_Click"); f.Close(); }));
                return true;
            });
            Print(() => Ui.Get<PrintDocument>(preview, "_printDocument"), printer);
            long previewed = grown("mnuFilePrintPreview_Click");
            // Eight pages from the main window and eight from the preview.
            Assert.Equal(16, printer.Pages.Count);
            // Keeping every 300 dpi image would hold about 8 × 34 MB ≈ 272 MB, above this 200 MB
            // limit; holding one page at a time stays well below it.
            Assert.True(printed < 200000000, "printing 8 pages kept " + printed / 1000000 + " MB");
            Assert.True(previewed < 200000000, "printing 8 pages from the preview kept " + previewed / 1000000 + " MB");
        });
    }

    [Fact]
    public void PrintPreviewPagesThroughTheDocumentAndPrintsItWithItsOwnButton()
    {
        string path = TestPdf.Make("preview.pdf", pages: 3);
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            var printer = new PagePrinter();
            Form preview = null;
            Ui.Answer(f =>
            {
                if (!(f is PrintPreviewForm)) return false;
                preview = f;
                var pages = Ui.Get<ToolStripComboBox>(f, "hToolcmbNavigation");
                Assert.Equal("of 3", Ui.Get<ToolStripLabel>(f, "hToollblPageNo").Text);
                Assert.NotNull(Ui.Get<PictureBox>(f, "_innerpic").Image);
                // Jumping to the last page selects index 2 and disables Next; Previous then steps
                // back to index 1.
                Ui.Handler(f, "hToolLastPage_Click");
                Assert.Equal(2, pages.SelectedIndex);
                Assert.False(Ui.Get<ToolStripItem>(f, "hToolNextPage").Enabled);
                Ui.Handler(f, "hToolPreviousPage_Click");
                Assert.Equal(1, pages.SelectedIndex);
                f.BeginInvoke((MethodInvoker)(() => { Ui.Handler(f, "hToolPrint_Click"); f.Close(); }));
                return true;
            });
            Print(() => Ui.Get<PrintDocument>(preview, "_printDocument"), printer);
            Ui.Handler(form, "mnuFilePrintPreview_Click");
            Assert.Equal(3, printer.Pages.Count);
        });
    }

    [Fact]
    public void RecentFilesListsTheNewestFilesUpToFileMaxOpensOneAndDropsOneThatIsGone()
    {
        string a = TestPdf.Make("a.pdf"), b = TestPdf.Make("b.pdf"), c = TestPdf.Make("c.pdf");
        var registry = new UpdateRegistry();
        var values = registry.GetRegistryValues();
        // FileMax is saved so the finally block can restore it; a limit of 2 means the third file
        // opened pushes the oldest out.
        object fileMax = values["FileMax"];
        values["FileMax"] = 2;
        registry.SetRegistryValues(values);
        try
        {
            Ui.Run(() =>
            {
                var form = TestPdf.Start(a);
                Ui.Call(form, "OpenPDFFile", b);
                Ui.Call(form, "OpenPDFFile", c);
                var recent = Ui.Get<ToolStripMenuItem>(form, "mnuFileRecentFile").DropDownItems;
                // Newest first: c, then b, while a has dropped off the two-item list.
                Assert.Equal(new[] { c, b }, recent.Cast<ToolStripItem>().Select(i => i.Text));
                // Reopening b from the list moves it to the top.
                recent[1].PerformClick();
                Assert.Equal(b, Ui.Get<string>(form, "_orgPDFFile"));
                Assert.Equal(new[] { b, c }, recent.Cast<ToolStripItem>().Select(i => i.Text));

                File.Delete(c);
                // Dismisses the "could not be found" message; the missing file is then removed
                // from the list.
                Ui.Click("OK");
                recent[1].PerformClick();
                Assert.Contains(Ui.Seen, s => s.Contains("could not be found"));
                Assert.Equal(new[] { b }, recent.Cast<ToolStripItem>().Select(i => i.Text));
            });
        }
        finally
        {
            values["FileMax"] = fileMax;
            registry.SetRegistryValues(values);
        }
    }

    [Fact]
    public void PreferencesAreSavedAndTheGridOnThePageFollows()
    {
        string path = TestPdf.Make("grid.pdf");
        var registry = new UpdateRegistry();
        var saved = registry.GetRegistryValues();
        // The stored grid is switched on at size 18 before the window opens, so the first view
        // already draws it.
        registry.SetRegistryValues(new Dictionary<string, object>(saved) { ["GridDisplay"] = "1", ["GridSize"] = "18" });
        try
        {
            Ui.Run(() =>
            {
                var form = TestPdf.Start(path);
                var page = Ui.Get<PictureBox>(form, "_innerpic");
                Func<int> dots = () =>
                {
                    using (var shot = new Bitmap(page.Width, page.Height))
                    {
                        page.DrawToBitmap(shot, new System.Drawing.Rectangle(0, 0, page.Width, page.Height));
                        // Counts non-white pixels across the first 200 pixels of the image's top
                        // row, where the grid dots lie.
                        return Enumerable.Range(0, 200).Count(x => shot.GetPixel(x, 0).R < 250);
                    }
                };
                int before = dots();
                // Grid size 0 is refused, Ui.Click dismisses the message, and the still-open
                // dialog then gets 9.
                Ui.Answer(f =>
                {
                    if (!(f is PreferencesForm)) return false;
                    Ui.Get<CheckBox>(f, "chkGridDisplay").Checked = true;
                    Ui.Get<TextBox>(f, "txtGridSize").Text = "0";
                    Ui.Get<TextBox>(f, "txtPrefix").Text = "Sig";
                    Ui.Get<CheckBox>(f, "chkShowPopup").Checked = false;
                    Ui.Get<TextBox>(f, "txtFileMax").Text = "3";
                    Ui.Press(f, "OK");
                    return true;
                });
                Ui.Click("OK");
                Ui.Answer(f =>
                {
                    Ui.Get<TextBox>(f, "txtGridSize").Text = "9";
                    Ui.Press(f, "OK");
                    return true;
                });
                Ui.Handler(form, "mnuToolsPreferences_Click");
                Assert.Contains(Ui.Seen, s => s.Contains("Grid size should be a whole number greater than 0."));
                var values = new UpdateRegistry().GetRegistryValues();
                // Stored values, booleans as 1 and 0: grid on, size 9, prefix Sig, popup off,
                // three recent files.
                Assert.Equal("1 9 Sig 0 3", string.Join(" ", new[] { "GridDisplay", "GridSize", "SignatureFieldNamePrefix", "ShowPopup", "FileMax" }.Select(k => values[k])));
                // A dot every GridSize points, at the page's DPI, along the top edge: the stored
                // grid from the start, the new one after OK.
                Func<int, int> expected = size => { int cell = (int)(size * Ui.Get<float>(form, "_imageDPI") / 72); return (200 + cell - 1) / cell; };
                Assert.Equal(expected(18), before);
                Assert.Equal(expected(9), dots());
            });
        }
        finally
        {
            registry.SetRegistryValues(saved);
        }
    }

    [Fact]
    public void ManipulatePagesChangesTheDocumentAndTheViewFollows()
    {
        string path = TestPdf.Make("pages.pdf", pages: 4);
        string letters = Letters("letters.pdf", 2);
        string extracted = Path.Combine(Path.GetDirectoryName(path), "extracted.pdf");
        float a4 = PageSize.A4.Height, letter = PageSize.Letter.Height;
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            var pages = Ui.Get<ToolStripComboBox>(form, "hToolcmbNavigation");
            // The view starts on page 4, so the delete also tests how the view moves.
            pages.SelectedIndex = 3;
            // Range 2-5 is refused for a 4-page document; after OK dismisses the message, 2-3 is
            // entered.
            ChoosePages("2-5");
            Ui.Click("OK");
            ChoosePages("2-3");
            Ui.Handler(form, "mnuToolsDeletePages_Click");
            Assert.Contains(Ui.Seen, s => s.Contains("Please enter pages from 1 to 4"));
            // Two pages are left and the view stays on the old page 4, now page 2 (index 1).
            Assert.Equal("of 2", Ui.Get<ToolStripLabel>(form, "hToollblPageNo").Text);
            Assert.Equal(1, pages.SelectedIndex);

            ChoosePages("1", letters);
            Ui.Handler(form, "mnuToolsInsertPages_Click");
            ChoosePages("4", letters);
            Ui.Handler(form, "mnuToolsReplacePages_Click");
            // Edits go to the working copy in _pdfFile; heights show the A4 page plus three Letter
            // pages.
            string working = Ui.Get<string>(form, "_pdfFile");
            Assert.Equal(new[] { a4, letter, letter, letter }, Heights(working));
            Assert.Equal(4, pages.Items.Count);
            Assert.Equal("of 4", Ui.Get<ToolStripLabel>(form, "hToollblPageNo").Text);
            var image = Ui.Get<PictureBox>(form, "_innerpic").Image;
            // The shown page image keeps the Letter aspect ratio to two decimals.
            Assert.Equal(PageSize.Letter.Width / letter, image.Width / (float)image.Height, 2);

            ChoosePages("1,3");
            ChooseFile(extracted, "Save");
            Ui.Click("OK");
            // The page answer, then the Save dialog, then the success message, in the order the
            // handler shows them.
            Ui.Handler(form, "mnuToolsExtractPages_Click");
            Assert.Equal(new[] { a4, letter }, Heights(extracted));
            // Extracting writes a new file and leaves all four pages in the working copy.
            Assert.Equal(4, Heights(working).Length);
        });
    }

    [Fact]
    public void ExportFieldDefinitionDataWritesTheXmlNamedAfterThePdfInTheChosenFolder()
    {
        // A form with a text field and no signature field.
        string path = TestPdf.Make("fields.pdf");
        string folder = TestPdf.Folder();
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Assert.True(On(form, "mnuToolsExportMetaData"));
            // The folder dialog gets the test folder, and Ui.Click dismisses the success message.
            ChooseFolder(folder);
            Ui.Click("OK");
            Ui.Handler(form, "mnuToolsExportMetaData_Click");
            Assert.Contains(Ui.Seen, s => s.Contains("exported successfully"));
        });
        // The XML takes the PDF's base name, in the chosen folder.
        string xml = File.ReadAllText(Path.Combine(folder, "fields.xml"));
        Assert.Contains("Name", xml);
    }

    [Fact]
    public void ExportFieldDefinitionDataOfASecuredFormWithoutPageModesOrButtonStates()
    {
        // Signature field "Every" on all pages and locking all fields, then "Plain" on page 2 without
        // a page mode; a radio button (after a checked one) and a check box without an appearance
        // state; an open password.
        string path = TestPdf.Make("states.pdf");
        string folder = TestPdf.Folder();
        var output = new MemoryStream();
        var stamper = new PdfStamper(new PdfReader(path), output);
        // The file gets an open password, an owner password, printing as its only permission and
        // 128-bit encryption.
        stamper.SetEncryption(System.Text.Encoding.UTF8.GetBytes("open"), System.Text.Encoding.UTF8.GetBytes("owner"), PdfWriter.AllowPrinting, PdfWriter.STRENGTH128BITS);
        var w = stamper.Writer;
        for (int page = 1; page <= 2; page++)
        {
            var sign = PdfFormField.CreateSignature(w);
            sign.SetWidget(new iTextSharp.text.Rectangle(300, 600, 450, 640), PdfAnnotation.HIGHLIGHT_INVERT);
            sign.FieldName = page == 1 ? "Every" : "Plain";
            // Only the first signature field gets a Pages entry with PageMode AllPages and a Lock
            // with action All.
            if (page == 1)
            {
                var pages = new PdfDictionary();
                pages.Put(new PdfName("PageMode"), new PdfName("AllPages"));
                sign.Put(PdfName.PAGES, pages);
                var lockAll = new PdfDictionary(new PdfName("SigFieldLock"));
                lockAll.Put(PdfName.ACTION, new PdfName("All"));
                sign.Put(PdfName.LOCK, lockAll);
            }
            stamper.AddAnnotation(sign, page);
        }
        var radio = new RadioCheckField(w, new iTextSharp.text.Rectangle(100, 600, 115, 615), "Pick", "One");
        var group = radio.GetRadioGroup(true, false);
        var button = radio.RadioField;
        // Removing the appearance state leaves this radio button with none; a checked sibling is
        // added before it.
        button.Remove(PdfName.AS);
        group.AddKid(new RadioCheckField(w, new iTextSharp.text.Rectangle(130, 600, 145, 615), "Pick", "Two") { Checked = true }.RadioField);
        group.AddKid(button);
        stamper.AddAnnotation(group, 1);
        var tick = new RadioCheckField(w, new iTextSharp.text.Rectangle(100, 650, 115, 665), "Tick", "Yes").CheckField;
        // The check box also loses its appearance state.
        tick.Remove(PdfName.AS);
        stamper.AddAnnotation(tick, 1);
        stamper.Close();
        File.WriteAllBytes(path, output.ToArray());
        Ui.Run(() =>
        {
            // Supplies the open password the file asks for when the window opens it.
            SignToolStartTests.TypePassword("open");
            var form = TestPdf.Start(path);
            ChooseFolder(folder);
            Ui.Click("OK");
            Ui.Handler(form, "mnuToolsExportMetaData_Click");
            Assert.Contains(Ui.Seen, s => s.Contains("exported successfully"));
        });
        // Field elements with children are grouped by FieldName; when a name occurs more than
        // once, the last entry is kept.
        var fields = System.Xml.Linq.XDocument.Load(Path.Combine(folder, "states.xml")).Descendants().Where(e => e.Name.LocalName == "Field" && e.HasElements)
            .GroupBy(e => e.Elements().First(c => c.Name.LocalName == "FieldName").Value).ToDictionary(g => g.Key, g => g.Last());
        string Value(string field, string element) => fields[field].Descendants().First(c => c.Name.LocalName == element).Value;
        // AllPages exports as page ALL and the all-fields lock as action "*"; the plain field
        // keeps its page, 2.
        Assert.Equal("ALL", Value("Every", "PageNo"));
        Assert.Equal("*", Value("Every", "Action"));
        Assert.Equal("2", Value("Plain", "PageNo"));
        // Buttons without an appearance state export an empty ButtonChecked.
        Assert.Equal("", Value("Pick", "ButtonChecked"));
        Assert.Equal("", Value("Tick", "ButtonChecked"));
    }
}
