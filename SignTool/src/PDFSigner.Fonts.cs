/*
 * Turns font descriptions read from PDF form fields into Windows Forms fonts and iTextSharp
 * settings for the signing form, and builds the form's status bar. ApplyExistingFontDetails takes
 * a PDF font name and size. It first asks GetWindowsEquivalentFont whether the name is one of
 * iTextSharp's standard field fonts, and otherwise splits a family and a style out of the name. It
 * then checks the family against the installed fonts before setting the control's font and colour.
 * GetAppearanceFontInformation turns a space-separated appearance string into colour, name, size
 * and an iTextSharp style number, and GetActualFontname normalises a name against _FieldFontNames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace SignTool
{
    public partial class PDFSigner : System.Windows.Forms.Form
    {
        /// <summary>
        /// fontdetails[0] is a PDF font name with a leading slash, fontdetails[1] is its size, and
        /// colorName is a hex colour without the '#'.
        /// </summary>
        private void ApplyExistingFontDetails(Control control, string[] fontdetails, string colorName)
        {
            string fontFamilyname = string.Empty;
            string fontname = string.Empty;
            string fontstyle = string.Empty;
            if (fontdetails[0].Contains("/"))
            { 
                fontname = fontdetails[0].Substring(1).ToString();
            }

            string[] equivalentfont = GetWindowsEquivalentFont(fontdetails[0].ToString());
            if (equivalentfont != null)
            {
                fontname = equivalentfont[0].ToString();
                fontstyle = equivalentfont[1].ToString();
                fontFamilyname = fontname;
            }
            else if (fontname.Contains(",") || fontname.Contains("-Bold") || fontname.Contains("-Italic") || fontname.ToString().Contains("-BoldItalic"))
            {
                // Example: "/Arial,Bold" or "/Arial-Bold" splits into "Arial" and "Bold"; the
                // second part becomes the style, and the first is resolved to a family name
                // through FontFactory.
                fontname = fontdetails[0].Substring(1).ToString().Split(new char[] { ',', '-' }, StringSplitOptions.RemoveEmptyEntries)[0].ToString();
                fontstyle = fontdetails[0].Substring(1).ToString().ToString().Split(new char[] { ',', '-' }, StringSplitOptions.RemoveEmptyEntries)[1].ToString();
                var font = FontFactory.GetFont(fontname);
                fontFamilyname = font.Familyname;
            }
            else
            {
                fontname = fontdetails[0].Substring(1).ToString();
                // "SYMB" is matched case-insensitively, and the FontFactory lookup below uses the
                // mapped name.
                if (fontname.ToUpper() == "SYMB")
                {
                    fontname = "Symbol";
                }
                fontstyle = "Regular";
                var font = FontFactory.GetFont(fontname);
                fontFamilyname = font.Familyname;
            }

            // A missing or zero size becomes 12 points, and the new value is written back into the
            // caller's fontdetails array.
            if (string.IsNullOrEmpty(fontdetails[1]) || fontdetails[1].ToString() == "0")
            {
                fontdetails[1] = "12";
            }
            if (!string.IsNullOrEmpty(colorName))
            {
                control.ForeColor = ColorTranslator.FromHtml("#" + colorName);
            }

            bool IsFontFound = false;
            InstalledFontCollection fonts = new InstalledFontCollection();
            if (string.IsNullOrEmpty(fontFamilyname))
            {
                fontFamilyname = "arial";
            }
            else
            {
                // The family must match an installed family name, ignoring case; otherwise Arial
                // is used, so a font that exists only in the PDF never reaches the Font
                // constructor.
                List<FontFamily> _FontFamilyCollection = fonts.Families.ToList<FontFamily>().Where(x => x.Name.ToLower() == fontFamilyname.ToLower()).ToList<FontFamily>();
                if (_FontFamilyCollection.Count <= 0)
                    fontFamilyname = "arial";
            }
            fonts.Dispose();

            // fontFamilyname is always non-empty here, so this branch always runs and the fallback
            // below is never reached. float.Parse reads a size such as "10.5" with a dot, as
            // the PDF writes it, whatever the culture.
            if (!string.IsNullOrEmpty(fontFamilyname))
            {
                // The combined forms are tested first because they also contain "BOLD" and
                // "ITALIC" or "OBLIQUE". For example, the style "BoldItalic" gives Bold|Italic,
                // while "Oblique" alone gives Italic.
                if (fontstyle.ToUpper().Contains("BOLDITALIC") || fontstyle.ToUpper().Contains("BOLDOBLIQUE"))
                {
                    control.Font = new System.Drawing.Font(fontFamilyname, float.Parse(fontdetails[1].ToString(), CultureInfo.InvariantCulture), (System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold));
                }
                else if (fontstyle.ToUpper().Contains("OBLIQUE") || fontstyle.ToUpper().Contains("ITALIC"))
                {
                    control.Font = new System.Drawing.Font(fontFamilyname, float.Parse(fontdetails[1].ToString(), CultureInfo.InvariantCulture), System.Drawing.FontStyle.Italic);
                }
                else if (fontstyle.ToUpper().Contains("BOLD"))
                {
                    control.Font = new System.Drawing.Font(fontFamilyname, float.Parse(fontdetails[1].ToString(), CultureInfo.InvariantCulture), System.Drawing.FontStyle.Bold);
                }
                else
                {
                    control.Font = new System.Drawing.Font(fontFamilyname, float.Parse(fontdetails[1].ToString(), CultureInfo.InvariantCulture), System.Drawing.FontStyle.Regular);
                }
                IsFontFound = true;
            }
            if (!IsFontFound)
            {
                control.Font = new System.Drawing.Font("Arial", 12, System.Drawing.FontStyle.Regular);
            }
        }

        /// <summary>
        /// Returns {Windows family, style} for a PDF standard font, or null when the name is not
        /// one of them; for example "/Courier-BoldOblique" gives {"Courier New", "BoldItalic"}.
        /// </summary>
        private string[] GetWindowsEquivalentFont(string fontname)
        {
            string[] fontstyle = new string[2];
            string standardFontName = string.Empty;
            var pdfname = new PdfName(fontname);
            foreach (var kvp in PdfAppearance.stdFieldFontNames)
            {
                // A match is either the PdfName value's text form, which carries the slash, equal
                // to the full name, or the key equal to the name without its first character; the
                // first match ends the search.
                if (kvp.Value.ToString() == fontname.ToString() || kvp.Key == fontname.Substring(1).ToString())
                {
                    standardFontName = kvp.Key;
                    break;
                }
            }

            // Only the Courier, Helvetica and Times families are mapped. Any other standard name
            // such as Symbol, or no match at all, which leaves standardFontName empty, returns
            // null so that the caller parses the name itself.
            if (standardFontName.ToUpper().Contains("COURIER"))
            {
                fontstyle[0] = "Courier New";
            }
            else if (standardFontName.ToUpper().Contains("HELVETICA"))
            {
                fontstyle[0] = "Arial";
            }
            else if (standardFontName.ToUpper().Contains("TIMES"))
            {
                fontstyle[0] = "Times New Roman";
            }
            else
            {
                fontstyle = null;
            }

            if (fontstyle != null)
            {
                // "-BOLD" is a prefix of "-BOLDOBLIQUE", so the combined forms have to be checked
                // before it.
                if (standardFontName.ToUpper().Contains("-BOLDOBLIQUE") || standardFontName.ToUpper().Contains("-BOLDITALIC"))
                {
                    fontstyle[1] = "BoldItalic";
                }
                else if (standardFontName.ToUpper().Contains("-BOLD"))
                {
                    fontstyle[1] = "Bold";
                }
                else if (standardFontName.ToUpper().Contains("-OBLIQUE") || standardFontName.ToUpper().Contains("-ITALIC"))
                {
                    fontstyle[1] = "Italic";
                }
                else
                {
                    fontstyle[1] = "Regular";
                }
            }
            return fontstyle;

        }

        /// <summary>
        /// Returns a five-slot array of which only slots 0 to 3 are filled; slot 3 holds
        /// iTextSharp's style constant as text. An empty input gives "000000", "Helvetica", "8" and
        /// "0", which is the NORMAL style.
        /// </summary>
        private string[] GetAppearanceFontInformation(string FontInfo)
        {
            string[] AppearanceFontdetails = new string[5];
            if (!string.IsNullOrEmpty(FontInfo))
            {
                // The parts are split on single spaces, and GetFontDataProperties decides what
                // each one means; only its slots 0 to 3 are read here.
                string[] fontfamilyinfo = FontInfo.Split(new char[] { ' ' });
                string[] fontdetails = GetFontDataProperties(fontfamilyinfo);
                AppearanceFontdetails[0] = fontdetails[0].ToString();
                AppearanceFontdetails[1] = fontdetails[1].ToString();
                AppearanceFontdetails[2] = fontdetails[2].ToString();
                int familyType = 0;

                // Comparison is exact apart from case, so "Bold Italic" becomes BOLDITALIC (3),
                // while "BoldItalic" or any unknown text becomes NORMAL (0).
                if (fontdetails[3].ToString().ToLower() == "bold italic")
                {
                    familyType = iTextSharp.text.Font.BOLDITALIC;
                }
                else if (fontdetails[3].ToString().ToLower() == "bold")
                {
                    familyType = iTextSharp.text.Font.BOLD;
                }
                else if (fontdetails[3].ToString().ToLower() == "italic")
                {
                    familyType = iTextSharp.text.Font.ITALIC;
                }
                else
                {
                    familyType = iTextSharp.text.Font.NORMAL;
                }
                AppearanceFontdetails[3] = Convert.ToString(familyType);
            }
            else
            {
                AppearanceFontdetails[0] = "000000";
                AppearanceFontdetails[1] = "Helvetica";
                AppearanceFontdetails[2] = "8";
                AppearanceFontdetails[3] = "0";
            }
            return AppearanceFontdetails;
        }

        private string GetActualFontname(string _fontName,string _fontstyle)
        {
            // Spaces are stripped first, so "Times- Regular" becomes "Times-Regular" and is then
            // renamed to "Times-Roman". A name with no entry in _FieldFontNames is returned
            // stripped but otherwise unchanged.
            _fontName = _fontName.ToString().Replace(" ", string.Empty);
            if (_fontName == "Times-Regular")
            {
                _fontName = "Times-Roman";
            }
            if (_FieldFontNames.ContainsKey(_fontName))
            {
                return _FieldFontNames[_fontName];
            }
            return _fontName;
            
        }
        private void DisplayStatusBar()
        {
            UpdateRegistry updateRegistry = new UpdateRegistry();
            var aboutdetails = updateRegistry.GetAboutRegistryValues();
            
            copyrightpanel.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
            copyrightpanel.Text = (string)aboutdetails["CopyRight"] + "     ";
            copyrightpanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            copyrightpanel.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            
            StatusBar.Panels.Add(copyrightpanel);
            // Each call adds 10 pixels to whatever height the bar has at that point.
            StatusBar.Height = StatusBar.Height + 10;
            StatusBar.ShowPanels = true;
            StatusBar.SizingGrip = false;
            this.Controls.Add(StatusBar);
        }

        protected override void Dispose(bool disposing)
        {
            // The designer's components container is released only on an explicit Dispose, not
            // from a finalizer, and this happens before the base form frees its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
