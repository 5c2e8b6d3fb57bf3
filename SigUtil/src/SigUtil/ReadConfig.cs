/*
 * Loads an encrypted XML configuration and exposes its settings through read-only properties.
 * ReadConfigInfo reads the file text, DecryptData turns the Base64 Triple DES ciphertext into XML
 * using a key derived from the caller's string, and ParseConfigXML fills the fields from fixed
 * XPath locations. Callers should check the boolean result and then ErrorMessage, because after a
 * failed load the properties may hold defaults, earlier values or partly updated values.
 * TabletDisplays is the table that PenDisplay.IsPenDisplayConnected consumes.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Security.Cryptography;

namespace SigUtil
{
    public class ReadConfig
    {
        private string _errorMessage = string.Empty;
        /// <summary>
        /// Defaults to true, both before any load and when the XML lacks the setting.
        /// </summary>
        private bool _licenseRequired = true;
        /// <summary>
        /// Rows of three columns: vendor ID, ';'-separated product IDs and ';'-separated
        /// manufacturer names; null when the XML has no TabletDisplays node.
        /// </summary>
        private string[,] _tabletDisplays;
        private bool _evrinexRemote;
        private string[] _supportedDevices;

        #region Public Properties

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
        }

        public string[,] TabletDisplays
        {
            get
            {
                return _tabletDisplays;
            }
        }

        public bool LicenseRequired
        {
            get
            {
                return _licenseRequired;
            }
        }

        public bool EvrinexRemote
        {
            get
            {
                return _evrinexRemote;
            }
        }

        public string[] SupportedDevices
        {
            get
            {
                return _supportedDevices;
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns false without a new ErrorMessage for an empty path or empty decrypted text, so a
        /// message from an earlier call may remain. A missing file or bad Base64 throws, and the
        /// exception is reported in ErrorMessage. A key that does not fit normally fails the
        /// padding check and is reported the same way; if it does not, the garbled text fails to
        /// parse.
        /// </summary>
        public bool ReadConfigInfo(string strConfigFilePath, string strDecryptKey)
        {
            try
            {
                if (!string.IsNullOrEmpty(strConfigFilePath))
                {
                    string cipherString = File.ReadAllText(strConfigFilePath);
                    string decryptedXML = DecryptData(cipherString, strDecryptKey, true);
                    if (!string.IsNullOrEmpty(decryptedXML))
                    {
                        if (ParseConfigXML(decryptedXML))
                        {
                            _errorMessage = string.Empty;
                            return true;
                        }
                        else
                        {
                            _errorMessage = "Could not parse the config file.";
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                _errorMessage = "Error occured while reading the config file. Error is: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The key string is UTF-8 encoded; with useHashing its 16-byte MD5 digest becomes the
        /// Triple DES key. Without hashing, the raw bytes must be a valid Triple DES key length or
        /// setting Key throws. Decryption uses ECB with PKCS7 padding, and the plaintext is read
        /// back as UTF-8.
        /// </summary>
        private string DecryptData(string cipherString, string strDecryptKey, bool useHashing)
        {
            byte[] keyArray;
            byte[] encryptedArray = Convert.FromBase64String(cipherString);

            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(strDecryptKey));
                hashmd5.Clear();
            }
            else
            {
                keyArray = UTF8Encoding.UTF8.GetBytes(strDecryptKey);
            }

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray =
                    cTransform.TransformFinalBlock(encryptedArray, 0, encryptedArray.Length);

            // Clear releases the provider's key material once the single final block has been
            // decrypted.
            tdes.Clear();
            return UTF8Encoding.UTF8.GetString(resultArray);
        }

        private bool ParseConfigXML(string strXMLData)
        {
            try
            {
                string strTabletDisplays;
                string strLicenseRequired;
                string strEvrinexRemote;
                string strSupportedDevices;

                strTabletDisplays = "ixsaLiaSDKConfig/TabletDisplays";
                strLicenseRequired = "ixsaLiaSDKConfig/DeviceSequence/LicenseRequired";
                strEvrinexRemote = "ixsaLiaSDKConfig/DeviceSequence/EvrinexRemote";
                strSupportedDevices = "ixsaLiaSDKConfig/DeviceSequence/SupportedDevices";

                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops LoadXml from fetching external DTDs or entities referenced
                // in the document.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strXMLData);
                XmlNode nodeLicenseRequired = xmlDoc.SelectSingleNode(strLicenseRequired);
                if (nodeLicenseRequired != null)
                {
                    // Only the text TRUE, in any case, turns the flag on; any other text,
                    // including empty, turns it off.
                    if (nodeLicenseRequired.InnerText.ToUpper() == "TRUE")
                        _licenseRequired = true;
                    else
                        _licenseRequired = false;
                }
                else
                    _licenseRequired = true;

                XmlNode nodeEvrinexRemote = xmlDoc.SelectSingleNode(strEvrinexRemote);
                if (nodeEvrinexRemote != null)
                {
                    if (nodeEvrinexRemote.InnerText.ToUpper() == "TRUE")
                        _evrinexRemote = true;
                    else
                        _evrinexRemote = false;
                }
                else
                    _evrinexRemote = false;

                XmlNode nodeSupportedDevices = xmlDoc.SelectSingleNode(strSupportedDevices);
                if (nodeSupportedDevices != null)
                {
                    // Entries are split on ';' without trimming, so a trailing ';' leaves an empty
                    // last entry.
                    _supportedDevices = nodeSupportedDevices.InnerText.Split(';');
                }
                else
                    _supportedDevices = null;

                XmlNode nodeTabletDisplays = xmlDoc.SelectSingleNode(strTabletDisplays);
                if (nodeTabletDisplays != null)
                {
                    // Builds one row per child node and exactly three columns from each child's
                    // first three children, taken by position. Any child, including an XML
                    // comment, with fewer than three child nodes throws; the call then returns
                    // false, with the earlier fields already updated.
                    _tabletDisplays = new string[nodeTabletDisplays.ChildNodes.Count, 3];

                    for (int i = 0; i < _tabletDisplays.GetLength(0); ++i)
                    {
                        for (int j = 0; j < _tabletDisplays.GetLength(1); ++j)
                        {
                            _tabletDisplays[i, j] = nodeTabletDisplays.ChildNodes[i].ChildNodes[j].InnerText;
                        }
                    }
                }
                else
                    _tabletDisplays = null;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion Public Methods
    }
}
