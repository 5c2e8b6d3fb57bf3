/*
 * Declares the contract for turning unencrypted signature bytes into either an encrypted string or
 * image data, and for reading a document identifier string.
 */
using System;
using System.Drawing;

namespace SigUtil
{
    /// <summary>
    /// The public methods of SigGenerate.
    /// </summary>
    public interface ISigGenerateInterface
    {
        string GetEncryptedSignBlob(byte[] UnencryptedSigBytes);

        /// <summary>
        /// Takes the same raw bytes as GetEncryptedSignBlob, plus colours, size, centring,
        /// transparency and upscaling options, and returns the image data as a string.
        /// </summary>
        string GetSignatureImageData(byte[] UnencryptedSigBytes, Color lncolor, Color bkcolor,
            int width, int height, bool bCenter, bool bTransparency,
            bool bMaxUpScaleFactor, float fUpScalePercent);

        string GetpDocGUID();
    }
}
