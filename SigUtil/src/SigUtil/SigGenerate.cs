/*
 * Turns raw captured signature bytes into Base64 strings for callers through
 * ISigGenerateInterface, either as an encrypted signature blob or as a PNG image. Both paths first
 * wrap the input in SignatureData. The encryption path then imports a certificate into CryptoRSA,
 * encrypts the signature data, exports the session key material and has SignatureData rebuild the
 * blob from all three. Every step writes a trace line with OutputDebugString, and any failure
 * yields null instead of an exception. GetpDocGUID separately keeps a per-user GUID in the
 * registry.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace SigUtil
{
    public class SigGenerate : ISigGenerateInterface
    {
        /// <summary>
        /// Win32 call that sends its text to an attached debugger or trace viewer; the methods'
        /// results do not depend on it.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string message);


        public SigGenerate()
        {

        }

        #region Public Methods
        
        /// <summary>
        /// Returns null when the certificate import reports false or when any step throws.
        /// Encryption, export of the session key and IV, and the rebuild all use the same
        /// nCryptoRSA instance in that order, and RebuildSigBlob receives both the encrypted data
        /// and the original input bytes.
        /// </summary>
        public string GetEncryptedSignBlob(byte[] UnencryptedSigBytes)
        {
            try
            {
                OutputDebugString("SigUtil :: In GetEncryptedSignBlob " );
                OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Before calling Init");
                SignatureData sigData = new SignatureData(UnencryptedSigBytes);

                OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Before calling CryptoRSA");
                CryptoRSA nCryptoRSA = new CryptoRSA();

                OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Before getting key bytes from the certificate");
                // The certificate comes from CertFile.SigExtractPublicKey, not from the caller;
                // X509Certificate throws if the bytes are not a certificate, which ends in the
                // catch.
                byte[] Certificate = CertFile.SigExtractPublicKey;

                OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Before getting x509Certificate object from the key bytes");
                X509Certificate x509cert = new X509Certificate(Certificate);

                OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Before calling ImportRemoteCertificate");
                bool bRetVal = nCryptoRSA.ImportRemoteCertificate(x509cert);
                if(bRetVal)
                {
                    OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Before calling Encrypt_AES");
                    byte[] encrySigBlobBytes = nCryptoRSA.Encrypt_AES(sigData.RawDataBytes);

                    OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Before calling ExportSessionKeyIV_AES");
                    byte[] SKIVByte = nCryptoRSA.ExportSessionKeyIV_AES();

                    OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Before calling RebuildSignBlob" );
                    byte[] encryptedSigBytes = sigData.RebuildSigBlob(encrySigBlobBytes, UnencryptedSigBytes, SKIVByte);

                    OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Before converting the encrypted bytes to Base64");
                    string sRetVal = Convert.ToBase64String(encryptedSigBytes);
                    OutputDebugString("SigUtil :: Out GetEncryptedSignBlob ");
                    return sRetVal;
                }
                else
                {
                    OutputDebugString("SigUtil :: GetEncryptedSignBlob :: Unable to import the certificate" );
                    return null;
                }
            }
            catch (Exception e)
            {
                OutputDebugString("SigUtil :: EncryptedSignBlob ERROR = " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Passes the drawing options straight to SignatureData.GetSignatureImage and returns the
        /// bitmap as a Base64 PNG, or null if no bitmap was produced or anything throws.
        /// </summary>
        public string GetSignatureImageData(byte[] UnencryptedSigBytes, Color lncolor, Color bkcolor,
            int width, int height, bool bCenter, bool bTransparency,
            bool bMaxUpScaleFactor, float fUpScalePercent)
        {
            try
            {
                OutputDebugString("SignUtil :: In GetSignatureImageData");
                OutputDebugString("SignUtil :: GetSignatureImageData :: Before calling Init");

                SignatureData sigData = new SignatureData(UnencryptedSigBytes);

                OutputDebugString("SignUtil :: GetSignatureImageData :: Before calling GetSignatureImage");
                Bitmap bmp = sigData.GetSignatureImage(sigData.RawDataBytes, lncolor, bkcolor, width, height,
                        bCenter, bTransparency, bMaxUpScaleFactor, fUpScalePercent);

                if (bmp != null)
                {
                    MemoryStream imageStream = new MemoryStream();
                    // PNG can carry an alpha channel, so transparency in the bitmap is kept in the
                    // encoded bytes.
                    bmp.Save(imageStream, ImageFormat.Png);
                    // The bitmap is disposed as soon as its bytes are in the stream; ToArray is
                    // read before Close, while the stream still holds them.
                    bmp.Dispose();
                    Byte[] imageBytes = imageStream.ToArray();
                    imageStream.Close();
                    String final = Convert.ToBase64String(imageBytes);
                    OutputDebugString("SignUtil :: Out GetSignatureImageData" );
                    return final;
                }
                else
                {
                    OutputDebugString("SigUtil :: GetSignatureImageData :: Unable to generate the BITMAP image from GetSignatureImage" );
                    return null;
                }
            }
            catch (Exception e)
            {
                OutputDebugString("SigUtil :: GetSignatureImageData ERROR = " + e.Message);
                return null;
            }
        }
        #endregion

        #region For ixsaLia SigCapture SDK

        /// <summary>
        /// Returns a GUID string that stays the same for the current user across calls. The key
        /// under HKEY_CURRENT_USER is opened writable; if the key is missing it is created with a
        /// new GUID, if only the value is missing a new GUID is stored, and otherwise the value is
        /// read back. Returns an empty string only when the key cannot be created.
        /// </summary>
        public string GetpDocGUID()
        {
            string keyPath = @"Software\ixsaLia SigCapture SDK";
            RegistryKey pDocsRegKey = Registry.CurrentUser.OpenSubKey(keyPath, true);
            string sGuid = string.Empty;

            if (pDocsRegKey == null)
            {
                Guid nGuid = Guid.NewGuid();
                sGuid = nGuid.ToString();
                pDocsRegKey = Registry.CurrentUser.CreateSubKey(keyPath);
                if (pDocsRegKey == null)
                {
                    return string.Empty;
                }
                pDocsRegKey.SetValue("ixsaLiaGUID", sGuid);
            }
            else
            {
                if (pDocsRegKey.GetValue("ixsaLiaGUID", null) == null)
                {
                    sGuid = Guid.NewGuid().ToString();
                    pDocsRegKey.SetValue("ixsaLiaGUID", sGuid);
                }
                else
                {
                    // The stored value is returned as text without checking that it is in GUID
                    // format.
                    sGuid = pDocsRegKey.GetValue("ixsaLiaGUID", string.Empty).ToString();
                }
            }
            pDocsRegKey.Close();
            return sGuid;
        }

        #endregion For ixsaLia SigCapture SDK
    }
}
