/*
 * Turns the open state and permission settings of the PDF at _pdfFile into the enable flags held
 * in m_SecureOptions and into the _securedDoc marker, then calls SetOptions. The file is opened
 * with iTextSharp's PdfReader, using the open password when _secureWithOpenPwd is set. The
 * reader's IsEncrypted result and its Permissions value pick one of three routes. Unencrypted
 * files get almost every tool. An encrypted file opened with _openWithPermissions and a
 * Permissions value of -1028 gets the same. Any other encrypted file is matched against a fixed
 * list of combinations of six PdfEncryptor checks, with the print entries decided before that list
 * and a few shared assignments after it. _hideFormFields and _hideDeleteFields then trim the field
 * tools, and any exception skips SetOptions and shows a message box instead.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.xml.xmp;
using log4net;
using Microsoft.Win32;
using SignTool.Properties;
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SignTool
{
    public partial class PDFSigner
    {
        #region Sets the security permissions
        /// <summary>
        /// Recomputes every m_SecureOptions flag for the current _pdfFile and hands them to
        /// SetOptions. With no file open, only Open, Recent files, Preferences and the certificate
        /// path stay enabled. With a file open, the result depends on whether it is encrypted and,
        /// if so, on its permission bits.
        /// </summary>
        private void SetPermissions()
        {
            // Everything up to and including the SetOptions call sits in this one try. An
            // exception from the reader constructor, from AcroFields, from a PdfEncryptor check or
            // from SetOptions itself therefore goes to the catch's message box and then to the
            // finally block.
            try
            {
                // _pdfFile alone chooses between the document path and the no-document path. The
                // path is passed unchanged to PdfReader, so an empty or missing file fails in the
                // constructor and ends in the catch block. By then the only flags written are the
                // snapshot values below, which equal the controls' current state.
                if (this._pdfFile != null)
                {
                    // Snapshot the current enabled state of the zoom, page navigation and save
                    // controls. These flags are not recalculated from permissions, so SetOptions
                    // reapplies them as they are.
                    this.m_SecureOptions.ToolZoomOut = this.hToolZoomOut.Enabled;
                    // Each of these flags copies its control's own Enabled value. On the document
                    // path, SetOptions is therefore handed the same state for these controls that
                    // they already have.
                    this.m_SecureOptions.ToolZoomIn = this.hToolZoomIn.Enabled;
                    this.m_SecureOptions.ToolFirstPage = this.hToolFirstPage.Enabled;
                    this.m_SecureOptions.ToolLastPage = this.hToolLastPage.Enabled;
                    this.m_SecureOptions.ToolNextPage = this.hToolNextPage.Enabled;
                    this.m_SecureOptions.ToolPreviousPage = this.hToolPreviousPage.Enabled;
                    // Saving is captured here and is never derived from permissions anywhere in
                    // this method. Only Save As (MenuFileSaveAs) is decided by the document path
                    // below.
                    this.m_SecureOptions.ToolSave = this.hToolSave.Enabled;
                    this.m_SecureOptions.MenuFileSave = this.mnuFileSave.Enabled;

                    // Cleared first so that the finally block never closes a reader left over from
                    // an earlier call if the constructor below throws.
                    this._reader = null;
                    // _openPwd is read only in this branch, so a password stored while
                    // _secureWithOpenPwd is false is ignored. The bytes depend on _encoding: the
                    // same text in another encoding gives different bytes, and the open can then
                    // fail. A null _openPwd makes Encoding.GetBytes throw ArgumentNullException,
                    // which the catch block reports.
                    if (this._secureWithOpenPwd)
                    {
                        // An encrypted file needs the open password as bytes in _encoding. Without
                        // it, PdfReader throws and the catch block reports the error.
                        this._reader = new PdfReader(this._pdfFile, this._encoding.GetBytes(this._openPwd));
                    }
                    else
                    {
                        // An encrypted file whose open password is empty can still be read through
                        // this constructor. This is how the IsEncrypted branch below can be
                        // reached without _secureWithOpenPwd being set.
                        this._reader = new PdfReader(this._pdfFile);
                    }

                    //If document has no form fields we disable the export metadata menu item
                    if (this._reader.AcroFields.GetSignatureNames().Count > 0 || this._reader.AcroFields.GetBlankSignatureNames().Count > 0 || this._exportMetaDataToXml == true)
                        this.mnuToolsExportMetaData.Enabled = true;
                    else this.mnuToolsExportMetaData.Enabled = false;

                    //check to be done with the document permissions
                    if (this._reader.IsEncrypted())
                    {
                        // Set only by the permission patterns that allow content modification
                        // together with fill-in and annotations. When it stays false, Erase and
                        // the Delete button are forced off after the chain.
                        Boolean IsECBRequired = false;//Means ECB document
                        //document opened with permission password
                        if (this._openWithPermissions && this._reader.Permissions == -1028)
                        {
                            // With full permissions, the document is treated as not secured.
                            // _securedDoc is true only for unencrypted files and the ECB patterns.
                            this._securedDoc = false;

                            // This branch writes the print, navigation, panel, file and
                            // preferences flags itself. The print check, and the shared
                            // assignments that follow the pattern chain, are in the else part and
                            // do not run for this case. A file with the same Permissions value but
                            // opened without _openWithPermissions goes through the pattern chain
                            // instead.
                            this.m_SecureOptions.Signing = true;
                            this.m_SecureOptions.EditFormFields = true;
                            this.m_SecureOptions.MenuFilePrint = true;
                            this.m_SecureOptions.MenuFilePrintPreview = true;
                            this.m_SecureOptions.ToolPrint = true;
                            this.m_SecureOptions.ToolPrintPreview = true;
                            this.m_SecureOptions.ToolComments = true;
                            this.m_SecureOptions.ToolPencil = true;
                            // ToolErase is false in every path of this method. The IsECBRequired
                            // test after this if/else would also clear it, because this branch
                            // never sets IsECBRequired.
                            this.m_SecureOptions.ToolErase = false;
                            this.m_SecureOptions.AttachButton = true;
                            // Trace for -1028 with _openWithPermissions: DeleteButton is true
                            // here, IsECBRequired stays false, the test after the chain sets
                            // DeleteButton back to false, and SetOptions receives false.
                            this.m_SecureOptions.DeleteButton = true;
                            // MenuToolsExtractPages is true only here and for unencrypted files.
                            // Every permission pattern in the chain below sets it to false.
                            this.m_SecureOptions.MenuToolsExtractPages = true;
                            this.m_SecureOptions.MenuToolsDeletePages = true;
                            this.m_SecureOptions.MenuToolsInsertPages = true;
                            this.m_SecureOptions.MenuToolsReplacePages = true;
                            this.m_SecureOptions.ToolcmbNavigation = true;
                            this.m_SecureOptions.ToolcmbZoom = true;
                            this.m_SecureOptions.ToollblPageNo = true;
                            this.m_SecureOptions.MenuFileClose = true;
                            this.m_SecureOptions.ToolSignatureFields = true;
                            this.m_SecureOptions.ToolAttachments = true;
                            this.m_SecureOptions.MenuFileSaveAs = true;
                            // Recent files, Preferences, Open and the certificate path are written
                            // only here, in the unencrypted branch and in the no-document branch.
                            // The permission patterns leave these four at whatever value the
                            // previous call stored.
                            this.m_SecureOptions.MenuFileRecentFile = true;
                            this.m_SecureOptions.MenuToolsPreferences = true;
                            this.m_SecureOptions.MenuFileOpen = true;
                            this.m_SecureOptions.MenuFileCertPfxPath = true;
                            this.m_SecureOptions.ToolElectronicSignature = true;
                            this.m_SecureOptions.ToolTextbox = true;
                            this.m_SecureOptions.ToolRadioButton = true;
                            this.m_SecureOptions.ToolCheckbox = true;
                            this.m_SecureOptions.ToolListbox = true;
                            this.m_SecureOptions.ToolCombobox = true;
                            this.m_SecureOptions.MenuInsertElectronicSignature = true;
                            this.m_SecureOptions.MenuInsertTextbox = true;
                            this.m_SecureOptions.MenuInsertRadioButton = true;
                            this.m_SecureOptions.MenuInsertCheckbox = true;
                            this.m_SecureOptions.MenuInsertListbox = true;
                            this.m_SecureOptions.MenuInsertCombobox = true;
                            this.m_SecureOptions.MenuDeleteFields = true;
                            this.m_SecureOptions.ToolDeleteFields = true;
                            // ToolSign is separate from Signing. The fill-in patterns set Signing
                            // true but ToolSign false, while this branch, the ECB patterns and
                            // unencrypted files set both to true.
                            this.m_SecureOptions.ToolSign = true;
                            // _hideFormFields removes the field-designing and page tools but keeps
                            // the electronic-signature insert menu. This mirrors the same block in
                            // the ECB branches.
                            if (this._hideFormFields == true)
                            {
                                // Insert, delete and replace pages go off together with the field
                                // tools. MenuToolsExtractPages keeps the true set above, so
                                // extracting pages is still offered in this branch when fields are
                                // hidden.
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;
                                // In this branch MenuFileSecureDoc is written only when
                                // _hideFormFields is set. With the flag clear it keeps its
                                // previous value, because the shared assignment that clears it for
                                // encrypted files sits in the else part below.
                                this.m_SecureOptions.MenuFileSecureDoc = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                // Nothing in this block touches Signing or EditFormFields, so
                                // existing fields can still be filled and signed while the tools
                                // that create fields are off.
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                // This is kept true on purpose, unlike the other insert entries,
                                // so a signature can still be placed while the field tools are
                                // hidden.
                                this.m_SecureOptions.MenuInsertElectronicSignature = true;
                                // ToolElectronicSignature is not written in this block, so the
                                // toolbar signature button keeps the true set above alongside the
                                // menu entry.
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;
                                // Both delete-field flags end false whenever _hideFormFields is
                                // set. _hideDeleteFields is read only in the else part, so its
                                // value does not matter here.
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else
                            {
                                // These five repeat the values set above. In this part only the
                                // delete-field pair depends on a flag.
                                this.m_SecureOptions.ToolTextbox = true;
                                this.m_SecureOptions.ToolCheckbox = true;
                                this.m_SecureOptions.ToolRadioButton = true;
                                this.m_SecureOptions.ToolListbox = true;
                                this.m_SecureOptions.ToolCombobox = true;

                                // _hideDeleteFields can remove field deletion even when the field
                                // tools are shown.
                                if (this._hideDeleteFields == true)
                                {
                                    // In every path of this method, ToolDeleteFields and
                                    // MenuDeleteFields are assigned together with the same value,
                                    // so the menu and the toolbar always agree on field deletion.
                                    this.m_SecureOptions.ToolDeleteFields = false;
                                    this.m_SecureOptions.MenuDeleteFields = false;
                                }
                                else
                                {
                                    this.m_SecureOptions.ToolDeleteFields = true;
                                    this.m_SecureOptions.MenuDeleteFields = true;
                                }
                            }
                        }
                        else
                        {
                            // The print tools follow the print bits alone, separately from the
                            // combination chain below. Either full or degraded printing enables
                            // all four print entries.
                            if (PdfEncryptor.IsPrintingAllowed(this._reader.Permissions) || PdfEncryptor.IsDegradedPrintingAllowed(this._reader.Permissions))
                            {
                                // This check reads only the print bits, and the chain below reads
                                // six other checks, so printing and editing combine freely. For
                                // example, a file allowing fill-in, copy and screen readers but
                                // not printing matches the fill-in pattern: Signing is on and all
                                // four print entries are off.
                                this.m_SecureOptions.MenuFilePrint = true;
                                this.m_SecureOptions.MenuFilePrintPreview = true;
                                this.m_SecureOptions.ToolPrint = true;
                                this.m_SecureOptions.ToolPrintPreview = true;

                                // _securedDoc is cleared in both print outcomes, so the print bits
                                // never affect it. Only an ECB pattern further down sets it back
                                // to true.
                                this._securedDoc = false;
                            }
                            else
                            {
                                // Preview goes off with print, so print preview follows the print
                                // permission and not the ability to view the file.
                                this.m_SecureOptions.MenuFilePrint = false;
                                this.m_SecureOptions.MenuFilePrintPreview = false;
                                this.m_SecureOptions.ToolPrint = false;
                                this.m_SecureOptions.ToolPrintPreview = false;

                                this._securedDoc = false;
                            }

                            //if first option is checked in set security option(that is Allow printing,copying of text etc)
                            //and second option in set security option is not checked like(Changing Document,Signing ,Filling of Fields etc.)
                            if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && !PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && !PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Printing/assembly/copy pattern: no filling, signing or
                                // annotation. Only the insert and delete page entries are offered.
                                this._securedDoc = false;

                                // Every condition in this chain tests all six checks, so at most
                                // one branch matches. Assembly, copy and screen readers allowed,
                                // with modify contents, fill-in and annotations denied, selects
                                // this branch. Allowing fill-in as well matches no branch and
                                // falls through to the final message.
                                this.m_SecureOptions.Signing = false;
                                this.m_SecureOptions.EditFormFields = false;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = false;
                                this.m_SecureOptions.ToolPencil = false;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = false;
                                this.m_SecureOptions.DeleteButton = false;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                // Insert and delete pages are the only editing entries this
                                // pattern enables. Replace and extract stay off, and DeleteButton
                                // stays false because IsECBRequired is not set here.
                                this.m_SecureOptions.MenuToolsDeletePages = true;
                                this.m_SecureOptions.MenuToolsInsertPages = true;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                // ToolElectronicSignature and MenuInsertElectronicSignature are
                                // both off, matching Signing being false, so no signature can be
                                // started from either the toolbar or the menu.
                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            //if first option is not checked in set security option(that is Allow printing,copying of text etc)
                            //and second option in set security option is checked like(Filling of Fields etc.)
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && !PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Fill-in without annotations: fields can be filled and signed,
                                // but ToolSign and all design and page tools stay off.
                                this._securedDoc = false;

                                // Filling and signing are granted, but ToolSign is false, so
                                // signing must go through the other entries. Field creation and
                                // deletion stay off, since only filling is permitted by this
                                // combination.
                                this.m_SecureOptions.Signing = true;
                                this.m_SecureOptions.EditFormFields = true;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = false;
                                this.m_SecureOptions.ToolPencil = false;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = false;
                                // DeleteButton false agrees with what the IsECBRequired test after
                                // the chain would set anyway for this pattern.
                                this.m_SecureOptions.DeleteButton = false;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            //if first option is not checked in set security option(that is Allow printing,copying of text etc)
                            //and second option in set security option is checked like (Filling of Fields and Annoations etc.)
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Fill-in plus annotations: comments, pencil and attachments are
                                // allowed in addition to filling. Field design and page tools stay
                                // off.
                                this._securedDoc = false;

                                this.m_SecureOptions.Signing = true;
                                this.m_SecureOptions.EditFormFields = true;
                                this.m_SecureOptions.ToolSign = false;
                                // ToolComments, ToolPencil and AttachButton follow the annotation
                                // permission. This is the only difference from the fill-in-only
                                // pattern above.
                                this.m_SecureOptions.ToolComments = true;
                                this.m_SecureOptions.ToolPencil = true;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = true;
                                // DeleteButton is true here, but this pattern does not set
                                // IsECBRequired, so the test after the chain turns it off.
                                // Annotations can therefore be added while the Delete button ends
                                // disabled.
                                this.m_SecureOptions.DeleteButton = true;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            //if first option is checked in set security option(that is Allow printing,copying of text etc)
                            //and second option in set security option is not checked like(Filling of Fields ,changing document etc.)
                            else if (PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Modify contents, fill-in and annotations: this gives near-full
                                // editing, and the document counts as secured. Extract pages stays
                                // off, unlike in the -1028 case.
                                IsECBRequired = true;
                                this._securedDoc = true;

                                // Assembly is denied in this pattern, yet insert, delete and
                                // replace pages are enabled below. Page editing here follows the
                                // modify-contents bit, not the assembly bit.
                                this.m_SecureOptions.Signing = true;
                                this.m_SecureOptions.EditFormFields = true;
                                this.m_SecureOptions.ToolSign = true;
                                this.m_SecureOptions.ToolComments = true;
                                this.m_SecureOptions.ToolPencil = true;
                                // Erase stays false even in the ECB patterns. IsECBRequired only
                                // prevents the later test from clearing flags and never turns
                                // Erase on.
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = true;
                                // DeleteButton survives here, because IsECBRequired is true and
                                // the test after the chain skips clearing it. The ECB patterns are
                                // the only encrypted results where the Delete button ends enabled.
                                this.m_SecureOptions.DeleteButton = true;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = true;
                                this.m_SecureOptions.MenuToolsInsertPages = true;
                                this.m_SecureOptions.MenuToolsReplacePages = true;

                                // All field-design tools are offered, as for an unencrypted file.
                                // The _hideFormFields block below may take most of them away
                                // again.
                                this.m_SecureOptions.ToolElectronicSignature = true;
                                this.m_SecureOptions.ToolTextbox = true;
                                this.m_SecureOptions.ToolRadioButton = true;
                                this.m_SecureOptions.ToolCheckbox = true;
                                this.m_SecureOptions.ToolListbox = true;
                                this.m_SecureOptions.ToolCombobox = true;

                                this.m_SecureOptions.MenuInsertElectronicSignature = true;
                                this.m_SecureOptions.MenuInsertTextbox = true;
                                this.m_SecureOptions.MenuInsertRadioButton = true;
                                this.m_SecureOptions.MenuInsertCheckbox = true;
                                this.m_SecureOptions.MenuInsertListbox = true;
                                this.m_SecureOptions.MenuInsertCombobox = true;
                                this.m_SecureOptions.MenuDeleteFields = true;
                                this.m_SecureOptions.ToolDeleteFields = true;

                                // This is the same hiding rule as in the -1028 case. It is applied
                                // after the flags above were set to true, so it must stay below
                                // them.
                                if (this._hideFormFields == true)
                                {
                                    // MenuToolsExtractPages is already false in this pattern, so
                                    // with _hideFormFields every page tool ends disabled.
                                    this.m_SecureOptions.MenuToolsInsertPages = false;
                                    this.m_SecureOptions.MenuToolsDeletePages = false;
                                    this.m_SecureOptions.MenuToolsReplacePages = false;
                                    // The shared assignment after the chain clears
                                    // MenuFileSecureDoc again for every encrypted pattern, so this
                                    // write gives the same final value.
                                    this.m_SecureOptions.MenuFileSecureDoc = false;
                                    this.m_SecureOptions.MenuDeleteFields = false;
                                    this.m_SecureOptions.MenuInsertCheckbox = false;
                                    this.m_SecureOptions.MenuInsertListbox = false;
                                    this.m_SecureOptions.MenuInsertTextbox = false;
                                    this.m_SecureOptions.MenuInsertCombobox = false;
                                    this.m_SecureOptions.MenuInsertRadioButton = false;
                                    // ToolElectronicSignature keeps the true set earlier in this
                                    // branch, so both signature entries remain while the other
                                    // field tools are hidden.
                                    this.m_SecureOptions.MenuInsertElectronicSignature = true;
                                    this.m_SecureOptions.ToolTextbox = false;
                                    this.m_SecureOptions.ToolCheckbox = false;
                                    this.m_SecureOptions.ToolRadioButton = false;
                                    this.m_SecureOptions.ToolListbox = false;
                                    this.m_SecureOptions.ToolCombobox = false;
                                    this.m_SecureOptions.ToolDeleteFields = false;
                                }
                                else
                                {
                                    // With _hideFormFields false, the five field tools end true,
                                    // and only deletion depends on _hideDeleteFields.
                                    this.m_SecureOptions.ToolTextbox = true;
                                    this.m_SecureOptions.ToolCheckbox = true;
                                    this.m_SecureOptions.ToolRadioButton = true;
                                    this.m_SecureOptions.ToolListbox = true;
                                    this.m_SecureOptions.ToolCombobox = true;

                                    // With both hide flags set, deletion is already off from the
                                    // block above. This test only matters when field tools are
                                    // shown.
                                    if (this._hideDeleteFields == true)
                                    {
                                        this.m_SecureOptions.ToolDeleteFields = false;
                                        this.m_SecureOptions.MenuDeleteFields = false;
                                    }
                                    else
                                    {
                                        this.m_SecureOptions.ToolDeleteFields = true;
                                        this.m_SecureOptions.MenuDeleteFields = true;
                                    }
                                }
                            }
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && !PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && !PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Copy and screen readers only: view-only, with every editing tool
                                // off.
                                this._securedDoc = false;

                                // Copy and screen readers do not unlock any tool in this method.
                                // This pattern, the screen-readers-only pattern and the no-bits
                                // pattern below therefore give identical flags.
                                this.m_SecureOptions.Signing = false;
                                this.m_SecureOptions.EditFormFields = false;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = false;
                                this.m_SecureOptions.ToolPencil = false;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = false;
                                this.m_SecureOptions.DeleteButton = false;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && !PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && !PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Assembly without copy: only the insert and delete page entries
                                // remain.
                                this._securedDoc = false;

                                // These flags equal those of the assembly-with-copy pattern. The
                                // copy bit only decides which branch matches: no branch in the
                                // chain sets different flags because of it.
                                this.m_SecureOptions.Signing = false;
                                this.m_SecureOptions.EditFormFields = false;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = false;
                                this.m_SecureOptions.ToolPencil = false;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = false;
                                this.m_SecureOptions.DeleteButton = false;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = true;
                                this.m_SecureOptions.MenuToolsInsertPages = true;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && !PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Same tool set as the fill-in pattern above, for documents that
                                // also deny copying.
                                this._securedDoc = false;

                                // Same flags as the copy-allowed fill-in pattern. Both Signing and
                                // EditFormFields are true while every design and page tool is off.
                                this.m_SecureOptions.Signing = true;
                                this.m_SecureOptions.EditFormFields = true;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = false;
                                this.m_SecureOptions.ToolPencil = false;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = false;
                                this.m_SecureOptions.DeleteButton = false;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Same tool set as fill-in plus annotations, with copying denied.
                                this._securedDoc = false;

                                // Annotation tools are on and DeleteButton is set true. As in the
                                // copy-allowed version, the test after the chain clears
                                // DeleteButton.
                                this.m_SecureOptions.Signing = true;
                                this.m_SecureOptions.EditFormFields = true;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = true;
                                this.m_SecureOptions.ToolPencil = true;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = true;
                                this.m_SecureOptions.DeleteButton = true;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else if (PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // ECB pattern without copy permission. Editing is the same as the
                                // copy-allowed ECB case.
                                IsECBRequired = true;
                                // Matches only when modify contents, fill-in and annotations are
                                // allowed and assembly is denied. The copy bit is the only
                                // difference from the earlier ECB pattern, and the resulting flags
                                // are the same.
                                this._securedDoc = true;

                                this.m_SecureOptions.Signing = true;
                                this.m_SecureOptions.EditFormFields = true;
                                this.m_SecureOptions.ToolSign = true;
                                this.m_SecureOptions.ToolComments = true;
                                this.m_SecureOptions.ToolPencil = true;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = true;
                                this.m_SecureOptions.DeleteButton = true;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = true;
                                this.m_SecureOptions.MenuToolsInsertPages = true;
                                this.m_SecureOptions.MenuToolsReplacePages = true;

                                this.m_SecureOptions.ToolElectronicSignature = true;
                                this.m_SecureOptions.ToolTextbox = true;
                                this.m_SecureOptions.ToolRadioButton = true;
                                this.m_SecureOptions.ToolCheckbox = true;
                                this.m_SecureOptions.ToolListbox = true;
                                this.m_SecureOptions.ToolCombobox = true;

                                this.m_SecureOptions.MenuInsertElectronicSignature = true;
                                this.m_SecureOptions.MenuInsertTextbox = true;
                                this.m_SecureOptions.MenuInsertRadioButton = true;
                                this.m_SecureOptions.MenuInsertCheckbox = true;
                                this.m_SecureOptions.MenuInsertListbox = true;
                                this.m_SecureOptions.MenuInsertCombobox = true;
                                this.m_SecureOptions.MenuDeleteFields = true;
                                this.m_SecureOptions.ToolDeleteFields = true;

                                // This block must stay after the true assignments above. Moving it
                                // earlier would let those assignments re-enable the hidden field
                                // and page tools.
                                if (this._hideFormFields == true)
                                {
                                    this.m_SecureOptions.MenuToolsInsertPages = false;
                                    this.m_SecureOptions.MenuToolsDeletePages = false;
                                    this.m_SecureOptions.MenuToolsReplacePages = false;
                                    this.m_SecureOptions.MenuFileSecureDoc = false;
                                    this.m_SecureOptions.MenuDeleteFields = false;
                                    this.m_SecureOptions.MenuInsertCheckbox = false;
                                    this.m_SecureOptions.MenuInsertListbox = false;
                                    this.m_SecureOptions.MenuInsertTextbox = false;
                                    this.m_SecureOptions.MenuInsertCombobox = false;
                                    this.m_SecureOptions.MenuInsertRadioButton = false;
                                    this.m_SecureOptions.MenuInsertElectronicSignature = true;
                                    this.m_SecureOptions.ToolTextbox = false;
                                    this.m_SecureOptions.ToolCheckbox = false;
                                    this.m_SecureOptions.ToolRadioButton = false;
                                    this.m_SecureOptions.ToolListbox = false;
                                    this.m_SecureOptions.ToolCombobox = false;
                                    this.m_SecureOptions.ToolDeleteFields = false;
                                }
                                else
                                {
                                    this.m_SecureOptions.ToolTextbox = true;
                                    this.m_SecureOptions.ToolCheckbox = true;
                                    this.m_SecureOptions.ToolRadioButton = true;
                                    this.m_SecureOptions.ToolListbox = true;
                                    this.m_SecureOptions.ToolCombobox = true;

                                    if (this._hideDeleteFields == true)
                                    {
                                        this.m_SecureOptions.ToolDeleteFields = false;
                                        this.m_SecureOptions.MenuDeleteFields = false;
                                    }
                                    else
                                    {
                                        this.m_SecureOptions.ToolDeleteFields = true;
                                        this.m_SecureOptions.MenuDeleteFields = true;
                                    }
                                }
                            }
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && !PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && !PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Screen readers only: view-only.
                                this._securedDoc = false;

                                // Only screen-reader access is granted. The print entries still
                                // come from the separate print check above, so this view-only
                                // result may allow printing.
                                this.m_SecureOptions.Signing = false;
                                this.m_SecureOptions.EditFormFields = false;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = false;
                                this.m_SecureOptions.ToolPencil = false;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = false;
                                this.m_SecureOptions.DeleteButton = false;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && !PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && !PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && !PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // No bits set: view-only.
                                this._securedDoc = false;

                                // All six checks are false. A file that still permits printing
                                // lands here with only the print entries on, besides the shared
                                // panels set after the chain.
                                this.m_SecureOptions.Signing = false;
                                this.m_SecureOptions.EditFormFields = false;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = false;
                                this.m_SecureOptions.ToolPencil = false;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = false;
                                this.m_SecureOptions.DeleteButton = false;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && !PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && !PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && !PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Assembly only, also without screen readers: insert and delete
                                // pages remain.
                                this._securedDoc = false;

                                // Screen-reader access does not change the flags either. This
                                // result equals the assembly-only pattern that has screen readers
                                // allowed.
                                this.m_SecureOptions.Signing = false;
                                this.m_SecureOptions.EditFormFields = false;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = false;
                                this.m_SecureOptions.ToolPencil = false;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = false;
                                this.m_SecureOptions.DeleteButton = false;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = true;
                                this.m_SecureOptions.MenuToolsInsertPages = true;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && !PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && !PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Fill-in only, without screen readers.
                                this._securedDoc = false;

                                // Same flags as the fill-in patterns that allow screen readers.
                                // Copy is denied here too; a file allowing fill-in and copy but
                                // not screen readers matches no branch at all.
                                this.m_SecureOptions.Signing = true;
                                this.m_SecureOptions.EditFormFields = true;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = false;
                                this.m_SecureOptions.ToolPencil = false;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = false;
                                this.m_SecureOptions.DeleteButton = false;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else if (!PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && !PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // Fill-in plus annotations, without screen readers.
                                this._securedDoc = false;

                                // Same flags as fill-in plus annotations with screen readers.
                                // DeleteButton is cleared after the chain because IsECBRequired
                                // stays false.
                                this.m_SecureOptions.Signing = true;
                                this.m_SecureOptions.EditFormFields = true;
                                this.m_SecureOptions.ToolSign = false;
                                this.m_SecureOptions.ToolComments = true;
                                this.m_SecureOptions.ToolPencil = true;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = true;
                                this.m_SecureOptions.DeleteButton = true;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = false;
                                this.m_SecureOptions.MenuToolsInsertPages = false;
                                this.m_SecureOptions.MenuToolsReplacePages = false;

                                this.m_SecureOptions.ToolElectronicSignature = false;
                                this.m_SecureOptions.ToolTextbox = false;
                                this.m_SecureOptions.ToolRadioButton = false;
                                this.m_SecureOptions.ToolCheckbox = false;
                                this.m_SecureOptions.ToolListbox = false;
                                this.m_SecureOptions.ToolCombobox = false;

                                this.m_SecureOptions.MenuInsertElectronicSignature = false;
                                this.m_SecureOptions.MenuInsertTextbox = false;
                                this.m_SecureOptions.MenuInsertRadioButton = false;
                                this.m_SecureOptions.MenuInsertCheckbox = false;
                                this.m_SecureOptions.MenuInsertListbox = false;
                                this.m_SecureOptions.MenuInsertCombobox = false;
                                this.m_SecureOptions.MenuDeleteFields = false;
                                this.m_SecureOptions.ToolDeleteFields = false;
                            }
                            else if (PdfEncryptor.IsModifyContentsAllowed(this._reader.Permissions) && !PdfEncryptor.IsAssemblyAllowed(this._reader.Permissions) && !PdfEncryptor.IsCopyAllowed(this._reader.Permissions) && PdfEncryptor.IsFillInAllowed(this._reader.Permissions) && PdfEncryptor.IsModifyAnnotationsAllowed(this._reader.Permissions) && !PdfEncryptor.IsScreenReadersAllowed(this._reader.Permissions))
                            {
                                // ECB pattern without copy or screen readers.
                                IsECBRequired = true;
                                // The third and last pattern that sets IsECBRequired and
                                // _securedDoc. Any new pattern meant to keep the Delete button
                                // must set IsECBRequired the same way, and must be placed before
                                // the final else so that it is reached.
                                this._securedDoc = true;

                                this.m_SecureOptions.Signing = true;
                                this.m_SecureOptions.EditFormFields = true;
                                this.m_SecureOptions.ToolSign = true;
                                this.m_SecureOptions.ToolComments = true;
                                this.m_SecureOptions.ToolPencil = true;
                                this.m_SecureOptions.ToolErase = false;
                                this.m_SecureOptions.AttachButton = true;
                                this.m_SecureOptions.DeleteButton = true;
                                this.m_SecureOptions.MenuToolsExtractPages = false;
                                this.m_SecureOptions.MenuToolsDeletePages = true;
                                this.m_SecureOptions.MenuToolsInsertPages = true;
                                this.m_SecureOptions.MenuToolsReplacePages = true;

                                this.m_SecureOptions.ToolElectronicSignature = true;
                                this.m_SecureOptions.ToolTextbox = true;
                                this.m_SecureOptions.ToolRadioButton = true;
                                this.m_SecureOptions.ToolCheckbox = true;
                                this.m_SecureOptions.ToolListbox = true;
                                this.m_SecureOptions.ToolCombobox = true;

                                this.m_SecureOptions.MenuInsertElectronicSignature = true;
                                this.m_SecureOptions.MenuInsertTextbox = true;
                                this.m_SecureOptions.MenuInsertRadioButton = true;
                                this.m_SecureOptions.MenuInsertCheckbox = true;
                                this.m_SecureOptions.MenuInsertListbox = true;
                                this.m_SecureOptions.MenuInsertCombobox = true;
                                this.m_SecureOptions.MenuDeleteFields = true;
                                this.m_SecureOptions.ToolDeleteFields = true;

                                // This is the same hiding rule as in the other ECB patterns and
                                // the -1028 branch, so a change to one copy needs the same change
                                // in all four.
                                if (this._hideFormFields == true)
                                {
                                    this.m_SecureOptions.MenuToolsInsertPages = false;
                                    this.m_SecureOptions.MenuToolsDeletePages = false;
                                    this.m_SecureOptions.MenuToolsReplacePages = false;
                                    this.m_SecureOptions.MenuFileSecureDoc = false;
                                    this.m_SecureOptions.MenuDeleteFields = false;
                                    this.m_SecureOptions.MenuInsertCheckbox = false;
                                    this.m_SecureOptions.MenuInsertListbox = false;
                                    this.m_SecureOptions.MenuInsertTextbox = false;
                                    this.m_SecureOptions.MenuInsertCombobox = false;
                                    this.m_SecureOptions.MenuInsertRadioButton = false;
                                    this.m_SecureOptions.MenuInsertElectronicSignature = true;
                                    this.m_SecureOptions.ToolTextbox = false;
                                    this.m_SecureOptions.ToolCheckbox = false;
                                    this.m_SecureOptions.ToolRadioButton = false;
                                    this.m_SecureOptions.ToolListbox = false;
                                    this.m_SecureOptions.ToolCombobox = false;
                                    this.m_SecureOptions.ToolDeleteFields = false;
                                }
                                else
                                {
                                    // The five field tools end true when fields are not hidden,
                                    // and only the delete pair depends on _hideDeleteFields.
                                    this.m_SecureOptions.ToolTextbox = true;
                                    this.m_SecureOptions.ToolCheckbox = true;
                                    this.m_SecureOptions.ToolRadioButton = true;
                                    this.m_SecureOptions.ToolListbox = true;
                                    this.m_SecureOptions.ToolCombobox = true;

                                    // _hideDeleteFields is checked after the tools are enabled, so
                                    // it can only remove deletion and never restore it.
                                    if (this._hideDeleteFields == true)
                                    {
                                        this.m_SecureOptions.ToolDeleteFields = false;
                                        this.m_SecureOptions.MenuDeleteFields = false;
                                    }
                                    else
                                    {
                                        this.m_SecureOptions.ToolDeleteFields = true;
                                        this.m_SecureOptions.MenuDeleteFields = true;
                                    }
                                }
                            }
                            else
                            {
                                // When no pattern matches, only this message is shown. Signing,
                                // field and page flags are left unchanged: CloseDocument, which
                                // runs before every open, turned them off, so the document is
                                // view-only.
                                System.Windows.Forms.MessageBox.Show("Unable to set the security permissions.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            }

                            //Secure the document option in menu
                            this.m_SecureOptions.MenuFileSecureDoc = false;

                            // Navigation, zoom, page label, signature-field and attachment panels
                            // stay available for every encrypted document, whichever pattern
                            // matched.
                            this.m_SecureOptions.ToolcmbNavigation = true;
                            // Trace for an unmatched file, one allowing fill-in and copy but
                            // denying screen readers and everything else: no branch matches, the
                            // message box appears, the print flags come from the earlier check,
                            // and these panels are still turned on.
                            this.m_SecureOptions.ToolcmbZoom = true;
                            this.m_SecureOptions.ToollblPageNo = true;
                            this.m_SecureOptions.ToolSignatureFields = true;
                            this.m_SecureOptions.ToolAttachments = true;
                        }

                        // This runs for every encrypted document. Only the three permission
                        // patterns that include modify-contents, fill-in and annotations (with
                        // assembly off) set IsECBRequired; every other encrypted case loses the
                        // Delete button and Erase here, even where its branch enabled
                        // DeleteButton.
                        if (IsECBRequired == false)
                        {
                            // Every branch already sets ToolErase false. This line changes
                            // something only for the unmatched case, where the chain left
                            // ToolErase at its previous value.
                            this.m_SecureOptions.ToolErase = false;
                            // IsECBRequired is declared false inside the encrypted branch on every
                            // call, so a value from an earlier document never carries over into
                            // this test.
                            this.m_SecureOptions.DeleteButton = false;
                        }

                        // Save As and Close are available for every encrypted document, including
                        // the unmatched case.
                        this.m_SecureOptions.MenuFileSaveAs = true;
                        // These two assignments sit after the inner if/else, so they also cover
                        // the unmatched case, which otherwise leaves them unchanged. In the -1028
                        // branch they simply repeat the true values already set.
                        this.m_SecureOptions.MenuFileClose = true;
                    }
                    else
                    {
                        //make all enable
                        this._securedDoc = true;

                        // An unencrypted document gets every tool except Erase, which is off in
                        // every path of this method. Secure Document is offered only here.
                        this.m_SecureOptions.Signing = true;
                        // An unencrypted file has no permission bits to check, so printing and
                        // every signing and field tool are set without any test.
                        this.m_SecureOptions.EditFormFields = true;
                        this.m_SecureOptions.MenuFilePrint = true;
                        this.m_SecureOptions.MenuFilePrintPreview = true;
                        this.m_SecureOptions.ToolPrint = true;
                        this.m_SecureOptions.ToolPrintPreview = true;
                        this.m_SecureOptions.ToolComments = true;
                        this.m_SecureOptions.ToolPencil = true;
                        this.m_SecureOptions.ToolErase = false;
                        this.m_SecureOptions.AttachButton = true;
                        this.m_SecureOptions.DeleteButton = true;
                        // Extract pages is on here and in the -1028 branch only.
                        this.m_SecureOptions.MenuToolsExtractPages = true;
                        this.m_SecureOptions.MenuToolsDeletePages = true;
                        this.m_SecureOptions.MenuToolsInsertPages = true;
                        this.m_SecureOptions.MenuToolsReplacePages = true;
                        // Navigation and panel flags are set here directly, because the shared
                        // assignments after the permission chain belong to the encrypted branch
                        // only.
                        this.m_SecureOptions.ToolcmbNavigation = true;
                        this.m_SecureOptions.ToolcmbZoom = true;
                        this.m_SecureOptions.ToollblPageNo = true;
                        this.m_SecureOptions.MenuFileClose = true;
                        this.m_SecureOptions.ToolSignatureFields = true;
                        this.m_SecureOptions.ToolAttachments = true;
                        this.m_SecureOptions.MenuFileSaveAs = true;
                        // These four are also the entries kept on in the no-document branch, so
                        // they are on in every path that assigns them.
                        this.m_SecureOptions.MenuFileRecentFile = true;
                        this.m_SecureOptions.MenuToolsPreferences = true;
                        this.m_SecureOptions.MenuFileOpen = true;
                        this.m_SecureOptions.MenuFileCertPfxPath = true;
                        this.m_SecureOptions.ToolElectronicSignature = true;
                        this.m_SecureOptions.ToolTextbox = true;
                        this.m_SecureOptions.ToolRadioButton = true;
                        this.m_SecureOptions.ToolCheckbox = true;
                        this.m_SecureOptions.ToolListbox = true;
                        this.m_SecureOptions.ToolCombobox = true;

                        this.m_SecureOptions.MenuInsertElectronicSignature = true;
                        this.m_SecureOptions.MenuInsertTextbox = true;
                        this.m_SecureOptions.MenuInsertRadioButton = true;
                        this.m_SecureOptions.MenuInsertCheckbox = true;
                        this.m_SecureOptions.MenuInsertListbox = true;
                        this.m_SecureOptions.MenuInsertCombobox = true;

                        // The signature and field tools are assigned several times in this branch,
                        // always true. The final values seen by SetOptions are those, together
                        // with the delete-field pair decided below.
                        this.m_SecureOptions.ToolElectronicSignature = true;
                        this.m_SecureOptions.ToolTextbox = true;
                        this.m_SecureOptions.ToolRadioButton = true;
                        this.m_SecureOptions.ToolCheckbox = true;
                        this.m_SecureOptions.ToolListbox = true;
                        this.m_SecureOptions.ToolCombobox = true;

                        this.m_SecureOptions.MenuInsertElectronicSignature = true;
                        this.m_SecureOptions.MenuInsertTextbox = true;
                        this.m_SecureOptions.MenuInsertRadioButton = true;
                        this.m_SecureOptions.MenuInsertCheckbox = true;
                        this.m_SecureOptions.MenuInsertListbox = true;
                        this.m_SecureOptions.MenuInsertCombobox = true;
                        this.m_SecureOptions.MenuDeleteFields = true;
                        this.m_SecureOptions.ToolDeleteFields = true;

                        // MenuFileSecureDoc ends true only here. Every encrypted path either sets
                        // it false or, in the -1028 branch without _hideFormFields, leaves the
                        // previous value.
                        this.m_SecureOptions.MenuFileSecureDoc = true;
                        // ToolSign is on, so an unencrypted file offers the sign button as well as
                        // Signing.
                        this.m_SecureOptions.ToolSign = true;

                        this.m_SecureOptions.ToolTextbox = true;
                        this.m_SecureOptions.ToolCheckbox = true;
                        this.m_SecureOptions.ToolRadioButton = true;
                        this.m_SecureOptions.ToolListbox = true;
                        this.m_SecureOptions.ToolCombobox = true;

                        // Field deletion still respects _hideDeleteFields, although
                        // _hideFormFields is not consulted for unencrypted files.
                        if (this._hideDeleteFields == true)
                        {
                            this.m_SecureOptions.ToolDeleteFields = false;
                            this.m_SecureOptions.MenuDeleteFields = false;
                        }
                        else
                        {
                            this.m_SecureOptions.ToolDeleteFields = true;
                            this.m_SecureOptions.MenuDeleteFields = true;
                        }
                    }

                    // Every path reaching this point went through one of the two constructors
                    // without an exception, so _reader is non-null here.
                    if (this._reader != null)
                    {
                        // The reader is closed here once the flags are computed. The finally block
                        // closes it again on every path, including after this one.
                        this._reader.Close();
                    }
                }
                else
                {
                    // No document is open, so everything tied to a document is off, including the
                    // zoom, navigation and save controls captured above for open files.
                    this.m_SecureOptions.Signing = false;
                    // With Signing and EditFormFields off, nothing signable is offered until a
                    // document is set and this method runs again.
                    this.m_SecureOptions.EditFormFields = false;
                    this.m_SecureOptions.MenuFilePrint = false;
                    this.m_SecureOptions.MenuFilePrintPreview = false;
                    this.m_SecureOptions.ToolPrint = false;
                    this.m_SecureOptions.ToolPrintPreview = false;
                    this.m_SecureOptions.ToolComments = false;
                    this.m_SecureOptions.ToolPencil = false;
                    this.m_SecureOptions.ToolErase = false;
                    this.m_SecureOptions.AttachButton = false;
                    this.m_SecureOptions.DeleteButton = false;
                    this.m_SecureOptions.MenuToolsExtractPages = false;
                    this.m_SecureOptions.MenuToolsDeletePages = false;
                    this.m_SecureOptions.MenuToolsInsertPages = false;
                    this.m_SecureOptions.MenuToolsReplacePages = false;
                    this.m_SecureOptions.MenuFileSecureDoc = false;
                    // Unlike the encrypted path, where these always end true, the navigation, zoom
                    // and page label controls are switched off here.
                    this.m_SecureOptions.ToolcmbNavigation = false;
                    this.m_SecureOptions.ToolcmbZoom = false;
                    this.m_SecureOptions.ToollblPageNo = false;
                    this.m_SecureOptions.MenuFileClose = false;
                    this.m_SecureOptions.ToolSignatureFields = false;
                    this.m_SecureOptions.ToolAttachments = false;
                    this.m_SecureOptions.MenuFileSaveAs = false;
                    // These entries stay usable without a document so the user can open a file or
                    // change settings.
                    this.m_SecureOptions.MenuFileRecentFile = true;
                    this.m_SecureOptions.MenuToolsPreferences = true;
                    this.m_SecureOptions.MenuFileOpen = true;
                    // ToolSign sits among the kept entries but is set false. Only Recent files,
                    // Preferences, Open and the certificate path stay on without a document.
                    this.m_SecureOptions.ToolSign = false;
                    // Choosing the certificate path needs no document, so this is one of the four
                    // entries left enabled.
                    this.m_SecureOptions.MenuFileCertPfxPath = true;

                    // MenuFileSecureDoc was already cleared a few lines earlier, and both writes
                    // give false.
                    this.m_SecureOptions.MenuFileSecureDoc = false;

                    this.m_SecureOptions.ToolElectronicSignature = false;
                    this.m_SecureOptions.ToolTextbox = false;
                    this.m_SecureOptions.ToolRadioButton = false;
                    this.m_SecureOptions.ToolCheckbox = false;
                    this.m_SecureOptions.ToolListbox = false;
                    this.m_SecureOptions.ToolCombobox = false;

                    this.m_SecureOptions.MenuInsertElectronicSignature = false;
                    this.m_SecureOptions.MenuInsertTextbox = false;
                    this.m_SecureOptions.MenuInsertRadioButton = false;
                    this.m_SecureOptions.MenuInsertCheckbox = false;
                    this.m_SecureOptions.MenuInsertListbox = false;
                    this.m_SecureOptions.MenuInsertCombobox = false;
                    this.m_SecureOptions.MenuDeleteFields = false;
                    this.m_SecureOptions.ToolDeleteFields = false;

                    // In the document path these eight flags are copied from the controls. This
                    // branch is the only place in this method that turns them off, and the next
                    // document path copies whatever enabled state the controls then have.
                    this.m_SecureOptions.ToolZoomOut = false;
                    this.m_SecureOptions.ToolZoomIn = false;
                    this.m_SecureOptions.ToolFirstPage = false;
                    this.m_SecureOptions.ToolLastPage = false;
                    this.m_SecureOptions.ToolNextPage = false;
                    this.m_SecureOptions.ToolPreviousPage = false;
                    // Save and the save menu are off with no document, matching Save As above.
                    this.m_SecureOptions.ToolSave = false;
                    this.m_SecureOptions.MenuFileSave = false;
                }

                //set the options
                this.SetOptions();
                // Reached only on success. SetOptions is skipped when an exception occurs, so the
                // previous flags stay applied to the UI.
                return;
            }
            catch (Exception ex)
            {
                // Any failure, such as a wrong password or an unreadable file, is reported with
                // the exception text. The flags set so far are not applied.
                System.Windows.Forms.MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                // _stamper is not opened in this method but is closed here on every exit path, so
                // any stamper open from elsewhere is closed when this method runs.
                if (this._stamper != null)
                {
                    // The finally block also runs after the return on success and after the catch
                    // on failure, so _stamper is closed whichever way the method ends.
                    this._stamper.Close();
                }
                // When the reader constructor threw, _reader is null because it was cleared before
                // the constructor, and this test skips Close.
                if (this._reader != null)
                {
                    // On the success path this is a second Close on the reader closed after the
                    // permission checks. On a failure after the constructor, it is the only Close.
                    this._reader.Close();
                }
            }
        }
        #endregion
    }
}
