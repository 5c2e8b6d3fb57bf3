// Stand-in for the commercial ceTe DynamicPDF Rasterizer, which no package registry serves.
// Only the members SignTool calls are here. Page sizes are read from the PDF with
// iTextSharp.LGPLv2.Core; page bitmaps are drawn by poppler's pdftoppm (Debian package
// poppler-utils), which must be on the PATH.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using iTextSharp.text.pdf;

namespace ceTe.DynamicPDF.Rasterizer
{
    /// <summary>
    /// A PDF held in memory, opened with the password given (user or owner password) or none.
    /// </summary>
    public class InputPdf : IDisposable
    {
        internal byte[] Data;
        internal string Password;
        private InputPdfPage[] _pages;

        public InputPdf(byte[] data) : this(data, null)
        {
        }

        public InputPdf(byte[] data, string password)
        {
            Data = data;
            Password = password;
            PdfReader reader = password == null ? new PdfReader(data) : new PdfReader(data, Encoding.UTF8.GetBytes(password));
            try
            {
                _pages = new InputPdfPage[reader.NumberOfPages];
                for (int i = 0; i < _pages.Length; i++)
                {
                    // Sizes in points as pdftoppm draws the page: media box, page rotation applied.
                    iTextSharp.text.Rectangle size = reader.GetPageSizeWithRotation(i + 1);
                    _pages[i] = new InputPdfPage(size.Width, size.Height, size.Rotation);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        public InputPdfPage[] Pages
        {
            get { return _pages; }
        }

        public void Dispose()
        {
            Data = null;
        }
    }

    public class InputPdfPage
    {
        private readonly float _width;
        private readonly float _height;
        internal readonly int Rotation;

        internal InputPdfPage(float width, float height, int rotation)
        {
            _width = width;
            _height = height;
            Rotation = rotation;
        }

        public float Width
        {
            get { return _width; }
        }

        public float Height
        {
            get { return _height; }
        }
    }

    /// <summary>
    /// Draws the pages of an InputPdf. The PDF is written to a temporary file for pdftoppm,
    /// which Dispose deletes.
    /// </summary>
    public class PdfRasterizer : IDisposable
    {
        private PdfRasterizerPageList _pages;
        private string _pdfFile;

        public PdfRasterizer(InputPdf inputPdf)
        {
            _pdfFile = Path.GetTempFileName();
            File.WriteAllBytes(_pdfFile, inputPdf.Data);
            _pages = new PdfRasterizerPageList(_pdfFile, inputPdf);
        }

        public PdfRasterizerPageList Pages
        {
            get { return _pages; }
        }

        public void Dispose()
        {
            File.Delete(_pdfFile);
        }
    }

    public class PdfRasterizerPageList
    {
        private readonly string _pdfFile;
        private readonly InputPdf _inputPdf;

        internal PdfRasterizerPageList(string pdfFile, InputPdf inputPdf)
        {
            _pdfFile = pdfFile;
            _inputPdf = inputPdf;
        }

        public PdfRasterizerPage this[int index]
        {
            get { return new PdfRasterizerPage(_pdfFile, _inputPdf.Password, index + 1, _inputPdf.Pages[index].Rotation); }
        }
    }

    public class PdfRasterizerPage
    {
        private readonly string _pdfFile;
        private readonly string _password;
        private readonly int _pageNumber;
        private readonly int _rotation;

        internal PdfRasterizerPage(string pdfFile, string password, int pageNumber, int rotation)
        {
            _pdfFile = pdfFile;
            _password = password;
            _pageNumber = pageNumber;
            _rotation = rotation;
        }

        /// <summary>
        /// Runs pdftoppm for this one page into a temporary PNG and returns it as a bitmap in the
        /// pixel format asked for.
        /// </summary>
        public Bitmap DrawToBitmap(BitmapColorFormat colorFormat, ImageSize size)
        {
            string outRoot = Path.GetTempFileName();
            string pngFile = outRoot + ".png";
            try
            {
                StringBuilder args = new StringBuilder();
                args.Append("-png -singlefile -f ").Append(_pageNumber).Append(" -l ").Append(_pageNumber).Append(' ');
                args.Append(size.PdftoppmArguments(_rotation));
                if (_password != null)
                {
                    // The password may be the owner or the user password; poppler tries it as owner first.
                    string quoted = Quote(_password);
                    args.Append(" -opw ").Append(quoted).Append(" -upw ").Append(quoted);
                }
                args.Append(' ').Append(Quote(_pdfFile)).Append(' ').Append(Quote(outRoot));

                ProcessStartInfo startInfo = new ProcessStartInfo("pdftoppm", args.ToString());
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardError = true;
                using (Process process = Process.Start(startInfo))
                {
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                        throw new InvalidOperationException("pdftoppm could not draw page " + _pageNumber + ": " + error.Trim());
                }

                // The PNG is copied into memory so that the file can be deleted, then drawn onto a
                // bitmap of the asked pixel format, which no longer depends on the stream.
                using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(pngFile)))
                using (Bitmap png = new Bitmap(stream))
                {
                    PixelFormat pixelFormat = colorFormat == BitmapColorFormat.Pbgra32bpp ? PixelFormat.Format32bppPArgb : PixelFormat.Format32bppArgb;
                    Bitmap bitmap = new Bitmap(png.Width, png.Height, pixelFormat);
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.DrawImage(png, 0, 0, png.Width, png.Height);
                    }
                    return bitmap;
                }
            }
            finally
            {
                File.Delete(pngFile);
                File.Delete(outRoot);
            }
        }

        private static string Quote(string value)
        {
            return "\"" + value.Replace("\"", "\\\"") + "\"";
        }
    }

    /// <summary>
    /// Pbgra32bpp (premultiplied) and Format32bppArgb are the two spellings SignTool uses.
    /// </summary>
    public enum BitmapColorFormat
    {
        Pbgra32bpp,
        Format32bppArgb
    }

    /// <summary>
    /// The size of a drawn page, given as a resolution.
    /// </summary>
    public class ImageSize
    {
        public static readonly ImageSize Dpi300 = new ImageSize(300);

        private readonly int _dpi;

        internal ImageSize(int dpi)
        {
            _dpi = dpi;
        }

        internal virtual string PdftoppmArguments(int rotation)
        {
            return "-r " + _dpi;
        }
    }

    /// <summary>
    /// The size of a drawn page, given in pixels.
    /// </summary>
    public class FixedImageSize : ImageSize
    {
        private readonly int _width;
        private readonly int _height;

        public FixedImageSize(float width, float height) : base(0)
        {
            _width = (int)Math.Round(width);
            _height = (int)Math.Round(height);
        }

        internal override string PdftoppmArguments(int rotation)
        {
            // pdftoppm scales the page before turning it, so a page turned by 90 or 270 degrees
            // takes the width and height the other way round.
            if (rotation % 180 != 0)
                return "-scale-to-x " + _height + " -scale-to-y " + _width;
            return "-scale-to-x " + _width + " -scale-to-y " + _height;
        }
    }
}
