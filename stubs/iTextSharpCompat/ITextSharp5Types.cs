// Stand-in: the iTextSharp 5 types the project's code uses that iTextSharp.LGPLv2.Core 3.8.1 lacks,
// each handing the work on to the port: PdfPKCS7 (over the port's PdfPkcs7), the field positions
// (iTextSharp 5's AcroFields.FieldPosition, from the port's float[] of GetFieldPositions) and the
// namespace iTextSharp.text.log.
using System.Collections.Generic;

namespace iTextSharp.text.pdf.security
{
    /// <summary>
    /// iTextSharp 5's PdfPKCS7 as returned by AcroFields.VerifySignature; wraps the port's PdfPkcs7.
    /// </summary>
    public class PdfPKCS7
    {
        private readonly PdfPkcs7 _pkcs7;

        private PdfPKCS7(PdfPkcs7 pkcs7)
        {
            _pkcs7 = pkcs7;
        }

        public static implicit operator PdfPKCS7(PdfPkcs7 pkcs7)
        {
            return pkcs7 == null ? null : new PdfPKCS7(pkcs7);
        }

        public bool Verify()
        {
            return _pkcs7.Verify();
        }
    }
}

namespace iTextSharp.text.pdf
{
    /// <summary>
    /// One widget of a field: its page (one-based) and its rectangle, as iTextSharp 5's AcroFields.FieldPosition.
    /// </summary>
    public class FieldPosition
    {
        public int page;
        public Rectangle position;
    }

    /// <summary>
    /// The positions of a field's widgets, made from the port's GetFieldPositions result
    /// (page, llx, lly, urx, ury for each widget).
    /// </summary>
    public class FieldPositionList : List<FieldPosition>
    {
        public static implicit operator FieldPositionList(float[] positions)
        {
            if (positions == null) return null;
            FieldPositionList list = new FieldPositionList();
            for (int i = 0; i + 4 < positions.Length; i += 5)
            {
                FieldPosition fp = new FieldPosition();
                fp.page = (int)positions[i];
                fp.position = new Rectangle(positions[i + 1], positions[i + 2], positions[i + 3], positions[i + 4]);
                list.Add(fp);
            }
            return list;
        }
    }
}

namespace iTextSharp.text.log
{
    // iTextSharp 5's logging namespace; the code imports it and uses none of its types, so it only has to exist.
    internal static class LogNamespace
    {
    }
}
