using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using SignTool;
using Xunit;

// The form-field jobs: a tool from the toolbar, a drag on the page, the field's dialog, then the
// fields the saved PDF holds.
[Collection("SignTool")]
public class FieldTests
{
    // TestPdf.Make's PDF with one field of each further type on page 1: check box "Tick", radio
    // group "Pick", list "Fruit" and combo "City" (display texts with export values), and the
    // blank signature field "Approve"; with `seal`, also the locked blank signature field "Seal".
    static string AllTypes(string name, bool seal = false)
    {
        string path = TestPdf.Make(name);
        var reader = new PdfReader(path);
        var output = new MemoryStream();
        var stamper = new PdfStamper(reader, output);
        var w = stamper.Writer;
        stamper.AddAnnotation(new RadioCheckField(w, new iTextSharp.text.Rectangle(100, 650, 115, 665), "Tick", "Yes").CheckField, 1);
        var radio = new RadioCheckField(w, new iTextSharp.text.Rectangle(100, 600, 115, 615), "Pick", "One");
        var group = radio.GetRadioGroup(true, false);
        group.AddKid(radio.RadioField);
        stamper.AddAnnotation(group, 1);
        var list = new TextField(w, new iTextSharp.text.Rectangle(100, 500, 200, 560), "Fruit") { Choices = new[] { "Apple", "Pear" }, ChoiceExports = new[] { "A", "P" } };
        stamper.AddAnnotation(list.GetListField(), 1);
        var combo = new TextField(w, new iTextSharp.text.Rectangle(300, 500, 400, 520), "City") { Choices = new[] { "Oslo", "Rome" }, ChoiceExports = new[] { "O", "R" } };
        stamper.AddAnnotation(combo.GetComboField(), 1);
        var sign = PdfFormField.CreateSignature(w);
        sign.SetWidget(new iTextSharp.text.Rectangle(300, 600, 450, 640), PdfAnnotation.HIGHLIGHT_INVERT);
        sign.FieldName = "Approve";
        stamper.AddAnnotation(sign, 1);
        if (seal)
        {
            var locked = PdfFormField.CreateSignature(w);
            locked.SetWidget(new iTextSharp.text.Rectangle(300, 400, 450, 440), PdfAnnotation.HIGHLIGHT_INVERT);
            locked.FieldName = "Seal";
            locked.Flags = PdfAnnotation.FLAGS_LOCKED;
            stamper.AddAnnotation(locked, 1);
        }
        stamper.Close();
        File.WriteAllBytes(path, output.ToArray());
        return path;
    }

    // TestPdf.Make's PDF as another tool may write it: page 1 cropped by 20 pt on the left and 30
    // pt at the top, with a lone radio field "Pick" (field and widget in one dictionary, "One").
    static string LoneRadio(string name)
    {
        string path = TestPdf.Make(name);
        var reader = new PdfReader(path);
        var output = new MemoryStream();
        var stamper = new PdfStamper(reader, output);
        reader.GetPageN(1).Put(PdfName.Cropbox, new PdfRectangle(20, 30, 575, 812));
        var pick = new RadioCheckField(stamper.Writer, new iTextSharp.text.Rectangle(100, 600, 115, 615), "Pick", "One").CheckField;
        pick.SetFieldFlags(PdfFormField.FF_RADIO);
        stamper.AddAnnotation(pick, 1);
        stamper.Close();
        File.WriteAllBytes(path, output.ToArray());
        return path;
    }

    // Signs the blank signature field `field` with tests/data/CertFile.pfx.
    static void Sign(string path, string field)
    {
        var store = new Org.BouncyCastle.Pkcs.Pkcs12StoreBuilder().Build();
        using (var pfx = File.OpenRead(TestData.File("CertFile.pfx"))) store.Load(pfx, "sigutil".ToCharArray());
        string alias = store.Aliases.First(a => store.IsKeyEntry(a));
        var reader = new PdfReader(path);
        var output = new MemoryStream();
        var stamper = PdfStamper.CreateSignature(reader, output, '\0');
        stamper.SignatureAppearance.SetCrypto(store.GetKey(alias).Key, store.GetCertificateChain(alias).Select(c => c.Certificate).ToArray(), null, PdfSignatureAppearance.WincerSigned);
        stamper.SignatureAppearance.SetVisibleSignature(field);
        stamper.Close();
        File.WriteAllBytes(path, output.ToArray());
    }

    static PictureBox Page(PDFSigner form) => Ui.Get<PictureBox>(form, "_innerpic");

    // The overlay of a field on the page shown.
    static Control Overlay(PDFSigner form, string field) => Page(form).Controls.Cast<Control>().First(c => c.Tag != null && c.Tag.ToString().EndsWith(";" + field));

    // Right-clicks a control and picks an item of the context menu it shows; the menu is closed
    // by then (Mono leaves it open, catching the next right-click, unless the program closes it).
    static void Menu(PDFSigner form, Control c, string item, string menu = "_contextProperties", int x = 5, int y = 5)
    {
        Ui.Call(c, "OnMouseDown", At(x, y, MouseButtons.Right));
        var strip = Ui.Get<ContextMenuStrip>(form, menu);
        Assert.True(strip.Visible);
        // As a click on the item does (Mono's PerformClick raises only the item's own Click).
        Ui.Call(strip, "OnItemClicked", new ToolStripItemClickedEventArgs(strip.Items.Cast<ToolStripItem>().First(i => i.Text == item && i.Visible)));
        Assert.False(strip.Visible);
    }

