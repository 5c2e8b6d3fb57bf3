/*
 * Builds the form-field description that the signing layer consumes, and holds the startup checks
 * that run around it. WriteXMLFile walks the signature, text box, radio button and check box field
 * names it is given. It reads each widget's position and attributes through iTextSharp and writes
 * one Field element per widget into an in-memory XML document. For each signature it calls
 * GetSignatureLock twice, which reopens the PDF and reads the widget's /Lock dictionary through
 * GetSignatureAction or GetReadOnlyFields. The remaining helpers strip namespaces from XML, remove
 * an earlier PDFDocument entry from a saved XML file, test that a settings file parses, and
 * validate the license and trial state before the form is used.
 */
using System;
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Security.Cryptography;
using log4net;
using System.Reflection;
using log4net.Appender;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Security;

namespace SignTool
{
    /// <summary>
    /// This class gets the details of a PDF file with signatures and other form fields.
    /// It prepares an XML input for the DocSigner DLL.
    /// </summary>
    public partial class PDFSigner : Form
    {
        /// <summary>
        /// Writes the XML through an XmlWriter into a StringBuilder, then parses that text into an
        /// XmlDocument. Every name in the four lists must exist in acroFields, because each loop
        /// reads position [0] without checking that positions were found. With append set, the
        /// SchemaVersion element is left out, so the result is meant to be merged into a document
        /// that already carries one. Element order is fixed: all signatures first, then text boxes,
        /// radio buttons and check boxes.
        /// </summary>
        private XmlDocument WriteXMLFile(iTextSharp.text.pdf.AcroFields acroFields, PdfReader reader, 
                List<string> sigFieldsList, List<string> radiobtnFields, List<string> txtBoxFields, List<string> chkBoxFields, 
                bool append)
        {
            // The writer fills this buffer, and it is only read after the using block has disposed
            // the writer and flushed all pending output into it.
            StringBuilder sb = new StringBuilder();
            string webServiceURL = "http://www.topazsystems.com/DocSigner";
            List<string> lockList = new List<string>();

            using (XmlWriter wtr = XmlWriter.Create(sb))
            {
                wtr.WriteStartDocument();
                // The root element carries this value as its default namespace, so every child
                // element written below inherits it.
                wtr.WriteStartElement("PDFFieldsAdd", webServiceURL);

                if (!append)
                {
                    wtr.WriteStartElement("SchemaVersion");
                    wtr.WriteString("1");
                    wtr.WriteEndElement();
                }
                wtr.WriteStartElement("PDFDocument");
                // Both PDFDocument and Fields stay open until the three WriteEndElement calls
                // after the last loop.
                wtr.WriteStartElement("Fields");

                // These locals are shared across loop iterations. PageModeElementString and
                // PageElementString are reset for every signature, but fieldPageNoInString and
                // PageModeValString only get overwritten.
                FieldPositionList fieldPositions = null;
                var firstPage = default(iTextSharp.text.Rectangle);
                var fieldPageNoInString = String.Empty;
                var PageModeValString = String.Empty;
                string PageModeElementString = String.Empty;
                var PageElementString = String.Empty;
                
                int fieldIndex;
                int index;
                int j;
                int k;

                // Process all signature fields
                for (fieldIndex = 0; fieldIndex < sigFieldsList.Count; fieldIndex++)
                {
                    // Only the first widget position of each signature is used, so a signature
                    // with several widgets produces a single Field element.
                    fieldPositions = acroFields.GetFieldPositions(sigFieldsList[fieldIndex]);
                    // The rotated page size is used so that the height below matches the page as
                    // it is displayed.
                    firstPage = reader.GetPageSizeWithRotation(fieldPositions[0].page);
                    PageModeElementString = String.Empty;
                    PageElementString = String.Empty;

                    // The page height is needed to flip PDF coordinates, which grow upward from
                    // the bottom edge, into StartingY values measured downward from the top edge.
                    var firstPageHeight = firstPage.Top - firstPage.Bottom;
                    var docWidth = firstPage.Right;
                    var docLeft = firstPage.Left;

                    iTextSharp.text.pdf.AcroFields.Item fi = acroFields.GetFieldItem(sigFieldsList[fieldIndex]);
                    if (fi != null)
                    {
                        PdfDictionary curWidget = fi.GetWidget(0);
                        if (curWidget != null)
                        {
                            // A /Pages dictionary on the first widget, if present, decides which
                            // pages the signature applies to. Without it, the page of the first
                            // position is written.
                            PdfDictionary widgetPages = curWidget.GetAsDict(PdfName.PAGES);
                            if (widgetPages != null)
                            {
                                // A direct cast is used, so a /PageMode value that is not a
                                // PdfName throws here rather than being skipped.
                                PdfName pageMode = (PdfName)widgetPages.Get(PdfName.PAGEMODE);

                                if (pageMode != null)
                                {
                                    PageModeValString = pageMode.ToString();

                                    // PdfName.ToString returns the name with its leading slash,
                                    // which is why the comparisons include "/".
                                    if (PageModeValString == "/Default")
                                    {
                                        PageModeElementString = "CURRENT";
                                    }
                                    else if (PageModeValString == "/AllPages")
                                    {
                                        PageModeElementString = "ALL";
                                    }
                                    else if (PageModeValString == "/LastPage")
                                    {
                                        PageModeElementString = "LAST";
                                    }
                                    else if (PageModeValString == "/PageLayout")
                                    {
                                        PageModeElementString = "PAGES";
                                        // Only the /PageLayout mode reads a page element string,
                                        // and that string is copied verbatim into PageNo.
                                        PdfString pageElement = (PdfString)widgetPages.Get(PdfName.PAGEELEMENT);

                                        if (pageElement != null)
                                        {
                                            PageElementString = pageElement.ToString();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The mode decides the PageNo text. For example, /AllPages gives "ALL", while
                    // /Default or a missing dictionary gives the page number of the first
                    // position, such as "3".
                    if (PageModeElementString == "CURRENT")
                    {
                        fieldPageNoInString = fieldPositions[0].page.ToString();
                    }
                    else if (PageModeElementString == "ALL")
                    {
                        fieldPageNoInString = "ALL";
                    }
                    else if (PageModeElementString == "LAST")
                    {
                        fieldPageNoInString = "LAST";
                    }
                    else if (PageModeElementString == "PAGES")
                    {
                        fieldPageNoInString = PageElementString;
                    }
                    else
                    {
                        fieldPageNoInString = fieldPositions[0].page.ToString();
                    }

                    wtr.WriteStartElement("Field");
                    wtr.WriteStartElement("FieldType");
                    wtr.WriteString("Signature");
                    wtr.WriteEndElement();

                    wtr.WriteStartElement("FieldName");
                    wtr.WriteString(sigFieldsList[fieldIndex]);
                    wtr.WriteEndElement();

                    wtr.WriteStartElement("PageNo");
                    wtr.WriteString(fieldPageNoInString);
                    wtr.WriteEndElement();

                    wtr.WriteStartElement("Metadata");

                    wtr.WriteStartElement("StartingX");
                    // Coordinates are round-tripped through a string and truncated by the int
                    // cast, so 100.7 becomes 100 and -0.5 becomes 0.
                    float left = float.Parse(fieldPositions[0].position.Left.ToString());
                    wtr.WriteString(((int)left).ToString());
                    wtr.WriteEndElement();

                    wtr.WriteStartElement("StartingY");
                    // For example, on a page 792 units tall with a field top at 700, StartingY is
                    // 792 - 700 = 92.
                    float top = firstPageHeight - float.Parse(fieldPositions[0].position.Top.ToString());
                    wtr.WriteString(((int)top).ToString());
                    wtr.WriteEndElement();

                    wtr.WriteStartElement("Width");
                    var width = float.Parse(fieldPositions[0].position.Width.ToString());
                    wtr.WriteString(((int)width).ToString());
                    wtr.WriteEndElement();

                    wtr.WriteStartElement("Height");
                    var height = float.Parse(fieldPositions[0].position.Height.ToString());
                    wtr.WriteString(((int)height).ToString());
                    wtr.WriteEndElement();

                    wtr.WriteEndElement();



                    // SignatureLocks always holds a Fields element and an Action element, both of
                    // which may be empty when the widget has no /Lock dictionary.
                    wtr.WriteStartElement("SignatureLocks");
                    wtr.WriteStartElement("Fields");
                    // Each call reopens the PDF from _pdfFile, so a signature costs two extra
                    // reads of the file.
                    lockList = GetSignatureLock(sigFieldsList[fieldIndex], "Fields");

                    if (lockList != null && lockList.Count > 0)
                    {
                        for (index = 0; index < lockList.Count; index++)
                        {
                            wtr.WriteStartElement("Field");
                            // Names come from splitting the array text on commas, so each one is
                            // trimmed to drop the space that follows every comma.
                            wtr.WriteString(lockList[index].Trim().ToString());
                            wtr.WriteEndElement();
                        }
                    }
                    wtr.WriteEndElement();
                    wtr.WriteStartElement("Action");
                    // A non-null action list always has exactly one entry: "-", "+" or "*".
                    lockList = GetSignatureLock(sigFieldsList[fieldIndex], "Action");
                    if (lockList != null)
                    {
                        wtr.WriteString(lockList[0].ToString());
                    }
                    wtr.WriteEndElement();
                    wtr.WriteEndElement();

                    wtr.WriteEndElement();
                }


                // Process all text boxes
                for (j = 0; j < txtBoxFields.Count; j++)
                {
                    // These values are set once per text box field and are not reset per widget,
                    // so multiline and alignment values found on one widget carry into the Field
                    // elements of later widgets of the same field.
                    string txtBoxAdditionalAction = string.Empty;
                    int txtJustification = 0;
                    string justificationString = string.Empty;
                    bool isTxtFieldMultiLine = false;


                    // Unlike signatures, text boxes, radio buttons and check boxes emit one Field
                    // element per widget position.
                    FieldPositionList txtBoxFieldPositions = acroFields.GetFieldPositions(txtBoxFields[j]);
                    firstPage = reader.GetPageSizeWithRotation(txtBoxFieldPositions[0].page);

                    // The page height comes from the page of the first widget and is used to flip
                    // StartingY for every widget of this field, even widgets on other pages.
                    var firstPageHeight = firstPage.Top - firstPage.Bottom;
                    var docWidth = firstPage.Right;
                    var docLeft = firstPage.Left;

                    if (txtBoxFieldPositions.Count > 0)
                    {
                        for (k = 0; k < txtBoxFieldPositions.Count; k++)
                        {
                            iTextSharp.text.pdf.AcroFields.Item fi = acroFields.GetFieldItem(txtBoxFields[j]);

                            string tooltip = string.Empty;

                            if (fi != null)
                            {
                                PdfDictionary curWidget = null;
                                // With several widgets, the dictionary is taken from GetValue(k)
                                // instead of GetWidget(k).
                                if (txtBoxFieldPositions.Count > 1)
                                {
                                    curWidget = fi.GetValue(k);
                                }
                                else
                                {
                                    curWidget = fi.GetWidget(k);
                                }
                                if (curWidget != null)
                                {
                                    // The tooltip (/TU) is read from the widget first, then from
                                    // its /Parent field dictionary. If neither has one, the
                                    // tooltip stays empty.
                                    PdfString altName = curWidget.GetAsString(PdfName.TU);
                                    PdfDictionary curParent = curWidget.GetAsDict(PdfName.PARENT);

                                    if (altName == null)
                                    {
                                        if (curParent != null)
                                        {
                                            altName = curParent.GetAsString(PdfName.TU);
                                            if (altName != null)
                                            {
                                                tooltip = altName.ToUnicodeString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        tooltip = altName.ToUnicodeString();
                                    }

                                    // The multiline bit of /Ff is tested on the widget, or on the
                                    // parent when the widget has no /Ff entry of its own.
                                    PdfNumber flags = curWidget.GetAsNumber(PdfName.FF);

                                    if (flags == null)
                                    {
                                        if (curParent != null)
                                        {
                                            flags = curParent.GetAsNumber(PdfName.FF);
                                            if (flags != null && (flags.IntValue & PdfFormField.FF_MULTILINE) == PdfFormField.FF_MULTILINE)
                                            {
                                                isTxtFieldMultiLine = true;
                                            }
                                        }
                                    }
                                    else if ((flags.IntValue & PdfFormField.FF_MULTILINE) == PdfFormField.FF_MULTILINE)
                                    {
                                        isTxtFieldMultiLine  = true;
                                    }


                                    PdfDictionary curWidgetMerged = null;
                                    // Alignment is read from the merged dictionary of widget 0 for
                                    // every k. A missing /Q keeps txtJustification at 0, which
                                    // matches Q_LEFT and writes "Left".
                                    curWidgetMerged = fi.GetMerged(0);

                                    var txtBoxAlignment = curWidgetMerged.GetAsNumber(PdfName.Q);
                                    if (txtBoxAlignment != null)
                                    {
                                        txtJustification = txtBoxAlignment.IntValue;
                                    }

                                    // Values other than the three known alignments leave
                                    // justificationString at its previous value, which is empty
                                    // for the first widget.
                                    if (txtJustification == PdfFormField.Q_LEFT)
                                    {
                                        justificationString = "Left";
                                    }
                                    else if (txtJustification == PdfFormField.Q_CENTER)
                                    {
                                        justificationString = "Center";
                                    }
                                    else if (txtJustification == PdfFormField.Q_RIGHT)
                                    {
                                        justificationString = "Right";
                                    }
                                }
                            }


                            wtr.WriteStartElement("Field");
                            wtr.WriteStartElement("FieldType");
                            wtr.WriteString("Text Box");
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("FieldName");
                            wtr.WriteString(txtBoxFields[j]);
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("PageNo");
                            // PageNo here is the widget's own page, unlike signatures, which may
                            // write a page mode instead.
                            wtr.WriteString(txtBoxFieldPositions[k].page.ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Metadata");

                            wtr.WriteStartElement("StartingX");
                            var left = float.Parse(txtBoxFieldPositions[k].position.Left.ToString());
                            wtr.WriteString(((int)left).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("StartingY");
                            var top = firstPageHeight - float.Parse(txtBoxFieldPositions[k].position.Top.ToString());
                            wtr.WriteString(((int)top).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Width");
                            var width = float.Parse(txtBoxFieldPositions[k].position.Width.ToString());
                            wtr.WriteString(((int)width).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Height");
                            var height = float.Parse(txtBoxFieldPositions[k].position.Height.ToString());
                            wtr.WriteString(((int)height).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Tooltip");
                            wtr.WriteString(tooltip);
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("DefaultValue");
                            // DefaultValue holds the field's current value as returned by
                            // GetField, and it is the same for every widget of the field.
                            wtr.WriteString(acroFields.GetField(txtBoxFields[j]));
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("TextAlignment");
                            wtr.WriteString(justificationString);
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("TextMultiline");
                            // bool.ToString writes "True" or "False".
                            wtr.WriteString(isTxtFieldMultiLine.ToString());
                            wtr.WriteEndElement();

                            wtr.WriteEndElement();
                        }
                    }
                }


                // Process all radio buttons
                for (index = 0; index < radiobtnFields.Count; index++)
                {
                    // The export value is declared per field, not per widget, so a widget with no
                    // on-state in its appearance keys keeps the value found for an earlier widget.
                    string radiobtnExportValue = string.Empty;
                    string radiobtnValue = string.Empty;
                    PdfObject radiobtnchildvalue = null;
                    string btnGrpTooltip = string.Empty;

                    // Each radio widget position becomes its own Field element, all sharing the
                    // group name.
                    FieldPositionList fieldPositionsRadioBtn = acroFields.GetFieldPositions(radiobtnFields[index]);
                    firstPage = reader.GetPageSizeWithRotation(fieldPositionsRadioBtn[0].page);

                    var firstPageHeight = firstPage.Top - firstPage.Bottom;
                    var docWidth = firstPage.Right;
                    var docLeft = firstPage.Left;

                    iTextSharp.text.pdf.AcroFields.Item fi = acroFields.GetFieldItem(radiobtnFields[index]);
                    
                    if (fieldPositionsRadioBtn.Count > 0)
                    {
                        for (k = 0; k < fieldPositionsRadioBtn.Count; k++)
                        {
                            if (fi != null)
                            {
                                PdfDictionary curWidget = fi.GetWidget(k);
                                if (curWidget != null)
                                {
                                    // The keys of the normal appearance dictionary (/AP /N) are
                                    // the button's states. Every key other than /Off is taken as
                                    // the export value, and the last one seen wins.
                                    PdfDictionary buttonStates = curWidget.GetAsDict(PdfName.AP).GetAsDict(PdfName.N);
                                    foreach (var buttonStateType in buttonStates.Keys)
                                    {
                                        if (buttonStateType.ToString() != "/Off")
                                        {
                                            // DecodeName removes the leading slash and #xx
                                            // escapes, and the slash is added back so that every
                                            // path leaves a value that Remove(0,1) at
                                            // ButtonExportValue can strip.
                                            radiobtnExportValue = iTextSharp.text.pdf.PdfName.DecodeName(buttonStateType.ToString());
                                            radiobtnExportValue = "/" + radiobtnExportValue;
                                            
                                        }
                                    }

                                    // When no on-state exists, the value becomes "/Off" so that
                                    // ButtonExportValue writes "Off".
                                    if (radiobtnExportValue == string.Empty)
                                    {
                                        radiobtnExportValue = "/Off";
                                    }



                                    // The /AS entry holds the widget's current appearance state,
                                    // such as "/Choice1" when selected or "/Off" when not.
                                    radiobtnValue = string.Empty;
                                    //grab the value as a string
                                    radiobtnchildvalue = curWidget.Get(PdfName.AS);
                                    if (radiobtnchildvalue != null)
                                    {
                                        radiobtnValue = radiobtnchildvalue.ToString();
                                    }

                                    // Tooltip of the button group
                                    var thisField = curWidget.GetAsDict(PdfName.PARENT);
                                    // The tooltip is read only from the parent group dictionary,
                                    // so radio widgets share the group's tooltip.
                                    PdfString thisAlt = thisField.GetAsString(PdfName.TU);
                                    if (thisAlt != null)
                                    {
                                        btnGrpTooltip = thisAlt.ToUnicodeString();
                                    }
                                }
                            }
                            wtr.WriteStartElement("Field");
                            wtr.WriteStartElement("FieldType");
                            wtr.WriteString("Radio Button");
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("FieldName");
                            wtr.WriteString(radiobtnFields[index]);
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("PageNo");
                            wtr.WriteString(fieldPositionsRadioBtn[k].page.ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Metadata");

                            wtr.WriteStartElement("StartingX");
                            var left = float.Parse(fieldPositionsRadioBtn[k].position.Left.ToString());
                            wtr.WriteString(((int)left).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("StartingY");
                            var top = firstPageHeight - float.Parse(fieldPositionsRadioBtn[k].position.Top.ToString());
                            wtr.WriteString(((int)top).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Width");
                            var width = float.Parse(fieldPositionsRadioBtn[k].position.Width.ToString());
                            wtr.WriteString(((int)width).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Height");
                            var height = float.Parse(fieldPositionsRadioBtn[k].position.Height.ToString());
                            wtr.WriteString(((int)height).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Tooltip");
                            wtr.WriteString(btnGrpTooltip);
                            wtr.WriteEndElement();


                            wtr.WriteStartElement("ButtonExportValue");
                            // Drops the leading slash added above, so "/Choice1" becomes
                            // "Choice1".
                            wtr.WriteString(radiobtnExportValue.Remove(0,1));
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("ButtonChecked");
                            // An empty state stays empty, and otherwise the slash is removed, so
                            // "/Off" becomes "Off".
                            wtr.WriteString(radiobtnValue.Length > 0 ? radiobtnValue.Remove(0,1) : radiobtnValue);
                            wtr.WriteEndElement();

                            // DefaultChecked is true only when /AS names a state other than /Off.
                            // A missing /AS gives false.
                            var DefaultChecked = false;
                            if (radiobtnValue != null)
                            {
                                if (radiobtnValue == "/Off" || radiobtnValue == string.Empty)
                                    DefaultChecked = false;
                                else
                                {
                                    DefaultChecked = true;
                                }
                            }
                            wtr.WriteStartElement("DefaultChecked");
                            wtr.WriteString(DefaultChecked.ToString());
                            wtr.WriteEndElement();
                            wtr.WriteEndElement();
                        }
                    }
                }

                // Process all check boxes
                for (index = 0; index < chkBoxFields.Count; index++)
                {
                    // Check boxes follow the same per-widget pattern as radio buttons, but they
                    // write no DefaultChecked element.
                    string chkboxExportValue = string.Empty;
                    string chkboxValue = string.Empty;
 
                    PdfObject chkboxchildvalue = null;
                    string chkBoxTooltip = string.Empty;

                    FieldPositionList fieldPositionsChkBox = acroFields.GetFieldPositions(chkBoxFields[index]);
                    firstPage = reader.GetPageSizeWithRotation(fieldPositionsChkBox[0].page);

                    var firstPageHeight = firstPage.Top - firstPage.Bottom;
                    var docWidth = firstPage.Right;
                    var docLeft = firstPage.Left;

                    iTextSharp.text.pdf.AcroFields.Item fi = acroFields.GetFieldItem(chkBoxFields[index]);
                    if (fieldPositionsChkBox.Count > 0)
                    {
                        for (k = 0; k < fieldPositionsChkBox.Count; k++)
                        {
                            if (fi != null)
                            {
                                PdfDictionary curWidget = null;
                                curWidget = fi.GetWidget(k);
                                if (curWidget != null)
                                {
                                    // The export value is decoded without a slash being added
                                    // back, so ButtonExportValue is written as returned by
                                    // DecodeName. It stays empty when the only state is /Off.
                                    PdfDictionary buttonStates = curWidget.GetAsDict(PdfName.AP).GetAsDict(PdfName.N);
                                    foreach (var buttonStateType in buttonStates.Keys)
                                    {
                                        if (buttonStateType.ToString() != "/Off")
                                        {
                                            chkboxExportValue = iTextSharp.text.pdf.PdfName.DecodeName(buttonStateType.ToString());
                                        }
                                    }

                                    
                                    // The value is reset per widget, so a widget without /AS
                                    // writes an empty ButtonChecked rather than the previous
                                    // widget's state.
                                    chkboxValue = string.Empty;
                                    //grab the value as a string
                                    chkboxchildvalue = curWidget.Get(PdfName.AS);
                                    if (chkboxchildvalue != null)
                                    {
                                        chkboxValue = chkboxchildvalue.ToString();
                                    }


                                    // Tooltip of the field, taken from the parent if the widget has none
                                    var thisvalue = curWidget.GetAsString(PdfName.TU);
                                    // Unlike radio buttons, the widget's own /TU takes priority
                                    // and the parent is consulted only when the widget has none.
                                    if (thisvalue == null)
                                    {
                                        PdfDictionary curParent = curWidget.GetAsDict(PdfName.PARENT);
                                        if (curParent != null)
                                        {
                                            thisvalue = curParent.GetAsString(PdfName.TU);
                                            if (thisvalue != null)
                                            {
         
                                                chkBoxTooltip =  thisvalue.ToUnicodeString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        chkBoxTooltip =  thisvalue.ToUnicodeString();
                                    }


                                }
                            }
                            wtr.WriteStartElement("Field");
                            wtr.WriteStartElement("FieldType");
                            wtr.WriteString("Check Box");
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("FieldName");
                            wtr.WriteString(chkBoxFields[index]);
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("PageNo");
                            wtr.WriteString(fieldPositionsChkBox[k].page.ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Metadata");

                            wtr.WriteStartElement("StartingX");
                            var left = float.Parse(fieldPositionsChkBox[k].position.Left.ToString());
                            wtr.WriteString(((int)left).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("StartingY");
                            var top = firstPageHeight - float.Parse(fieldPositionsChkBox[k].position.Top.ToString());
                            wtr.WriteString(((int)top).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Width");
                            var width = float.Parse(fieldPositionsChkBox[k].position.Width.ToString());
                            wtr.WriteString(((int)width).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Height");
                            var height = float.Parse(fieldPositionsChkBox[k].position.Height.ToString());
                            wtr.WriteString(((int)height).ToString());
                            wtr.WriteEndElement();

                            wtr.WriteEndElement();

                            wtr.WriteStartElement("Tooltip");
                            wtr.WriteString(chkBoxTooltip);
                            wtr.WriteEndElement();


                            wtr.WriteStartElement("ButtonExportValue");
                            wtr.WriteString(chkboxExportValue);
                            wtr.WriteEndElement();

                            wtr.WriteStartElement("ButtonChecked");
                            // Strips the leading slash from the /AS name, so "/Yes" becomes "Yes".
                            wtr.WriteString(chkboxValue.Length > 0 ? chkboxValue.Remove(0, 1) : chkboxValue);
                            wtr.WriteEndElement();

                            wtr.WriteEndElement();
                        }
                    }
                }

                // These three calls close Fields, PDFDocument and the root, in that order.
                wtr.WriteEndElement();

                wtr.WriteEndElement();

                wtr.WriteEndElement();
                wtr.WriteEndDocument();
            }
            // Parsing the buffered text makes a malformed result throw here rather than later in
            // the caller.
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(sb.ToString());
            return xd;
        }

        /// <summary>
        /// Removes namepsace references from the xml
        /// </summary>
        /// <param name="node"></param>
        private void RemoveNamespaceAttributes(XmlNode node)
        {
            // Text nodes and other non-element nodes have a null Attributes collection, so only
            // elements are scanned.
            if (node.Attributes != null)
            {
                // The loop runs from the end of the collection, so removing an attribute never
                // shifts one that has not been visited yet.
                for (int i = node.Attributes.Count - 1; i >= 0; i--)
                {
                    // Any prefixed attribute, such as xmlns:xsi or xsi:type, and the default xmlns
                    // declaration are removed. Unprefixed attributes such as id are kept.
                    if (node.Attributes[i].Name.Contains(":")||node.Attributes[i].Name=="xmlns")
                        node.Attributes.Remove(node.Attributes[i]);
                }
            }
            // Recursion covers the whole subtree, so calling this on the document node clears
            // every element.
            foreach (XmlNode child in node.ChildNodes)
                RemoveNamespaceAttributes(child);
        }

        /// <summary>
        /// Removes namespace from xml String Data
        /// </summary>
        /// <param name="xmlData"></param>
        /// <returns></returns>
        private string RemoveAllNamespaces(string xmlData)
        {
            // The pattern matches xmlns="..." or xmlns:p="...", and xsi="..." or xsi:attr="...". A
            // value holding a double quote cannot match.
            string patternString = "xmlns(:\\w+)?=\"([^\"]+)\"|xsi(:\\w+)?=\"([^\"]+)\"";
            MatchCollection theMatches = Regex.Matches(xmlData, patternString);
            foreach (Match matches in theMatches)
            {
                // String.Replace removes every occurrence of the matched text, so a repeated
                // declaration is cleared on its first match and the later identical matches find
                // nothing left.
                xmlData = xmlData.Replace(matches.ToString(), "");
            }
            return xmlData;
        }

        /// <summary>
        /// Returns the lock data of a signature field's first widget, in the form chosen by type:
        /// "Action" gives a one-item list and "Fields" gives the field names. Any other type, a
        /// missing /Lock or any exception gives null.
        /// </summary>
        private List<string> GetSignatureLock(string fieldName, string type)
        {
            PdfReader reader = null;
            try
            {
                List<string> listVal = null;

                // A fresh reader is opened on each call, using the stored open password encoded
                // with _encoding when the file needs one, so nothing from the caller's reader is
                // shared.
                reader = _secureWithOpenPwd ? new PdfReader(_pdfFile, _encoding.GetBytes(_openPwd)) : new PdfReader(_pdfFile);
                AcroFields.Item fi = reader.AcroFields.GetFieldItem(fieldName);
                // If the field name is unknown, fi is null and this throws, which the catch below
                // turns into a null result.
                PdfDictionary curWidget = fi.GetWidget(0);
                PdfDictionary readOnlyDict = null;


                if (curWidget != null)
                {
                    // The /Lock dictionary of a signature field describes which fields become
                    // read-only once it is signed.
                    readOnlyDict = curWidget.GetAsDict(PdfName.LOCK);
                    if (readOnlyDict != null)
                    {
                        if (type == "Action")
                        {
                            listVal = GetSignatureAction(readOnlyDict);

                            return listVal;
                        }
                        else if (type == "Fields")
                        {
                            listVal = GetReadOnlyFields(readOnlyDict);

                            return listVal;
                        }
                    }
                    return null;
                }
                return null;
            }
            catch (Exception)
            {
                // Every failure, including a bad password or unreadable file, returns null, so
                // callers cannot tell an error apart from a field without a lock.
                return null;
            }
            finally
            {
                // The reader is closed on every path, including the early returns inside try.
                if (reader != null) reader.Close();
            }
        }

        /// <summary>
        /// get the Type of field lock - Include(+) or Exclude(-) Read Only fields.
        /// </summary>
        /// <param name="readOnlyDict"></param>
        /// <returns></returns>
        private List<string> GetSignatureAction(PdfDictionary readOnlyDict)
        {
            List<string> listvalue = null;
            // Reads /Action from the lock dictionary. When it is missing, the result is null, and
            // the caller then writes an empty Action element.
            PdfObject actionValue = readOnlyDict.Get(PdfName.ACTION);
            if (actionValue != null)
            {
                // The first character of the PdfName text is the slash, so "/Exclude" becomes
                // "Exclude".
                string value = actionValue.ToString().Substring(1);
                if (value != null)
                {
                    listvalue = new List<string>();

                    // Exclude maps to "-" and Include to "+". Every other action value, such as
                    // All, maps to "*".
                    switch (value)
                    {
                        case "Exclude":
                            listvalue.Add("-");
                            break;
                        case "Include":
                            listvalue.Add("+");
                            break;
                        default: //ALL
                            listvalue.Add("*");
                            break;
                    }
                }
            }
            return listvalue;
        }

        /// <summary>
        /// get the Signature fields that are to be Read Only.
        /// </summary>
        /// <param name="readOnlyDict"></param>
        /// <returns></returns>
        private List<string> GetReadOnlyFields(PdfDictionary readOnlyDict)
        {
            List<string> listvalue = null;
            if (readOnlyDict != null)
            {
                // Reads /Fields from the lock dictionary. When it is missing, the result is null.
                PdfObject readFieldValue = readOnlyDict.Get(PdfName.FIELDS);
                if (readFieldValue != null)
                {
                    // The array's text form is bracketed and comma-separated, so dropping the
                    // first character and cutting at the last "]" leaves the names. For example,
                    // "[Name, Date]" gives "Name, Date".
                    string value = readFieldValue.ToString().Substring(1);
                    // If the text has no closing bracket, LastIndexOf returns -1 and Substring
                    // throws, which propagates out to GetSignatureLock's catch.
                    string newvalue = value.Substring(0, value.LastIndexOf("]"));

                    //split the list by ','
                    string[] splitList = newvalue.Split(',');

                    // Split always returns at least one element, so an empty array "[]" produces a
                    // list holding one empty string.
                    if (splitList.Length > 0)
                    {
                        listvalue = new List<string>();
                        foreach (var field in splitList)
                        {
                            listvalue.Add(field);
                        }
                    }
                    return listvalue;
                }
            }
            return null;
        }


        /// <summary>
        /// Remove the Early generated XML File nodes. WE always just generate one node per XML.
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="formIdentifierName"></param>
        private void RemoveXmlNodes(string xmlFilePath, string formIdentifierName)
        {
            // Any failure is rethrown as a plain Exception carrying only the message, so the
            // original exception type and stack trace are lost to the caller.
            try
            {

                if (File.Exists(xmlFilePath))
                {
                    bool applyRemove = false;
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, loading does not fetch external DTDs or entities
                    // referenced by the file.
                    doc.XmlResolver = null;
                    doc.Load(xmlFilePath);


                    // Each PDFDocument element is expected to carry an id attribute, and one
                    // without it makes the indexer return null and throws.
                    XmlNodeList xnList = doc.GetElementsByTagName("PDFDocument");

                    if (xnList != null)
                    {
                        foreach (XmlNode node in xnList)
                        {
                            var thisnode = node.Attributes["id"].Value;
                            // An exact id match removes the node.
                            if (formIdentifierName == node.Attributes["id"].Value)
                            {
                                applyRemove = true;
                            }
                            else if (formIdentifierName.ToLower() == node.Attributes["id"].Value.ToLower())
                            {
                                // When the ids are equal after lowercasing, the case-insensitive
                                // compare returns 0 and applyRemove is set, so ids that differ
                                // only in case also match.
                                if (String.Compare(formIdentifierName, node.Attributes["id"].Value.ToLower(), true) != 0)
                                {
                                    applyRemove = false;
                                }
                                else
                                {
                                    applyRemove = true;
                                }
                            }
                            else if (formIdentifierName.ToUpper() == node.Attributes["id"].Value.ToUpper())
                            {
                                if (String.Compare(formIdentifierName, node.Attributes["id"].Value, true) != 0)
                                {
                                    applyRemove = false;
                                }
                                else
                                {
                                    applyRemove = true;
                                }
                            }

                            // Only the first matching node is removed. The file is saved
                            // immediately and the loop stops, which also avoids continuing over a
                            // node list whose member has just been removed.
                            if (applyRemove)
                            {
                                node.ParentNode.RemoveChild(node);

                                doc.Save(xmlFilePath);

                                break;
                            }
                        }
                    }

                }
            }
            catch (Exception xmlExc)
            {
                throw new Exception(xmlExc.Message);
            }

        }

        /// <summary>
        /// Returns true only if the file exists and loads as well-formed XML. It returns false when
        /// the file is missing or fails to parse, and it never writes to disk.
        /// </summary>
        private bool CreateINIFile(string iniPath)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                if (File.Exists(iniPath))
                {
                    // The loaded document is discarded, because this load exists only to validate
                    // the file.
                    xmlDoc.Load(iniPath);
                    return true;
                }

                return false;
            }
            catch (XmlException)
            {
                // Only XmlException is caught, so I/O or access errors propagate to the caller.
                return false;
            }
        }

        /// <summary>
        /// Checks if the DLL can even be initialized properly.
        /// </summary>
        /// <returns>If not false - then Exit Program</returns>
        private bool CheckLicense()
        {
            try
            {
                // The flag is cleared first so that each recursive retry starts from a clean
                // state.
                _hasExpired = false;
                UpdateRegistry _upRegistry = new UpdateRegistry();
                _upRegistry.GetAboutRegistryValues();
                string keyValue = string.Empty;
                keyValue = _upRegistry.GetLicensekeyInfo();

                // The license key read from the registry is handed to KSMain.GetApplication. A
                // null application or one that is not valid stops the check.
                INTERSIGNLib.KSMain _ks = new INTERSIGNLib.KSMain();
                INTERSIGNLib.Application _app = null;

                _ks.GetApplication(keyValue, out _app);
                if (_app == null)
                {
                    var _tempLic = new LicenseForm();
                    _tempLic.TrialPeriod = "Could not find License Key information of ixsaLia Signer. Cannot Proceed.";
                    _tempLic.ShowDialog();

                    // A LicenseUpdate of "0" reruns the whole check recursively, typically after a
                    // key has been entered. Each retry opens another dialog, so the recursion
                    // lasts only as long as the user keeps choosing that path.
                    if (_tempLic.LicenseUpdate == "0")
                    {
                        return CheckLicense();
                    }
                    else
                    {
                        // In the two failure paths where no usable application was obtained, the
                        // form itself is closed before false is returned.
                        this.Close();
                        _app = null;
                        _ks = null;
                        return false;
                    }
                }
                if (!_app.IsValid)
                {
                    var _tempLic = new LicenseForm();
                    _tempLic.TrialPeriod = "Could not find License Key information of ixsaLia Signer. Cannot Proceed.";
                    _tempLic.ShowDialog();

                    if (_tempLic.LicenseUpdate == "0")
                    {
                        return CheckLicense();
                    }
                    else
                    {
                        this.Close();
                        _app = null;
                        _ks = null;
                        return false;
                    }
                }

                // An unregistered or expired application sets _hasExpired before the dialog is
                // shown, and it stays set unless a retry clears it.
                if (!_app.Registered)
                {
                    _hasExpired = true;
                    var _tempLic = new LicenseForm();
                    _tempLic.TrialPeriod = "The copy of ixsaLia Signer is not registered. Please contact Evrinex Systems Support.";
                    _tempLic.ShowDialog();

                    if (_tempLic.LicenseUpdate == "0")
                    {
                        return CheckLicense();
                    }
                    else
                    {
                        _app = null;
                        _ks = null;
                        return false;
                    }
                }
                if (_app.HasExpired())
                {
                    _hasExpired = true;
                    var _tempLic = new LicenseForm();
                    _tempLic.TrialPeriod = "The trial version of the ixsaLia Signer has expired.";
                    _tempLic.ShowDialog();

                    if (_tempLic.LicenseUpdate == "0")
                    {
                        return CheckLicense();
                    }
                    else
                    {
                        _app = null;
                        _ks = null;
                        // The dialog can still report a registration, which is recorded in
                        // _registered even though this call returns false.
                        if (_tempLic.Registered)
                        {
                            _registered = true;
                        }
                        return false;
                    }
                }

                _installDate = _app.InstallDate;
                _trialPeriod = _app.TrialPeriod;

                // A positive trial period means a trial install: the register menu item is shown
                // and the remaining days are computed.
                if (_trialPeriod > 0)
                {
                    mnuAboutRegister.Visible = true;
                    // Reading the date in proper format dd/mm/yyyy 
                    var _dateFormat = new System.Globalization.DateTimeFormatInfo();
                    // The install date text is parsed as day/month/year with this pattern,
                    // regardless of the machine's culture.
                    _dateFormat.ShortDatePattern = "dd/MM/yyyy";

                    DateTime _tempDate = Convert.ToDateTime(_installDate, _dateFormat);

                    int _dateDiff = 0;
                    // Both dates are reduced to their date part through ToShortDateString, so time
                    // of day does not affect the whole-day difference.
                    _dateDiff = (DateTime.Parse(DateTime.Now.ToShortDateString()) - DateTime.Parse(_tempDate.ToShortDateString())).Days;

                    // For example, a 30-day trial installed 20 days ago leaves 30 - 20 = 10 days,
                    // and 0 or less means the trial has expired.
                    int _trialRemaining = _trialPeriod - _dateDiff;

                    if (_trialRemaining <= 0)
                    {
                        _hasExpired = true;
                        var _tempLic = new LicenseForm();
                        _tempLic.TrialPeriod = "The trial version of the ixsaLia Signer has expired.";
                        _tempLic.ShowDialog();
                        _app = null;
                        _ks = null;
                        if (_tempLic.Registered)
                        {
                            _registered = true;
                        }
                        // Here "0" retries the check, and any other answer, including "2", returns
                        // false.
                        if (_tempLic.LicenseUpdate == "0")
                        {
                            return CheckLicense();
                        }
                        else if (_tempLic.LicenseUpdate == "2")
                        {
                            return false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // The registry flags TrialPeriod1 and TrialPeriod2 record which reminder bands
                    // have already been shown, so each band's reminder appears once.
                    UpdateRegistry _trialRegistry = new UpdateRegistry();
                    Dictionary<string, object> appData = _trialRegistry.GetRegistryValues();

                    int _upRem1 = Convert.ToInt32(appData["TrialPeriod1"]);
                    int _upRem2 = Convert.ToInt32(appData["TrialPeriod2"]);

                    bool _tempTrial = false;

                    // With 15 to 11 days left and the first flag unset, the reminder is shown and
                    // only the first band is marked as seen.
                    if (_trialRemaining <= 15 && _trialRemaining >= 11 && _upRem1 == 0)
                    {
                        _tempTrial = true;

                        Dictionary<string, object> _updateTrial = new Dictionary<string, object>();
                        _updateTrial.Add("TrialPeriod1", 1);
                        _updateTrial.Add("TrialPeriod2", 0);

                        UpdateRegistry curUpdateReg = new UpdateRegistry();
                        curUpdateReg.SetRegistryValues(_updateTrial);
                    }
                    else if (_trialRemaining <= 10 && _trialRemaining >= 7 && _upRem2 == 0)
                    {
                        // With 10 to 7 days left and the second flag unset, both flags are set, so
                        // the first band's reminder cannot reappear.
                        _tempTrial = true;

                        Dictionary<string, object> _updateTrial = new Dictionary<string, object>();
                        _updateTrial.Add("TrialPeriod1", 1);
                        _updateTrial.Add("TrialPeriod2", 1);

                        UpdateRegistry curUpdateReg = new UpdateRegistry();
                        curUpdateReg.SetRegistryValues(_updateTrial);
                    }
                    else if (_trialRemaining < 7)
                    {
                        // Below 7 days the reminder is shown on every start, and no flag is
                        // written.
                        _tempTrial = true;
                    }

                    // A "0" from the reminder reruns the check and "2" aborts it. Any other answer
                    // continues to CheckForExpiry.
                    if (_tempTrial)
                    {
                        var _tempLic = new LicenseForm();
                        _tempLic.TrialPeriod = "You have " + _trialRemaining + " days remaining in your trial period of ixsaLia Signer.";
                        _tempLic.ShowDialog();

                        if (_tempLic.LicenseUpdate == "0")
                        {
                            return CheckLicense();
                        }
                        else if (_tempLic.LicenseUpdate == "2")
                        {
                            return false;
                        }
                    }

                    CheckForExpiry();
                }
                else
                {
                    mnuAboutRegister.Visible = false;
                }

                // The component mask must be at least two characters long, otherwise Substring
                // throws and the catch returns false.
                string compMask = _ks.GetComponentMask(keyValue);
                string sValid = compMask.Substring(0, 1);
                string sRegistered = compMask.Substring(1, 1);

                return true;



            }
            catch (Exception lExc)
            {
                // Any exception from the registry, the license component or date parsing is shown
                // to the user and treated as a failed check.
                MessageBox.Show("Error Message : " + lExc.Message, "ixsaLia Signer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

        }




    }
}
