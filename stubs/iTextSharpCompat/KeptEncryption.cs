// Stand-in for a step the port leaves out: a PdfStamper that rewrites a whole document (no append) writes it
// without the encryption it was read with; only an append keeps it (iTextSharp 5 behaves the same). The
// reader's keys are handed to the stamper as the port's own append does, so the output keeps the same
// passwords and permissions. The port keeps both members internal, so they are reached by reflection.
using System.Reflection;
using iTextSharp.text.pdf;

public static class KeptEncryption
{
    extension(PdfStamper stamper)
    {
        public void KeepEncryption()
        {
            if (!stamper.Reader.IsEncrypted()) return;
            object keys = typeof(PdfReader).GetProperty("Decrypt", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(stamper.Reader);
            typeof(PdfWriter).GetField("Crypto", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(stamper.Writer, new PdfEncryption((PdfEncryption)keys));
        }
    }
}