    static MouseEventArgs At(int x, int y, MouseButtons button = MouseButtons.Left) => new MouseEventArgs(button, 1, x, y, 0);

    // Picks a tool and drags a rectangle on the page (pixels at 100 %).
    static void Drag(PDFSigner form, string tool, int x1, int y1, int x2, int y2)
    {
        Ui.Handler(form, tool);
        Ui.Call(form, "innerpic_MouseDown", Page(form), At(x1, y1));
        Ui.Call(form, "innerpic_MouseMove", Page(form), At(x2, y2));
        Ui.Call(form, "innerpic_MouseUp", Page(form), At(x2, y2));
    }

    // Answers the next dialog of type T: `fill` sets its controls, then `button` is pressed.
    static void Dialog<T>(Action<T> fill, string button = "OK") where T : Form => Ui.Answer(f =>
    {
        if (!(f is T)) return false;
        fill((T)f);
        Ui.Press(f, button);
        return true;
    });

    static void Type(Form f, string control, string text) => Ui.Get<Control>(f, control).Text = text;

    // Types each item into the list or combo dialog, Add after each, then selects one.
    static void Items(Form f, int selected, params string[] items)
    {
        var item = Ui.Get<TextBox>(f, "txtItem");
        var add = Ui.Get<Button>(f, "btnItemAdd");
        ((TabControl)add.Parent.Parent).SelectedTab = (TabPage)add.Parent;
        foreach (string text in items)
        {
            item.Text = text;
            Ui.Call(f, "txtItem_KeyUp", item, new KeyEventArgs(Keys.End));
            add.PerformClick();
        }
        Ui.Get<ListBox>(f, "lstItems").SelectedIndex = selected;
    }

    static AcroFields Fields(string path) => new PdfReader(path).AcroFields;

