/*
 * The documents come from Signed, which uses iTextSharp and BouncyCastle to add two empty
 * signature fields to a generated PDF and sign one with the test certificate. It can also append a
 * revision or change a signed byte. Each test opens the file in the main window and works the
 * signature or attachment panel through its handlers, key messages and dialogs. Results are
 * checked on tree nodes, the page combo box, the rendered page bitmap, second-instance arguments
 * and files on disk. The attachment test puts an opener script at the front of PATH and restores
 * PATH afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Pkcs;
using SignTool;
using Xunit;

// The signature field list, signature verification, the view of a signed revision and the
// attachments panel, run through the program's own handlers.
[Collection("SignTool")]
public class SignToolSignatureTests
{
    /// <summary>
    /// Short form of Ui.Get for the main window, used with its field names.
    /// </summary>
    static T C<T>(PDFSigner form, string name) => Ui.Get<T>(form, name);

    // TestPdf.Make's document with a blank signature field Blank1 on page 2 and the field Consent1 on
    // page 1, signed with tests/data/CertFile.pfx; "changed" adds a revision after signing and
    // "corrupt" alters a signed byte (the signing time).
    static string Signed(string kind)
    {
        string plain = TestPdf.Make("plain.pdf");
        var output = new MemoryStream();
        var stamper = new PdfStamper(new PdfReader(plain), output);
        // Each field is given by page number and then its lower-left and upper-right corners in
        // PDF points; both are 200 points wide, from x 100 to 300, so their middle is x 200.
        stamper.AddSignature("Blank1", 2, 100, 500, 300, 560);
        stamper.AddSignature("Consent1", 1, 100, 600, 300, 660);
        // The fields are stamped first; signing then reads that output as a new document.
        stamper.Close();
        var store = new Pkcs12StoreBuilder().Build();
        using (var pfx = File.OpenRead(TestData.File("CertFile.pfx"))) store.Load(pfx, "sigutil".ToCharArray());
        // Picks the first alias with a private key, since a PKCS#12 store can also list entries
        // holding only certificates.
        string alias = store.Aliases.Cast<string>().First(store.IsKeyEntry);
        // The output stream is replaced so the signed bytes are not appended to the earlier
        // stamp's output.
        stamper = PdfStamper.CreateSignature(new PdfReader(output.ToArray()), output = new MemoryStream(), '\0');
        stamper.SignatureAppearance.SetCrypto(store.GetKey(alias).Key,
            store.GetCertificateChain(alias).Select(c => c.Certificate).ToArray(), null, PdfSignatureAppearance.WincerSigned);
        stamper.SignatureAppearance.SetVisibleSignature("Consent1");
        stamper.Close();
        byte[] bytes = output.ToArray();
        if (kind == "changed")
        {
            // The final true opens the stamper in append mode: the change becomes a revision after
            // the signature and the signed bytes stay as they were, which is what gives
            // Valid_Changes rather than Corrupt.
            stamper = new PdfStamper(new PdfReader(bytes), output = new MemoryStream(), '\0', true);
            stamper.AcroFields.SetField("Name", "changed");
            stamper.Close();
            bytes = output.ToArray();
        }
        if (kind == "corrupt")
        {
            // The offset of 6 skips the five marker characters and one more, landing inside the
            // signing time. The byte is swapped between '1' and '2', so it changes whatever it
            // was.
            int date = System.Text.Encoding.ASCII.GetString(bytes).IndexOf("/M(D:") + 6;
            bytes[date] = (byte)(bytes[date] == '1' ? '2' : '1');
        }
        string path = Path.Combine(Path.GetDirectoryName(plain), kind + ".pdf");
        File.WriteAllBytes(path, bytes);
        return path;
    }

    // A key pressed on the control, as the message loop hands it over: PreviewKeyDown first, then
    // the control's own key handling (the tree moves its selection), then the key's release.
    static void Press(Control control, Keys key)
    {
        var down = Message.Create(control.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
        control.PreProcessControlMessage(ref down);
        Ui.Call(control, "WndProc", down);
        Ui.Call(control, "WndProc", Message.Create(control.Handle, 0x101, (IntPtr)key, IntPtr.Zero));
    }

    [Fact]
    public void SignatureListGoesToTheChosenFieldAndArrowKeysSkipTheGroupHeaders()
    {
        string path = Signed("valid");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Ui.Handler(form, "vToolSignatureFields_Click");
            var tree = C<TreeView>(form, "_signatureTreeView");
            var pages = C<ToolStripComboBox>(form, "hToolcmbNavigation");
            // Two group headers, unsigned fields first and signatures second; each field node
            // names its field and its page.
            Assert.Equal(new[] { "Unsigned Signature Fields", "Signatures" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            TreeNode blank = tree.Nodes[0].Nodes[0], signed = tree.Nodes[1].Nodes[0];
            Assert.Equal("Blank1 on Page 2", blank.Text);
            Assert.Equal("Consent1 on Page 1", signed.Text);
            // Under the signed field, the third child offers the signed version and the fourth
            // carries the verification text used by the theory below.
            Assert.Equal("View signed version", signed.Nodes[2].Text);

            // Selecting the blank field moves the page combo box to index 1, page 2 counted from
            // zero.
            tree.SelectedNode = blank;
            Assert.Equal(1, pages.SelectedIndex);
            // SelectField framed the field in red: a column through its middle crosses the frame.
            var page = C<System.Drawing.Bitmap>(form, "_hBMP");
            // The field's middle is x = 200 points; scaling by the image dpi over 72 gives bitmap
            // pixels, so at 96 dpi the column is 200 * 96 / 72 = 266.
            int x = (int)(200 * C<float>(form, "_imageDPI") / 72);
            Assert.Contains(Enumerable.Range(0, page.Height), y => page.GetPixel(x, y).ToArgb() == System.Drawing.Color.Red.ToArgb());

            // Down from the blank field lands on the signed field, not on the Signatures header
            // between them, and expands it; Up skips the header on the way back.
            Press(tree, Keys.Down);
            Assert.Same(signed, tree.SelectedNode);
            Assert.Equal(0, pages.SelectedIndex);
            Assert.True(signed.IsExpanded);
            Press(tree, Keys.Up);
            Assert.Same(blank, tree.SelectedNode);

            // The same handler toggles the panel: a second click collapses it.
            Ui.Handler(form, "vToolSignatureFields_Click");
            Assert.True(C<SplitContainer>(form, "_splitter1").Panel1Collapsed);
        });
    }

    // The result code picks the icon in GetSignatureValidityIcon: 2 Valid, 3 Valid_Changes, 1 Corrupt.
    [Theory]
    [InlineData("valid", 2, "Signature Valid - The document has not been modified")]
    [InlineData("changed", 3, "Signature Valid - The revision of the document that was covered")]
    [InlineData("corrupt", 1, "Signature Invalid")]
    public void SignatureIsShownValidChangedOrCorrupt(string kind, int icon, string result)
    {
        string path = Signed(kind);
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Ui.Handler(form, "vToolSignatureFields_Click");
            // The status text under the signed field starts differently for each kind of document.
            Assert.StartsWith(result, C<TreeView>(form, "_signatureTreeView").Nodes[1].Nodes[0].Nodes[3].Text);
            // Called directly with the field name, VerifySignatureStatus returns the code behind
            // the icon.
            Assert.Equal(icon, Ui.Call(form, "VerifySignatureStatus", "Consent1"));
        });
    }

    [Fact]
    public void ViewSignedVersionOpensThatRevisionReadOnlyAndDeletesItOnClose()
    {
        string path = Signed("changed");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Ui.Handler(form, "vToolSignatureFields_Click");
            var tree = C<TreeView>(form, "_signatureTreeView");
            // Selecting the node starts the second instance at once; both flags are true and the
            // fourth argument is the caption.
            tree.SelectedNode = tree.Nodes[1].Nodes[0].Nodes[2];
            string[] args = Ui.SecondInstance();
            Assert.Equal(new[] { "true", "true" }, args.Skip(1).Take(2));
            string caption = args[3];
            Assert.StartsWith("changed.pdf - ixsaLia Forms Designer, Version: Consent1, Signed by", caption);
            // The extracted file is the revision the signature covers, so iText sees Consent1
            // covering that whole file even though the opened document has a later revision.
            var revision = new PdfReader(args[0]);
            Assert.True(revision.AcroFields.SignatureCoversWholeDocument("Consent1"));
            revision.Close();
            Ui.Answer(f =>
            {
                Assert.Equal(caption, f.Text);
                Assert.False(Ui.Get<ToolStripItem>(f, "hToolTextBox").Enabled);
                f.Close();
                return true;
            });
            Ui.Call(typeof(PDFSigner).Assembly.GetType("SignTool.Program"), "Main", (object)args);
            // Unlike the shipped documents, the revision file is deleted once its read-only window
            // closes.
            Assert.False(File.Exists(args[0]));
        });
    }

    [Fact]
    public void AttachmentsAreAttachedViewedAndDeleted()
    {
        string path = TestPdf.Make("attach.pdf");
        string folder = TestPdf.Folder(), note = Path.Combine(folder, "note.txt"), opened = Path.Combine(folder, "opened");
        File.WriteAllText(note, "hello");
        // The desktop's opener (xdg-open, which View hands the file to under Mono) stands in as a
        // script that notes what it was asked to open.
        File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\necho \"$1\" > '" + opened + ".part'; mv '" + opened + ".part' '" + opened + "'\n");
        // The script must be executable to be found on PATH.
        Process.Start(new ProcessStartInfo("chmod", "+x xdg-open") { WorkingDirectory = folder, UseShellExecute = false }).WaitForExit();
        string searchPath = Environment.GetEnvironmentVariable("PATH");
        // Prepending the folder puts the script ahead of any other opener on PATH; the finally
        // block restores the original value.
        Environment.SetEnvironmentVariable("PATH", folder + ":" + searchPath);
        try
        {
            Ui.Run(() =>
            {
                var form = TestPdf.Start(path);
                Ui.Handler(form, "vToolAttachments_Click");
                var panel = C<SplitContainer>(form, "_splitter1").Panel1;
                var tree = C<TreeView>(form, "_attachTreeView");
                Assert.Equal("Attached Files List", tree.Nodes[0].Text);
                // A fresh document has only the root node, with no attachments under it.
                Assert.Empty(tree.Nodes[0].Nodes);
                Ui.Answer(f =>
                {
                    var name = Ui.All<ComboBox>(f).FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    if (name == null) return false;
                    name.Text = note;
                    Ui.Find<Button>(f, "Open").PerformClick();
                    return true;
                });
                Ui.Find<Button>(panel, "Attach").PerformClick();
                Assert.Equal("note.txt", tree.Nodes[0].Nodes[0].Text);
                // Attaching marks the document as changed, so Save becomes available.
                Assert.True(C<ToolStripItem>(form, "hToolSave").Enabled);
                // Hidden and shown again, the list is read back from the file.
                Ui.Handler(form, "vToolAttachments_Click");
                Ui.Handler(form, "vToolAttachments_Click");
                tree = C<TreeView>(form, "_attachTreeView");
                Button delete = Ui.Find<Button>(panel, "Delete"), view = Ui.Find<Button>(panel, "View");
                // Nothing is selected after the reload, so Delete and View start disabled;
                // selecting the attachment enables both.
                Assert.False(delete.Enabled || view.Enabled);
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                Assert.True(delete.Enabled && view.Enabled);

                view.PerformClick();
                // The script runs as a separate process, so the test polls for the marker up to 50
                // times at 100 ms, five seconds in all.
                for (int i = 0; i < 50 && !File.Exists(opened); i++) Thread.Sleep(100);
                string written = File.ReadAllText(opened).Trim();
                Assert.Equal("note.txt", Path.GetFileName(written));
                // View wrote the attachment to a file still named note.txt in another folder,
                // holding the original text.
                Assert.Equal("hello", File.ReadAllText(written));

                // Yes is set up before Delete for the confirmation it asks; the list stays empty
                // both at once and after the panel reloads from the file.
                Ui.Click("Yes");
                delete.PerformClick();
                Assert.Empty(tree.Nodes[0].Nodes);
                Ui.Handler(form, "vToolAttachments_Click");
                Ui.Handler(form, "vToolAttachments_Click");
                Assert.Empty(C<TreeView>(form, "_attachTreeView").Nodes[0].Nodes);
            });
        }
        finally { Environment.SetEnvironmentVariable("PATH", searchPath); }
        Assert.Equal("ixsaLia Forms Designer: Are you sure you want to delete the selected file?", Ui.Seen.Last());
        Assert.Equal(2, Ui.Seen.Count);
    }
}
