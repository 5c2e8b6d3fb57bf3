/*
 * Each test prepares the state a feature reads: the About registry key under HKEY_LOCAL_MACHINE,
 * the shared CommonData.xml, the popup preference or the static licence flag. It then opens the
 * main window, calls its menu handler, and checks what the dialogs and the status bar show. Dialog
 * answers are set up before the handler that opens the dialog. State changed by a test is restored
 * in finally blocks, and the collection attribute keeps these tests from running alongside the
 * other window tests that share that state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SignTool;
using Xunit;

// The About menu (About, What's New, Introducing, Acquire), the start popup, the status bar and
// the licence check at start, run through the program's own handlers.
[Collection("SignTool")]
public class SignToolAboutTests
{
    /// <summary>
    /// Registry path holding the values the About box reads; tests delete it to get the built-in
    /// defaults and write it to get installed values.
    /// </summary>
    const string AboutKey = @"Software\ixsaLia Signer";

    /// <summary>
    /// Checks that the dialog's text contains every given string, then presses OK to close it.
    /// </summary>
    static void ExpectAbout(params string[] texts) => Ui.Answer(f =>
    {
        foreach (string text in texts) Assert.Contains(text, Ui.Text(f));
        Ui.Find<Button>(f, "OK").PerformClick();
        return true;
    });

    /// <summary>
    /// Expected messages are taken by name from the program's own SignTool.ResourceSigner type, so
    /// they follow the resource text.
    /// </summary>
    static string Resource(string name) => (string)Ui.Get(typeof(PDFSigner).Assembly.GetType("SignTool.ResourceSigner"), name);

    [Fact]
    public void AboutShowsTheInstallersValuesOrTheDefaultsAndTheStatusBarTheCopyright()
    {
        // With throwOnMissingSubKey false, the delete succeeds whether or not an earlier run left
        // the key, so the first About box always shows the defaults.
        Registry.LocalMachine.DeleteSubKeyTree(AboutKey, false);
        Ui.Run(() =>
        {
            var form = TestPdf.Start();
            Assert.Equal("Copyright 2012, Example Vendor, Inc.", Ui.Get<StatusBarPanel>(form, "copyrightpanel").Text.Trim());
            ExpectAbout("ixsaLia Forms Designer 2.2", "Copyright 2012, Example Vendor, Inc.");
            Ui.Handler(form, "mnuAboutAbout_Click");
            // The values are written while the window is open, which shows the About box reads the
            // registry each time it opens, not once at start.
            using (var key = Registry.LocalMachine.CreateSubKey(AboutKey))
            {
                key.SetValue("Product Name", "ixsaLia Signer v2.4");
                key.SetValue("Copyright", "Copyright 2013, Installer");
                key.SetValue("Version", "2.4.1");
                key.SetValue("User Name", "Jane Roe");
                key.SetValue("Company", "Roe Ltd");
            }
            try
            {
                ExpectAbout("ixsaLia Forms Designer 2.4.1", "Copyright 2013, Installer", "Licensed to:", "Jane Roe", "Roe Ltd");
                Ui.Handler(form, "mnuAboutAbout_Click");
            }
            finally { Registry.LocalMachine.DeleteSubKeyTree(AboutKey, false); }
        });
        Assert.Equal(2, Ui.Seen.Count);
    }

    [Fact]
    public void WhatsNewAndIntroducingShowTheShippedDocumentsReadOnly()
    {
        Ui.Run(() =>
        {
            var form = TestPdf.Start();
            foreach (var job in new[] { "mnuAboutWhatsNew_Click:What's New in ixsaLia Forms Designer", "mnuAboutIntro_Click:Introducing ixsaLia Forms Designer" })
            {
                // Neither caption contains a colon, so Split(':') yields exactly the handler name
                // and the caption, which is also the shipped PDF's file name.
                string caption = job.Split(':')[1];
                Ui.Handler(form, job.Split(':')[0]);
                string[] args = Ui.SecondInstance();
                Assert.Equal(new[] { "true", "false", caption }, args.Skip(1));
                Assert.Equal(caption + ".pdf", Path.GetFileName(args[0]));
                Ui.Answer(f =>
                {
                    Assert.Equal(caption, f.Text);
                    Assert.Equal("of 1", Ui.Get<ToolStripLabel>(f, "hToollblPageNo").Text);
                    Assert.False(Ui.Get<ToolStripItem>(f, "hToolTextBox").Enabled);
                    f.Close();
                    return true;
                });
                Ui.Call(typeof(PDFSigner).Assembly.GetType("SignTool.Program"), "Main", (object)args);
                // With false as the second flag, the shipped document stays on disk after its
                // window closes, whereas the signed-revision start with true, true deletes its
                // file.
                Assert.True(File.Exists(args[0]));
            }
        });
    }

    [Fact]
    public void AcquireGivesTheFormsMessagesAndTheLicenceStandInRefusesAWellFormedKey()
    {
        // Removing CommonData.xml from the common application data folder gives every run the same
        // starting state for the licence check.
        File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/ixsaLia Signer/CommonData.xml");
        Ui.Run(() =>
        {
            var form = TestPdf.Start();
            // A message box opened inside an answer would not be answered: the click is posted.
            foreach (string key in new[] { "ABCDE-FGHIJ", "ABCDE-FGHIJ-KLMNO-PQRST-UVW*Y", "abcde-fghij-klmno-pqrst-uvwxy" })
            {
                // The three keys are rejected in turn: for length, for a character outside the
                // allowed set, and, though well formed, by the licence check itself, matching the
                // resource messages expected at the end.
                Ui.Answer(f =>
                {
                    Ui.Get<TextBox>(f, "txtLicenseKey").Text = key;
                    f.BeginInvoke((Action)Ui.Get<Button>(f, "btnUpdate").PerformClick);
                    return true;
                });
                // One OK per key, for the message box that each rejected key raises.
                Ui.Click("OK");
            }
            Ui.Answer(f => { f.Close(); return true; });
            Ui.Handler(form, "mnuAboutRegister_Click");
            // A refused key does not end the program: after the register dialog is closed, the
            // main window is still visible.
            Assert.True(form.Visible);
        });
        // Sixteen characters are the caption and colon in front of each message, so stripping them
        // leaves only the resource text to compare.
        Assert.Equal(new[] { "LicenseKey_MSG_ERR_LENGTH", "LicenseKey_MSG_ERR_INVALID_CHAR", "LicenseKey_MSG_ERR_ixsaLiaSigner" }.Select(Resource),
            Ui.Seen.Where(s => s.StartsWith("ixsaLia Signer: ")).Select(s => s.Substring(16)));
    }

    [Fact]
    public void StartPopupShowsUntilDontShowAgainIsChosen()
    {
        try
        {
            Ui.Run(() =>
            {
                Ui.Answer(f =>
                {
                    if (!(f is frmPopup)) return false;
                    Ui.Find<CheckBox>(f, "Don't show this message again").Checked = true;
                    Ui.Find<Button>(f, "OK").PerformClick();
                    return true;
                });
                // The argument "1" asks for the start popup; choosing not to show it again must
                // then store ShowPopup as "0" in the registry values.
                TestPdf.Preferences("1");
                new PDFSigner().Show();
                Ui.Pump();
                Assert.Equal("0", new UpdateRegistry().GetRegistryValues()["ShowPopup"]);
                // The next start shows none: a popup would be closed here and counted.
                var guard = new System.Windows.Forms.Timer { Interval = 100 };
                guard.Tick += (s, e) => Application.OpenForms.OfType<frmPopup>().ToList().ForEach(p => { Ui.Seen.Add("again"); p.Close(); });
                guard.Start();
                new PDFSigner().Show();
                Ui.Pump();
                guard.Stop();
            });
            // Only the first popup may be seen; the timer adds "again" for any later one, so a
            // single entry proves the choice was kept.
            Assert.Single(Ui.Seen);
        }
        finally { TestPdf.Preferences(); }
    }

    [Fact]
    public void WithALicenceRequiredTheProgramDoesNotStartWithoutOne()
    {
        // _licenseRequired is static, so it is set before the window is built and reset in finally
        // to leave the other tests unaffected.
        PDFSigner._licenseRequired = true;
        try
        {
            Ui.Run(() =>
            {
                TestPdf.Preferences();
                Ui.Click("Close");
                // The form is already disposed when the constructor returns, so no window opens
                // without a licence.
                Assert.True(new PDFSigner().IsDisposed);
            });
            Assert.Contains("Could not find License Key information", Assert.Single(Ui.Seen));
        }
        finally { PDFSigner._licenseRequired = false; }
    }
}
