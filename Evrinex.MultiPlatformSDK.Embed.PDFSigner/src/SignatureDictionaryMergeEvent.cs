/*
 * Copies signature dictionary entries across PdfSigner signature events: the first dictionary
 * received is kept, and each later one gets its entries merged in.
 */
using iText.Layout;
using iText.Layout.Element;
using iText.Forms;
using iText.Forms.Fields;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Annot;
using iText.Signatures;
using iText.Kernel.Colors;

namespace Evrinex.MultiPlatformSDK.Embed.PDFSigner
{
    public class SignatureDictionaryMergeEvent: PdfSigner.ISignatureEvent{
        PdfSignature signatureDict;
        void PdfSigner.ISignatureEvent.GetSignatureDictionary(PdfSignature signatureDictionary){
            if(signatureDict==null){
                signatureDict=signatureDictionary;
            }else{
                PdfDictionary existingDictionary=signatureDict.GetPdfObject();
                PdfDictionary newDictionary=signatureDictionary.GetPdfObject();
                // Keys already in the new dictionary are overwritten, so the first dictionary's
                // values win on a clash.
                newDictionary.PutAll(existingDictionary);
            }
        }

    }
}
