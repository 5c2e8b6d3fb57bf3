using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace SigUtil
{
    /// <summary>
    /// Encrypts signature data for the holder of a certificate's private key: the data with a
    /// fresh AES session key and IV, and that key and IV with the certificate's RSA public key.
    /// </summary>
    public class CryptoRSA
    {
        private RSACryptoServiceProvider _remotePublicKey;
        private Aes _sessionAES;

        /// <summary>
        /// Takes the RSA public key of the certificate. Returns false if the certificate has none.
        /// </summary>
        public bool ImportRemoteCertificate(X509Certificate certificate)
        {
            try
            {
                X509Certificate2 x509 = new X509Certificate2(certificate);
                _remotePublicKey = x509.PublicKey.Key as RSACryptoServiceProvider;
                return _remotePublicKey != null;
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        /// <summary>
        /// Encrypts the data with a new AES session key and IV (CBC, PKCS7 padding).
        /// </summary>
        public byte[] Encrypt_AES(byte[] data)
        {
            _sessionAES = Aes.Create();
            using (ICryptoTransform encryptor = _sessionAES.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Returns the session key followed by the IV, encrypted with the certificate's public key
        /// (RSA OAEP), so that only the private-key holder can read them.
        /// </summary>
        public byte[] ExportSessionKeyIV_AES()
        {
            byte[] keyIV = new byte[_sessionAES.Key.Length + _sessionAES.IV.Length];
            Buffer.BlockCopy(_sessionAES.Key, 0, keyIV, 0, _sessionAES.Key.Length);
            Buffer.BlockCopy(_sessionAES.IV, 0, keyIV, _sessionAES.Key.Length, _sessionAES.IV.Length);
            return _remotePublicKey.Encrypt(keyIV, true);
        }
    }
}
