using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using SignTool;

// PDFs made for the SignTool tests, and the program's preferences set as a test needs them.
static class TestPdf
{
    public static string Folder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "signtool-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        return folder;
    }

    // A PDF of `pages` A4 pages; page 1 holds a text field "Name" at (100,700)-(300,730).
    public static string Make(string name, int pages = 3, string userPassword = null, string ownerPassword = null)
    {
        string path = Path.Combine(Folder(), name);
        using (var stream = new FileStream(path, FileMode.Create))
        {
            var document = new Document(PageSize.A4);
            PdfWriter writer = PdfWriter.GetInstance(document, stream);
            if (userPassword != null || ownerPassword != null)
            {
                writer.SetEncryption(userPassword == null ? null : System.Text.Encoding.UTF8.GetBytes(userPassword),
                    System.Text.Encoding.UTF8.GetBytes(ownerPassword ?? userPassword), PdfWriter.AllowPrinting, PdfWriter.STRENGTH128BITS);
            }
            document.Open();
            for (int i = 1; i <= pages; i++)
            {
                if (i > 1) document.NewPage();
                document.Add(new Paragraph("Page " + i));
                if (i == 1) writer.AddAnnotation(new TextField(writer, new Rectangle(100, 700, 300, 730), "Name").GetTextField());
            }
            document.Close();
        }
        return path;
    }

    public static List<string> FieldNames(string path, string password = null)
    {
        var reader = password == null ? new PdfReader(path) : new PdfReader(path, System.Text.Encoding.UTF8.GetBytes(password));
        var names = new List<string>(reader.AcroFields.Fields.Keys);
        reader.Close();
        return names;
    }

    // The main window as the program shows it, with the document at path open.
    public static PDFSigner Start(string path = null)
    {
        Preferences();
        var form = new PDFSigner();
        form.Show();
        Ui.Pump();
        if (path != null) Ui.Call(form, "OpenPDFFile", path);
        return form;
    }

    // The start popup stays away unless a test asks for it.
    public static void Preferences(string showPopup = "0")
    {
        var registry = new UpdateRegistry();
        var values = registry.GetRegistryValues();
        values["ShowPopup"] = showPopup;
        registry.SetRegistryValues(values);
    }
}