    [Fact]
    public void TextFieldIsDrawnNamedAndWritten()
    {
        string path = TestPdf.Make("text.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            // An empty name is refused; the dialog stays open with the rest of the entry.
            Dialog<frmTextFieldProp>(f => { Type(f, "txtName", " "); Type(f, "txtTooltip", "Your city"); });
            Ui.Click("OK");
            Dialog<frmTextFieldProp>(f => Type(f, "txtName", "City"));
            Drag(form, "hToolTextBox_Click", 100, 200, 300, 232);
            Assert.Contains(Ui.Seen, s => s.Contains("Text Field name should not be empty."));
            Assert.Contains(Page(form).Controls.OfType<TextBox>(), t => t.Tag.ToString().EndsWith(";City"));
            Ui.Handler(form, "hToolSave_Click");
        });
        var fields = Fields(path);
        Assert.Equal(AcroFields.FIELD_TYPE_TEXT, fields.GetFieldType("City"));
        Assert.Equal(new float[] { 1, 75, 842 - 174, 225, 842 - 150 }, fields.GetFieldPositions("City"));
        Assert.Equal("Your city", fields.GetFieldItem("City").GetMerged(0).GetAsString(PdfName.TU).ToUnicodeString());
    }

    // A clone of "Name" while the field has a default and no value: the field gets both widgets.
    [Fact]
    public void TextFieldCloneOfAFieldWithADefaultAndNoValue()
    {
        string path = TestPdf.Make("clone.pdf");
        var output = new MemoryStream();
        var stamper = new PdfStamper(new PdfReader(path), output);
        var name = stamper.AcroFields.GetFieldItem("Name").GetValue(0);
        name.Put(PdfName.DV, new PdfString("Ann"));
        name.Remove(PdfName.V);
        stamper.Close();
        File.WriteAllBytes(path, output.ToArray());
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Dialog<frmTextFieldProp>(f => Type(f, "txtName", "Name"));
            Ui.Click("Continue");
            Drag(form, "hToolTextBox_Click", 100, 300, 300, 332);
            Ui.Handler(form, "hToolSave_Click");
        });
        Assert.Equal(2, Fields(path).GetFieldItem("Name").Size);
    }

    [Fact]
    public void RadioButtonAloneAndAGroupPlacedWithRadioButtonGroup()
    {
        string path = TestPdf.Make("radio.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Dialog<frmRadioButtonProp>(f => Type(f, "txtName", "Single"));
            Drag(form, "hToolRadioButton_Click", 100, 200, 120, 224);

            Dialog<frmRadioButtonProp>(f =>
            {
                Type(f, "txtName", "Size");
                Type(f, "txtExportValue", "Small");
            }, "Add...");
            Dialog<RadioButtonGroup>(g =>
            {
                Ui.Get<ComboBox>(g, "cmbDirection").SelectedItem = "Right";
                Type(g, "txtDistance", "10");
                Type(g, "txtExportValue", "Large");
                Ui.Get<CheckBox>(g, "chkDefault").Checked = true;
            });
            Dialog<frmRadioButtonProp>(f => { });
            Drag(form, "hToolRadioButton_Click", 100, 300, 120, 320);
            Assert.Equal(3, Page(form).Controls.OfType<RadioButton>().Count());
            Ui.Handler(form, "hToolSave_Click");
        });
        var fields = Fields(path);
        Assert.Equal(AcroFields.FIELD_TYPE_RADIOBUTTON, fields.GetFieldType("Single"));
        Assert.Equal(new float[] { 1, 75, 842 - 240, 90, 842 - 225, 1, 100, 842 - 240, 115, 842 - 225 }, fields.GetFieldPositions("Size"));
        Assert.Equal(new[] { "Large", "Off", "Small" }, fields.GetAppearanceStates("Size").OrderBy(s => s).ToArray());
        Assert.Equal("Large", fields.GetField("Size"));

        // Two buttons, the first checked, join a lone radio field on a cropped page: placed as
        // drawn (75, 225) pt and 25 pt right of it, inside the crop, and the checked one is the value.
        path = LoneRadio("lone.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Dialog<frmRadioButtonProp>(f =>
            {
                Type(f, "txtName", "Pick");
                Type(f, "txtExportValue", "Two");
                Ui.Get<CheckBox>(f, "chkDefault").Checked = true;
            }, "Add...");
            Dialog<RadioButtonGroup>(g =>
            {
                Ui.Get<ComboBox>(g, "cmbDirection").SelectedItem = "Right";
                Type(g, "txtDistance", "10");
                Type(g, "txtExportValue", "Three");
            });
            Dialog<frmRadioButtonProp>(f => { });
            Ui.Click("Continue");
            Drag(form, "hToolRadioButton_Click", 100, 300, 120, 320);
            Ui.Handler(form, "hToolSave_Click");
        });
        fields = Fields(path);
        Assert.Equal(new float[] { 1, 100, 600, 115, 615, 1, 95, 842 - 270, 110, 842 - 255, 1, 120, 842 - 270, 135, 842 - 255 }, fields.GetFieldPositions("Pick"));
        Assert.Equal("Two", fields.GetField("Pick"));
    }

    // Under a culture whose decimal separator is a comma, the PDF's numbers keep their dot: the
    // colour and 9.5 pt size of existing fields, an ink annotation's box, the colour written for
    // new fields, and a radio group's distance typed with a dot (a malformed one is refused).
    [Fact]
    public void FieldsUnderACommaCultureKeepThePdfsDotDecimals()
    {
        string path = AllTypes("culture.pdf");
        var reader = new PdfReader(path);
        var output = new MemoryStream();
        var stamper = new PdfStamper(reader, output);
        foreach (string name in new[] { "Name", "Fruit", "City" })
            stamper.AcroFields.GetFieldItem(name).GetWidget(0).Put(PdfName.DA, new PdfString("/Helv 9.5 Tf 0 0.5 1 rg"));
        stamper.AcroFields.GetFieldItem("Name").GetWidget(0).Put(PdfName.RECT, new PdfRectangle(100.5f, 700.5f, 300.5f, 730.5f));
        stamper.AcroFields.GetFieldItem("Fruit").GetWidget(0).Put(PdfName.RECT, new PdfRectangle(100.5f, 500.5f, 200.5f, 560.5f));
        stamper.AddAnnotation(PdfAnnotation.CreateInk(stamper.Writer, new iTextSharp.text.Rectangle(100.5f, 200.5f, 150.5f, 250.5f), "", new[] { new float[] { 110, 210, 140, 240 } }), 1);
        stamper.Close();
        File.WriteAllBytes(path, output.ToArray());
        int blue = System.Drawing.Color.FromArgb(0, 128, 255).ToArgb();
        Ui.Run(() =>
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var form = TestPdf.Start(path);
            foreach (string name in new[] { "Name", "Fruit", "City" })
            {
                Assert.Equal(blue, Overlay(form, name).ForeColor.ToArgb());
                Assert.Equal(9.5f, Overlay(form, name).Font.Size);
            }
            // A click at (120, 220) pt finds the ink annotation and keeps its box.
            Ui.Call(form, "innerpic_MouseDown", Page(form), At(160, 829));
            Assert.Equal(100.5f, Ui.Get<float>(form, "_posX0"));
            Dialog<frmComboBoxProp>(f => Assert.Equal(blue, Ui.Get<TextBox>(f, "txtColor").BackColor.ToArgb()));
            Menu(form, Overlay(form, "City"), "Properties");

            Dialog<frmTextFieldProp>(f => { Type(f, "txtName", "Street"); Ui.Get<TextBox>(f, "txtColor").BackColor = System.Drawing.Color.FromArgb(blue); });
            Drag(form, "hToolTextBox_Click", 100, 100, 300, 132);
            Dialog<frmListBoxProp>(f => { Type(f, "txtName", "Colours"); Items(f, 0, "Red"); Ui.Get<TextBox>(f, "txtColor").BackColor = System.Drawing.Color.FromArgb(blue); });
            Drag(form, "hToolListBox_Click", 500, 100, 600, 160);
            Dialog<frmComboBoxProp>(f => { Type(f, "txtName", "Town"); Items(f, 0, "Bonn"); Ui.Get<TextBox>(f, "txtColor").BackColor = System.Drawing.Color.FromArgb(blue); });
            Drag(form, "hToolComboBox_Click", 500, 200, 600, 220);

            Dialog<frmRadioButtonProp>(f => { Type(f, "txtName", "Size"); Type(f, "txtExportValue", "Small"); }, "Add...");
            Dialog<RadioButtonGroup>(g =>
            {
                Ui.Get<ComboBox>(g, "cmbDirection").SelectedItem = "Right";
                Type(g, "txtDistance", "1..5");
                Type(g, "txtExportValue", "Large");
            });
            Ui.Click("OK");
            Dialog<RadioButtonGroup>(g => Type(g, "txtDistance", "10.5"));
            Dialog<frmRadioButtonProp>(f => { });
            Drag(form, "hToolRadioButton_Click", 100, 300, 120, 320);
            Assert.Contains(Ui.Seen, s => s.Contains("unable to complete this operation"));
            // Clones of the text field and the list, whose widget Rects have dot decimals.
            Dialog<frmTextFieldProp>(f => Type(f, "txtName", "Name"));
            Ui.Click("Continue");
            Drag(form, "hToolTextBox_Click", 100, 400, 300, 432);
            Menu(form, Overlay(form, "Fruit"), "Copy");
            Dialog<frmListBoxProp>(f => Type(f, "txtName", "Fruit"));
            Ui.Click("Continue");
            Menu(form, Page(form), "Paste", x: 150, y: 600);
            Ui.Handler(form, "hToolSave_Click");
            Thread.CurrentThread.CurrentCulture = culture;
        });
        var fields = Fields(path);
        // The old widget's new appearance is as wide as its Rect (100.5 read as 1005 made it tenfold).
        foreach (string name in new[] { "Name", "Fruit" })
        {
            PdfDictionary widget = fields.GetFieldItem(name).GetWidget(0);
            PdfArray rect = widget.GetAsArray(PdfName.RECT), box = widget.GetAsDict(PdfName.AP).GetAsStream(PdfName.N).GetAsArray(PdfName.Bbox);
            Assert.Equal(rect.GetAsNumber(2).FloatValue - rect.GetAsNumber(0).FloatValue, box.GetAsNumber(2).FloatValue - box.GetAsNumber(0).FloatValue, 1);
        }
        foreach (string name in new[] { "Street", "Colours", "Town" })
            Assert.Contains("0 0.5019608 1 rg", fields.GetFieldItem(name).GetMerged(0).GetAsString(PdfName.DA).ToUnicodeString());
        Assert.Equal(new float[] { 1, 75, 842 - 240, 90, 842 - 225, 1, 100, 842 - 240, 115, 842 - 225 }, fields.GetFieldPositions("Size"));
    }

    // frmCheckBoxProp makes one box; a group is a further box drawn under the same name (the
    // dialog asks whether it is to be a clone of the existing field).
    [Fact]
    public void CheckBoxAloneAndAGroupOfTwo()
    {
        string path = TestPdf.Make("check.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Dialog<frmCheckBoxProp>(f => { Type(f, "txtName", "Agree"); Type(f, "txtExportValue", "Sure"); Ui.Get<CheckBox>(f, "chkDefault").Checked = true; });
            Drag(form, "hToolCheckBox_Click", 100, 200, 120, 220);
            Dialog<frmCheckBoxProp>(f => { Type(f, "txtName", "Agree"); Type(f, "txtExportValue", "Sure"); });
            Ui.Click("Continue");
            Drag(form, "hToolCheckBox_Click", 100, 240, 120, 260);
            Dialog<frmCheckBoxProp>(f => Type(f, "txtName", "Other"));
            Drag(form, "hToolCheckBox_Click", 200, 200, 220, 220);
            Assert.Equal(3, Page(form).Controls.OfType<CheckBox>().Count());
            Ui.Handler(form, "hToolSave_Click");
        });
        var fields = Fields(path);
        Assert.Equal(new float[] { 1, 75, 842 - 165, 90, 842 - 150, 1, 75, 842 - 195, 90, 842 - 180 }, fields.GetFieldPositions("Agree"));
        Assert.Equal("Sure", fields.GetField("Agree"));
        Assert.Equal(AcroFields.FIELD_TYPE_CHECKBOX, fields.GetFieldType("Other"));

        // A checked box without an export value joins the combined check box "Tick" (field and
        // widget in one dictionary, on state Yes): the value and both boxes are Yes.
        path = AllTypes("tick.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Dialog<frmCheckBoxProp>(f => { Type(f, "txtName", "Tick"); Ui.Get<CheckBox>(f, "chkDefault").Checked = true; });
            Ui.Click("Continue");
            Drag(form, "hToolCheckBox_Click", 300, 200, 320, 220);
            Ui.Handler(form, "hToolSave_Click");
        });
        var tick = Fields(path).GetFieldItem("Tick");
        Assert.Equal("/Yes", tick.GetMerged(0).Get(PdfName.V).ToString());
        Assert.Equal(new[] { "/Yes", "/Yes" }, new[] { 0, 1 }.Select(i => tick.GetWidget(i).Get(PdfName.AS).ToString()));
    }

    [Fact]
    public void ListBoxAndComboBoxWithItemsAndSelection()
    {
        string path = TestPdf.Make("choice.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Dialog<frmListBoxProp>(f => { Type(f, "txtName", "Colours"); Items(f, 1, "Red", "Green", "Blue"); });
            Drag(form, "hToolListBox_Click", 100, 200, 200, 260);
            Dialog<frmComboBoxProp>(f => { Type(f, "txtName", "Town"); Items(f, 2, "Oslo", "Rome", "Bern"); Ui.Get<CheckBox>(f, "chkEnterText").Checked = true; });
            Drag(form, "hToolComboBox_Click", 300, 200, 400, 220);
            Assert.Single(Page(form).Controls.OfType<ListBox>());
            Assert.Single(Page(form).Controls.OfType<ixsaLiaCombo>());
            Ui.Handler(form, "hToolSave_Click");
        });
        var fields = Fields(path);
        Assert.Equal(AcroFields.FIELD_TYPE_LIST, fields.GetFieldType("Colours"));
        Assert.Equal(new[] { "Red", "Green", "Blue" }, fields.GetListOptionDisplay("Colours"));
        Assert.Equal("Green", fields.GetField("Colours"));
        Assert.Equal(AcroFields.FIELD_TYPE_COMBO, fields.GetFieldType("Town"));
        Assert.Equal(new[] { "Oslo", "Rome", "Bern" }, fields.GetListOptionExport("Town"));
        Assert.Equal("Bern", fields.GetField("Town"));
        Assert.Equal(new float[] { 1, 225, 842 - 165, 300, 842 - 150 }, fields.GetFieldPositions("Town"));
    }

    // A list or combo box pasted under the name of the field it was copied from joins that field
    // and keeps its export values.
    [Fact]
    public void ListAndComboPastedAsClonesKeepTheirExportValues()
    {
        string path = AllTypes("choiceclones.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Menu(form, Overlay(form, "Fruit"), "Copy");
            Dialog<frmListBoxProp>(f => Type(f, "txtName", "Fruit"));
            Ui.Click("Continue");
            Menu(form, Page(form), "Paste", x: 150, y: 600);
            Menu(form, Overlay(form, "City"), "Copy");
            Dialog<frmComboBoxProp>(f => Type(f, "txtName", "City"));
            Ui.Click("Continue");
            Menu(form, Page(form), "Paste", x: 150, y: 700);
            Ui.Handler(form, "hToolSave_Click");
        });
        var fields = Fields(path);
        Assert.Equal(2, fields.GetFieldItem("Fruit").Size);
        Assert.Equal(new[] { "A", "P" }, fields.GetListOptionExport("Fruit"));
        Assert.Contains(fields.GetField("Fruit"), new[] { "A", "P" });
        Assert.Equal(2, fields.GetFieldItem("City").Size);
        Assert.Equal(new[] { "O", "R" }, fields.GetListOptionExport("City"));
        Assert.Contains(fields.GetField("City"), new[] { "O", "R" });
    }

    [Fact]
    public void ListAndComboOfTwoWidgetsWithoutFlagsAreShown()
    {
        // The list "Fruit" and the combo "City", each a field of two widgets without an F entry.
        string path = TestPdf.Make("kids.pdf");
        var output = new MemoryStream();
        var stamper = new PdfStamper(new PdfReader(path), output);
        var list = PdfFormField.CreateList(stamper.Writer, new[] { "Apple", "Pear" }, 0);
        list.FieldName = "Fruit";
        var combo = PdfFormField.CreateCombo(stamper.Writer, false, new[] { "Oslo", "Rome" }, 0);
        combo.FieldName = "City";
        for (int i = 0; i < 4; i++)
        {
            var kid = PdfFormField.CreateEmpty(stamper.Writer);
            kid.SetWidget(new iTextSharp.text.Rectangle(100, 200 + 100 * i, 200, 240 + 100 * i), PdfAnnotation.HIGHLIGHT_INVERT);
            (i < 2 ? list : combo).AddKid(kid);
        }
        stamper.AddAnnotation(list, 1);
        stamper.AddAnnotation(combo, 1);
        stamper.Close();
        File.WriteAllBytes(path, output.ToArray());
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Assert.Equal(2, Page(form).Controls.OfType<ListBox>().Count());
            Assert.Equal(2, Page(form).Controls.OfType<ixsaLiaCombo>().Count());
        });
    }

    [Fact]
    public void SignatureFieldsWithTheirLockAndPageOptions()
    {
        string path = TestPdf.Make("sign.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            // Name, tooltip, lock option, checked fields, page button, page list.
            void Sign(int y, string name, string lockOption, string pages, string pageList = "")
            {
                Dialog<frmElecSignatureProp>(f =>
                {
                    Type(f, "txtName", name);
                    Type(f, "txtTooltip", "Sign here");
                    Ui.Get<ComboBox>(f, "cmbLock").SelectedItem = lockOption;
                    var list = Ui.Get<CheckedListBox>(f, "lstFields");
                    if (list.Enabled) list.SetItemChecked(list.Items.IndexOf("Name"), true);
                    Ui.Get<RadioButton>(f, pages).Checked = true;
                    Type(f, "txtPages", pageList);
                });
                Drag(form, "hToolElectronicSignature_Click", 100, y, 300, y + 40);
            }
            Sign(200, "Boss", "All fields", "rbCurrentPage");
            Sign(260, "Clerk", "All fields except these", "rbAllPages");
            Sign(320, "Client", "Just these fields", "rbPages", "1,3");
            Sign(380, "Witness", "No fields", "rbLastPage");
            Assert.Equal(4, Page(form).Controls.OfType<PictureBox>().Count());
            // The drags leave one page Paint handler, not one more per mouse move.
            var paint = Ui.Get<System.ComponentModel.EventHandlerList>(Page(form), "Events")[Ui.Get(typeof(Control), "PaintEvent")];
            Assert.Single(paint.GetInvocationList(), d => d.Method.Name == "innerpic_Paint");
            Ui.Handler(form, "hToolSave_Click");
        });
        var fields = Fields(path);
        Assert.Equal(new[] { "Boss", "Clerk", "Client", "Witness" }, fields.GetBlankSignatureNames().ToArray());
        PdfDictionary Widget(string name) => fields.GetFieldItem(name).GetMerged(0);
        string Lock(string name) => Widget(name).GetAsDict(PdfName.LOCK) is PdfDictionary d ? d.Get(PdfName.ACTION) + " " + d.GetAsArray(PdfName.FIELDS)?.GetAsString(0) : "";
        string Pages(string name) => Widget(name).GetAsDict(PdfName.PAGES).Get(PdfName.Pagemode).ToString();
        Assert.Equal("/All ", Lock("Boss"));
        Assert.Equal("/Exclude Name", Lock("Clerk"));
        Assert.Equal("/Include Name", Lock("Client"));
        Assert.Equal("", Lock("Witness"));
        Assert.Equal(new[] { "/Default", "/AllPages", "/PageLayout", "/LastPage" }, new[] { Pages("Boss"), Pages("Clerk"), Pages("Client"), Pages("Witness") });
        Assert.Equal("Sign here", Widget("Boss").GetAsString(PdfName.TU).ToUnicodeString());
        Assert.Equal(new float[] { 1, 75, 842 - 180, 225, 842 - 150 }, fields.GetFieldPositions("Boss"));
    }

    // The mouse as WinForms raises it on a control: press, optional move, release.
    static void Mouse(Control c, int x1, int y1, int x2, int y2)
    {
        Ui.Call(c, "OnMouseDown", At(x1, y1));
        if (x2 != x1 || y2 != y1) Ui.Call(c, "OnMouseMove", At(x2, y2));
        Ui.Call(c, "OnMouseUp", At(x2, y2));
    }

    // A drag of a resize handle by dx px: the program follows the pointer on the screen.
    static void DragHandle(Label handle, int dx)
    {
        Cursor.Position = new System.Drawing.Point(400, 400);
        Ui.Call(handle, "OnMouseDown", At(0, 0));
        Cursor.Position = new System.Drawing.Point(400 + dx, 400);
        Ui.Call(handle, "OnMouseMove", At(0, 0));
        Ui.Call(handle, "OnMouseUp", At(0, 0));
    }

    [Fact]
    public void MoveResizeAndNudgeFieldsWithTheMouseAndKeys()
    {
        string path = AllTypes("move.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            var handles = Ui.Get<Label[]>(Ui.Get(form, "_pickBox"), "_lbl");
            // Pressed and released off it, no field is selected yet: Ctrl+Right leaves "Name".
            Mouse(Overlay(form, "Name"), 5, 5, 5, 5);
            Ui.Call(Overlay(form, "Name"), "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Right));
            foreach (string name in new[] { "Name", "Tick", "Pick" })
            {
                var field = Overlay(form, name);
                Mouse(field, 5, 5, 5, 5);
                Ui.Call(field, "OnClick", EventArgs.Empty);
                Mouse(field, 5, 5, 45, 25);
                if (name == "Name")
                {
                    Assert.True(handles[4].Visible);
                    DragHandle(handles[4], 60);
                    DragHandle(handles[7], 20);
                }
                // An arrow key goes to the field's KeyDown instead of moving the focus; there
                // Ctrl+Right moves the field.
                var right = Message.Create(field.Handle, 0x100, (IntPtr)Keys.Right, IntPtr.Zero);
                Assert.Equal(PreProcessControlState.MessageNeeded, field.PreProcessControlMessage(ref right));
                Ui.Call(field, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Right));
                // Each save also reads back the places written before.
                Ui.Handler(form, "hToolSave_Click");
            }
        });
        // Moved 40 + 10 (by the key) px right and 20 px down, the text field's right edge 60 px
        // out and its left edge 20 px in; a pixel is 0.75 pt and the fields start on whole
        // pixels or less than one off.
        var fields = Fields(path);
        Assert.Equal(new float[] { 1, 99.75f + 37.5f + 15, 700 - 15.5f, 299.25f + 37.5f + 45, 730 - 15.5f }, fields.GetFieldPositions("Name"));
        Assert.Equal(new float[] { 1, 99.75f + 37.5f, 650 - 15.75f, 114.75f + 37.5f, 665 - 15.75f }, fields.GetFieldPositions("Tick"));
        Assert.Equal(new float[] { 1, 99.75f + 37.5f, 600 - 15.25f, 114.75f + 37.5f, 615 - 15.25f }, fields.GetFieldPositions("Pick"));
    }

    [Fact]
    public void PropertiesOfEachTypeShowTheFieldAndWriteBackItsPlace()
    {
        string path = AllTypes("properties.pdf");
        var names = new[] { "Name", "Tick", "Pick", "Fruit", "City" };
        var tops = new[] { "112", "177", "227", "282", "322" };
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i], top = tops[i];
                Ui.Answer(f =>
                {
                    Assert.Equal(name, Ui.Get<TextBox>(f, "txtName").Text);
                    Assert.Equal(top, Ui.Get<TextBox>(f, "txtYPosition").Text);
                    if (f is frmListBoxProp || f is frmComboBoxProp)
                    {
                        Assert.Equal(2, Ui.Get<ListBox>(f, "lstItems").Items.Count);
                        // The items can't be changed here, so the item buttons are off.
                        Assert.False(Ui.Get<Button>(f, "btnItemDelete").Enabled);
                    }
                    Assert.False(Ui.Get<TextBox>(f, "txtName").Enabled);
                    Type(f, "txtXPosition", "350");
                    Ui.Press(f, "OK");
                    return true;
                });
                Menu(form, Overlay(form, name), "Properties");
            }
            Ui.Handler(form, "hToolSave_Click");
        });
        var fields = Fields(path);
        Assert.All(names, name => Assert.Equal(350, fields.GetFieldPositions(name)[1]));
        // The radio button's new states are normal appearances, not an /AP inside /AP.
        Assert.Null(fields.GetFieldItem("Pick").GetWidget(0).GetAsDict(PdfName.AP).Get(PdfName.AP));

        // On a page cropped 50 pt below its top, a check box or radio button given 14 x 30 is
        // squared to its smaller side.
        string cropped = AllTypes("cropped.pdf");
        var reader = new PdfReader(cropped);
        reader.GetPageN(1).Put(PdfName.Cropbox, new PdfRectangle(0, 0, 595, 792));
        // "Pick" names its on state by its /Opt index, as forms from other tools do.
        var pick = reader.AcroFields.GetFieldItem("Pick");
        pick.GetValue(0).Put(PdfName.OPT, new PdfArray(new PdfString("One")));
        var states = pick.GetWidget(0).GetAsDict(PdfName.AP).GetAsDict(PdfName.N);
        states.Put(new PdfName("0"), states.Get(new PdfName("One")));
        states.Remove(new PdfName("One"));
        var output = new MemoryStream();
        new PdfStamper(reader, output).Close();
        File.WriteAllBytes(cropped, output.ToArray());
        Ui.Run(() =>
        {
            var form = TestPdf.Start(cropped);
            foreach (string name in new[] { "Tick", "Pick" })
            {
                Dialog<Form>(f => { Type(f, "txtWidth", "14"); Type(f, "txtHeight", "30"); });
                Menu(form, Overlay(form, name), "Properties");
            }
            Ui.Handler(form, "hToolSave_Click");
        });
        fields = Fields(cropped);
        Assert.All(new[] { "Tick", "Pick" }, name => { var p = fields.GetFieldPositions(name); Assert.Equal(new[] { 14f, 14f }, new[] { p[3] - p[1], p[4] - p[2] }); });
        Assert.NotNull(fields.GetFieldItem("Pick").GetWidget(0).GetAsDict(PdfName.AP).GetAsDict(PdfName.N).Get(new PdfName("0")));
    }

    [Fact]
    public void CopyAndPasteEachTypeKeepsItsKindSizeAndValues()
    {
        string path = AllTypes("paste.pdf");
        var copies = new[] { "Name", "Tick", "Pick", "Fruit", "City" };
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            for (int i = 0; i < copies.Length; i++)
            {
                Menu(form, Overlay(form, copies[i]), "Copy");
                Ui.Answer(f => { Ui.Press(f, "OK"); return true; });
                Menu(form, Page(form), "Paste", x: 150, y: 600 + 60 * i);
            }
            Ui.Handler(form, "hToolSave_Click");
        });
        var fields = Fields(path);
        Assert.Equal(AcroFields.FIELD_TYPE_TEXT, fields.GetFieldType("Text Field 1"));
        Assert.Contains("Yes", fields.GetAppearanceStates("Check Box 1"));
        Assert.Contains("One", fields.GetAppearanceStates("Radio Button 1"));
        Assert.Equal(new[] { "A", "P" }, fields.GetListOptionExport("List Box 1"));
        Assert.Equal(new[] { "Oslo", "Rome" }, fields.GetListOptionDisplay("Combo Box 1"));
        Assert.Equal(new[] { "O", "R" }, fields.GetListOptionExport("Combo Box 1"));
        // Pasted at (150, 780) px = (112.5, 585) pt from the top left, as large as "Fruit".
        Assert.Equal(new float[] { 1, 112, 842 - 585 - 60, 212, 842 - 585 }, fields.GetFieldPositions("List Box 1"));
    }

    [Fact]
    public void SignatureFieldMenuCopiesShowsPropertiesAndDeletes()
    {
        string path = AllTypes("signmenu.pdf", seal: true);
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            Menu(form, Overlay(form, "Approve"), "Copy", "_contextMnuStrip");
            Dialog<frmElecSignatureProp>(f => Assert.NotEqual("Approve", Ui.Get<TextBox>(f, "txtName").Text));
            Menu(form, Page(form), "Paste", x: 100, y: 700);
            string copy = TestPdf.FieldNames(Ui.Get<string>(form, "_pdfFile")).Single(n => n != "Approve" && n != "Seal" && Overlay(form, n) is PictureBox);

            Dialog<frmElecSignatureProp>(f => { Assert.Equal(copy, Ui.Get<TextBox>(f, "txtName").Text); Type(f, "txtXPosition", "200"); });
            Menu(form, Overlay(form, copy), "Properties", "_contextMnuStrip");
            // The properties of a locked field leave the earlier edits unsaved, as they are.
            Dialog<frmElecSignatureProp>(f => Assert.False(Ui.Get<TextBox>(f, "txtXPosition").Enabled));
            Menu(form, Overlay(form, "Seal"), "Properties", "_contextMnuStrip");
            Assert.True(Ui.Get<bool>(form, "_dirty"));
            Menu(form, Overlay(form, "Approve"), "Delete", "_contextMnuStrip");
            Assert.Equal(2, Page(form).Controls.OfType<PictureBox>().Count());
            Ui.Handler(form, "hToolSave_Click");
        });
        var fields = Fields(path);
        string pasted = fields.GetBlankSignatureNames().Single(n => n != "Seal");
        Assert.Equal(new float[] { 1, 200, 842 - 525 - 40, 350, 842 - 525 }, fields.GetFieldPositions(pasted));
    }

    [Fact]
    public void DeleteFieldToolRemovesTheCheckedFieldsAndWantsOne()
    {
        string path = AllTypes("delete.pdf");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            // Nothing ticked is refused; the dialog stays open for the ticks.
            Dialog<frmDeleteField>(f => { }, "Delete");
            Ui.Click("OK");
            Dialog<frmDeleteField>(f =>
            {
                var list = Ui.Get<CheckedListBox>(f, "lstFields");
                foreach (string name in new[] { "Tick", "Fruit", "Approve" }) list.SetItemChecked(list.Items.IndexOf(name), true);
            }, "Delete");
            Ui.Click("OK");
            Ui.Handler(form, "hToolDeleteField_Click");
            Assert.Contains(Ui.Seen, s => s.Contains("Please select the field to proceed."));
            Assert.Contains(Ui.Seen, s => s.Contains("The selected fields will be deleted."));
            Assert.Empty(Page(form).Controls.OfType<ListBox>());
            Ui.Handler(form, "hToolSave_Click");
            // Offered by the fields of the document opened next, not those of the last one.
            Ui.Call(form, "OpenPDFFile", DocumentJobsTests.Letters("nofields.pdf", 1));
            Assert.False(Ui.Get<ToolStripItem>(form, "hToolDeleteField").Enabled);
            Ui.Call(form, "OpenPDFFile", path);
            Assert.True(Ui.Get<ToolStripItem>(form, "hToolDeleteField").Enabled);
        });
        Assert.Equal(new[] { "Name", "Pick", "City" }, TestPdf.FieldNames(path));
    }

    [Fact]
    public void SignedDocumentKeepsItsFieldsWhereTheyAre()
    {
        string path = AllTypes("signed.pdf");
        Sign(path, "Approve");
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            foreach (var tool in new[] { "hToolTextBox", "hToolCheckBox", "hToolRadioButton", "hToolListBox", "hToolComboBox", "hToolDeleteField", "mnuToolsInsertPages", "mnuFileSecureDoc" })
                Assert.False(Ui.Get<ToolStripItem>(form, tool).Enabled, tool);
            var field = Overlay(form, "Name");
            Mouse(field, 5, 5, 5, 5);
            Ui.Call(field, "OnClick", EventArgs.Empty);
            Assert.DoesNotContain(Ui.Get<Label[]>(Ui.Get(form, "_pickBox"), "_lbl"), l => l.Visible);
            Ui.Answer(f =>
            {
                Assert.False(Ui.Get<TextBox>(f, "txtXPosition").Enabled);
                Ui.Press(f, "OK");
                return true;
            });
            Menu(form, Overlay(form, "Name"), "Properties");
            Assert.False(Ui.Get<ToolStripItem>(form, "_rightClickCopyMnu").Available);
        });
    }

    // Each field dialog refuses its field with a message and stays open; cancelled, nothing is
    // written.
    [Fact]
    public void FieldDialogsRefuseEmptyOrUsedNamesPlacesOffThePageAndTooSmallSizes()
    {
        string path = AllTypes("rules.pdf");
        var refusals = new (string tool, Action<Form> fill, string message)[]
        {
            ("hToolCheckBox_Click", f => Type(f, "txtName", "Name"), "An existing field of different type has same name."),
            ("hToolElectronicSignature_Click", f => Type(f, "txtName", "Approve"), "A field with the same name already exists."),
            ("hToolComboBox_Click", f => { Type(f, "txtName", "Town"); Type(f, "txtXPosition", "590"); }, "Combo Box coordinates should be within the page limits."),
            ("hToolListBox_Click", f => { Type(f, "txtName", "Box"); Type(f, "txtHeight", "8"); }, "ListBox width and height should not be less than 10."),
            ("hToolRadioButton_Click", f => Type(f, "txtExportValue", "Off"), "Not a valid export value."),
        };
        Ui.Run(() =>
        {
            var form = TestPdf.Start(path);
            foreach (var refusal in refusals)
            {
                Ui.Answer(f => { refusal.fill(f); Ui.Press(f, "OK"); return true; });
                Ui.Click("OK");
                Dialog<Form>(f => { }, "Cancel");
                Drag(form, refusal.tool, 100, 800, 140, 840);
                Assert.Contains(Ui.Seen, seen => seen.Contains(refusal.message));
            }
            // A group's next button placed left of the page.
            Dialog<frmRadioButtonProp>(f => { }, "Add...");
            Dialog<RadioButtonGroup>(g => { Ui.Get<ComboBox>(g, "cmbDirection").SelectedItem = "Left"; Type(g, "txtExportValue", "B"); });
            Ui.Click("OK");
            Dialog<RadioButtonGroup>(g => { }, "Cancel");
            Dialog<frmRadioButtonProp>(f => { }, "Cancel");
            Drag(form, "hToolRadioButton_Click", 10, 800, 30, 820);
            Assert.Contains(Ui.Seen, seen => seen.Contains("Radio Button coordinates should be within the page limits."));
            // A drag under the minimum size opens no dialog.
            Ui.Click("OK");
            Drag(form, "hToolTextBox_Click", 100, 800, 108, 840);
            Assert.Contains(Ui.Seen, seen => seen.Contains("You are trying to create a text box that is too small."));
            Assert.Equal(6, TestPdf.FieldNames(Ui.Get<string>(form, "_pdfFile")).Count);
        });
    }
}
