/*
 * Keeps the designer's preferences, recent-file list and license data in two XML files under the
 * common application data folder, and reads product details from a read-only machine registry key.
 * Preferences travel as flat name/value dictionaries. GetRegistryValues creates the preference
 * file with defaults when it is absent and then flattens it. SetRegistryValues writes changed
 * values back into elements that already exist. The recent-file list is left out of those
 * dictionaries, so it is read and replaced only through GetRecentFileList and
 * UpdateRecentFileList. License data is stored TripleDES-encrypted under a key kept in the common
 * data file, which GetLicensekeyInfo creates on first use before decrypting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using System.Runtime.InteropServices;

namespace SignTool
{
    /// <summary>        
    /// This class is use to handle all registry operations.        
    /// </summary>
    public class UpdateRegistry
    {
        /// <summary>
        /// Writable handle to the designer key under the current user; null when the key does not
        /// exist.
        /// </summary>
        RegistryKey _rkey;
        /// <summary>
        /// Writable handle opened from the registry path with RecentFileList appended; null when
        /// that key does not exist.
        /// </summary>
        RegistryKey _rRFLKey;
        /// <summary>
        /// Read-only handle under the local machine that GetAboutRegistryValues reads product
        /// details from; when it is null, the built-in defaults are used.
        /// </summary>
        RegistryKey _rAboutkey;
        string _regPath = "Software\\ixsaLia Signer\\Designer";
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool GetCurrentHwProfile(IntPtr fProfile);

        string xmlFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Preferences XML that every preference and recent-file method loads and rewrites; the
        /// constructor creates its folder.
        /// </summary>
        string PreferencesFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ixsaLia Signer\\ixsaLiaDesignerPref.xml";
        /// <summary>
        /// Second XML file, holding the encryption key in AppKey and the encrypted license key in
        /// AuthKey; CreateCommonDataXmlFile creates it.
        /// </summary>
        string CommonDataFloderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ixsaLia Signer\\CommonData.xml";


        /// <summary>        
        /// Opens the registry keys and makes sure the common data folder exists.        
        /// </summary>
        public UpdateRegistry()
        {
           
            // OpenSubKey returns null rather than throwing when a key is missing, so each handle
            // may be null and is checked before use.
            _rkey = Registry.CurrentUser.OpenSubKey(_regPath, true);
            _rRFLKey = Registry.CurrentUser.OpenSubKey(_regPath + "RecentFileList", true);
            _rAboutkey = Registry.LocalMachine.OpenSubKey("Software\\ixsaLia Signer", false);
            string dataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ixsaLia Signer";
            // Creating the folder here lets the later Save calls on both XML files succeed on
            // first run.
            if (!Directory.Exists(dataFolderPath))
            {
                Directory.CreateDirectory(dataFolderPath);
            }
        }
        
       



        /// <summary>        
        /// Dispose all registry Key.        
        /// </summary>
        ~UpdateRegistry()
        {
            // The registry keys are closed only when the object is finalized, so the handles stay
            // open for the lifetime of each instance.
            if (_rkey != null) _rkey.Close();
            if (_rRFLKey != null) _rRFLKey.Close();
            if (_rAboutkey != null) _rAboutkey.Close();
                
        }

        /// <summary>        
        /// Sets the Registry values for the corresponding key passed through the dictionary.        
        /// </summary>
        /// <param name="ApplyValues">key and its corresponding value to be stoed in registry</param>
        public void SetRegistryValues(Dictionary<string, object> ApplyValues) 
        {
            
            // Only the preferences XML file is written; no registry value is changed, whatever the
            // method name suggests.
            UpdateXmlFiles(ApplyValues);            
        }

        /// <summary>
        /// Overwrites the text of existing preference elements whose names match dictionary keys.
        /// Keys with no matching element are ignored and no elements are added, so the file's
        /// layout always comes from LoadXmlData.
        /// </summary>
        private void UpdateXmlFiles(Dictionary<string, object> ApplyValues)
        {
            try
            {
                XmlDocument xmldocResult = new XmlDocument();
                xmldocResult.Load(PreferencesFilePath);
                XmlElement root = xmldocResult.DocumentElement;
                if (root != null)
                {
                    foreach (XmlNode allNode in root.ChildNodes)
                    {
                        // An element with more than one child is treated as a group, such as
                        // LicenseInformation with its two trial entries, and its children are
                        // matched by name. Any other element, including an empty RecentFileList,
                        // is matched by its own name.
                        if (allNode.ChildNodes.Count > 1)
                        {
                            foreach (XmlNode node in allNode.ChildNodes)
                            {
                                // Dictionary keys are unique, so at most one pair matches;
                                // Convert.ToString turns a value such as the integer 0 into the
                                // text 0.
                                var KeyValue = ApplyValues.Where(i => i.Key == node.Name).ToList();
                                if (KeyValue.Count > 0)
                                {
                                    node.InnerText = Convert.ToString(KeyValue[0].Value);
                                }
                            }
                        }
                        else
                        {
                            var KeyValue = ApplyValues.Where(i => i.Key == allNode.Name).ToList();
                            if (KeyValue.Count > 0)
                            {
                                allNode.InnerText = Convert.ToString(KeyValue[0].Value);
                            }
                        }
                    }
                    // Saving rewrites the whole document, with the updated texts in place.
                    xmldocResult.Save(PreferencesFilePath);
                }

            }
            catch (Exception e)
            {
                // Any failure, including a missing or malformed file, is shown to the user and
                // swallowed, so the caller gets no signal that nothing was saved.
                MessageBox.Show("ixsaLia Forms Designer is unable to complete this operation. The problem is " + e.Message, "ixsaLia Forms Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
      
      
        /// <summary>        
        /// Gets the list of files recently opened by the user from registry.        
        /// </summary>        
        ///  <returns>Dictinary of filenames with stored in RecentFilelist</returns>
        public Dictionary<string, object> GetRecentFileList()
        {
            // Element names become the keys and their texts the file paths, in document order; a
            // repeated element name makes Add throw.
            Dictionary<string, object> diRecentFileList = new Dictionary<string, object>();
            XmlDocument XmlDocRecentFile = new XmlDocument();
            // Load throws when the preferences file is missing or malformed; unlike
            // GetRegistryValues, this method does not create the file.
            XmlDocRecentFile.Load(PreferencesFilePath);
            XmlElement root = XmlDocRecentFile.DocumentElement;
            if (root != null)
            {
                // The path starts at the document, so it matches only when the root element has
                // the name that LoadXmlData writes.
                XmlNode recentfilec = XmlDocRecentFile.SelectSingleNode("ixsaLiaDesignerInformation/RecentFileList");
                if (recentfilec != null)
                {
                    foreach (XmlNode childNode in recentfilec.ChildNodes)
                    {
                        diRecentFileList.Add(childNode.Name, childNode.InnerText);
                    }
                }
            }
            return diRecentFileList;
        }

        /// <summary>        
        /// Update the list of files recently opened by the user into registry.        
        /// </summary>        
        /// <param name="newValues">Dictionary key and its corresponding value to be stoed in registry</param>
        /// <returns> Returns true on succcessfully updating registry.</returns>
        public bool UpdateRecentFileList(Dictionary<string, object> newValues)
        {
            XmlDocument xmldocResult = new XmlDocument();
            xmldocResult.Load(PreferencesFilePath);
            XmlElement root = xmldocResult.DocumentElement;
            if (root != null)
            {
                // An empty dictionary leaves the file untouched, and the method still returns
                // true.
                if (newValues.Count > 0)
                {
                    XmlNode filemax = xmldocResult.SelectSingleNode("ixsaLiaDesignerInformation/FileMax");
                    // The dictionary must carry a FileMax entry, or the indexer throws. The entry
                    // is then removed from the caller's own dictionary, so only file entries
                    // remain for the loop below.
                    filemax.InnerText = newValues["FileMax"].ToString();
                    newValues.Remove("FileMax");
                    // Both the FileMax and the RecentFileList elements must exist in the file; a
                    // missing one leaves a null node, and the next call on it throws.
                    XmlNode recentfilec = xmldocResult.SelectSingleNode("ixsaLiaDesignerInformation/RecentFileList");
                    // RemoveAll drops every previous entry and attribute, so the list is replaced
                    // as a whole rather than merged.
                    recentfilec.RemoveAll();
                    XmlElement recentfile;
                    foreach (KeyValuePair<string, object> childNode in newValues)
                    {
                        // Each key becomes an element name, so keys must be valid XML names; each
                        // value is written as its ToString text.
                        recentfile = xmldocResult.CreateElement(childNode.Key);
                        recentfile.InnerText = childNode.Value.ToString();
                        recentfilec.AppendChild(recentfile);
                    }
                    xmldocResult.Save(PreferencesFilePath);
                }
            }
            // Failures surface as exceptions, never as false.
            return true;
        }
        
        /// <summary>        
        /// Get the registry details if the keys exits.else create the registry with registry default values        
        /// </summary>        
        /// <returns>return the registry values as dictionary</returns>
        public Dictionary<string, object> GetRegistryValues()
        {
            Dictionary<string, object> returnvalues = new Dictionary<string, object>();
            // An existing file is parsed as it is; a malformed one makes ParsingXmlData throw
            // rather than being replaced.
            if (File.Exists(PreferencesFilePath))
            {
                returnvalues = ParsingXmlData();
            }
            else
            {
                // On first run the defaults from LoadXmlData are written and then parsed, so the
                // caller gets, for example, GridSize 18, GridDisplay 1, ShowPopup 1 and FileMax 5.
                // If writing fails, an empty dictionary is returned.
                bool resulttemp = CreatePreferenceFile();
                if (resulttemp)
                {
                    returnvalues = ParsingXmlData();
                }
            }
            return returnvalues;
        }
        #region Constants for Encry /Decry

        /// <summary>
        /// Encode a string - This version uses the built in Encoding class.
        /// </summary>
        /// <param name="toEncrypt">Value to be encrypted</param>
        /// <param name="useHashing">Depends on whether hashing is used or not</param>
        /// <returns></returns>
        public string EncryptData(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);
            // The key comes from the common data file, or is a newly generated GUID string when
            // none is stored there.
            string key = GetEncryptionKey();
            if (useHashing)
            {
                // MD5 turns a key string of any length into 16 bytes, which TripleDES accepts as a
                // two-part key.
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);
            // Without hashing, the raw UTF-8 bytes are used, and TripleDES accepts only 16 or 24
            // bytes, so the key string must be exactly that long.
            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            // ECB with PKCS7 padding pads the input up to the next multiple of 8 bytes. A 10-byte
            // string gives 16 bytes of cipher text, which is 24 Base64 characters; an 8-byte
            // string also gives 16 bytes.
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        /// <summary>
        /// This method usefull for decryption
        /// </summary>
        /// <param name="cipherString">Key to be decrypted</param>
        /// <param name="useHashing">Depends on whether hashing is used or not</param>
        /// <returns></returns>
        public string DecryptData(string cipherString, bool useHashing)
        {
            byte[] keyArray;
            // The input must be Base64, or FromBase64String throws FormatException. It must also
            // come from EncryptData with the same key and the same useHashing flag.
            byte[] toEncryptArray = Convert.FromBase64String(cipherString);
            string key = GetEncryptionKey();
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                hashmd5.Clear();
            }
            else
                keyArray = UTF8Encoding.UTF8.GetBytes(key);

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            // TransformFinalBlock removes the PKCS7 padding, so the decoded UTF-8 text has the
            // original length.
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return UTF8Encoding.UTF8.GetString(resultArray);
        }
        #endregion
        /// <summary>
        /// This method is used to store Signing Certificate to persnal store of curent user.
        /// </summary>
        /// <param name="certPath">Path of the Signing Certificate</param>
        /// <param name="certPassword">Password of the Signing Certificate</param>
        /// <returns>true if saved, false otherwise</returns>
        public bool InstallPFX(string certPath, string certPassword)
        {
            try
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = null;
                // Trim makes a password of only whitespace count as none, so the file is opened
                // with a null password. A null certPassword throws here and ends in the catch
                // below.
                if (certPassword.Trim() == string.Empty)
                {
                    // PersistKeySet keeps the imported private key in the key store after this
                    // object is gone, so the certificate added below keeps its private key.
                    certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(certPath, (string)null, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.PersistKeySet);
                }
                else
                {
                    certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(certPath, certPassword, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.PersistKeySet);
                }

                System.Security.Cryptography.X509Certificates.X509Store store = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
                store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadWrite);
                // Looking up the thumbprint among all certificates, valid or not, avoids adding a
                // duplicate; a certificate that is already installed still counts as success.
                System.Security.Cryptography.X509Certificates.X509Certificate2Collection certs = store.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, certificate.Thumbprint, false);
                if (certs.Count == 0)
                {
                    bool fileExist = false;
                    fileExist = System.IO.File.Exists(certPath);
                    if (fileExist == true)
                    {
                        store.Add(certificate);
                    }
                }
                store.Close();
            }
            catch (Exception ex)
            {
                // ERROR_INVALID_PASSWORD, whatever the system language.
                if (ex.HResult == unchecked((int)0x80070056))
                {
                    MessageBox.Show("The specified password is incorrect.", "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(ex.Message, "ixsaLia Forms Designer", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                // Every failure shows a message and returns false, so callers need only check the
                // return value.
                return false;
            }
            return true;
        }


        /// <summary>
        /// Builds the About fields from the machine registry key. It falls back to built-in
        /// defaults in two cases: the key is absent, or its Product Name value is missing or empty.
        /// The two default sets differ only in product name and version. The license and support
        /// entries are added only when PDFSigner._licenseRequired is set.
        /// </summary>
        public Dictionary<string, object> GetAboutRegistryValues()
        {
            Dictionary<string, object> returnValues = new Dictionary<string, object>();
            if (_rAboutkey != null)
            {
                string resultstr = null;
                // The empty default sends a missing value to the fallback branch instead of giving
                // null.
                resultstr = (string)_rAboutkey.GetValue("Product Name", "");
                if (!resultstr.Equals("", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The other values are read without defaults, so any that are missing are
                    // stored as null entries.
                    returnValues.Add("ProductName", (string)_rAboutkey.GetValue("Product Name"));
                    returnValues.Add("CopyRight", (string)_rAboutkey.GetValue("Copyright"));
                    returnValues.Add("UserName", (string)_rAboutkey.GetValue("User Name"));
                    returnValues.Add("CompanyName", (string)_rAboutkey.GetValue("Company"));
                    returnValues.Add("Version", (string)_rAboutkey.GetValue("Version"));
                    returnValues.Add("SetupPath", (string)_rAboutkey.GetValue("Setup Path"));
                    if (PDFSigner._licenseRequired)
                    {
                        returnValues.Add("LicenseKey", (string)_rAboutkey.GetValue("License Key"));
                        returnValues.Add("Support", (string)_rAboutkey.GetValue("Support"));
                    }
                }
                else
                {
                    returnValues.Add("ProductName", "ixsaLia Signer v2.4");
                    returnValues.Add("CopyRight", "Copyright 2012, Example Vendor, Inc.");
                    returnValues.Add("UserName", string.Empty);
                    returnValues.Add("CompanyName", string.Empty);
                    returnValues.Add("Version", "2.4");
                    returnValues.Add("SetupPath", Application.StartupPath);
                    if (PDFSigner._licenseRequired)
                    {
                        returnValues.Add("LicenseKey", string.Empty);
                        returnValues.Add("Support", "www.vendor.example");
                    }
                }
            }
            else
            {
                returnValues.Add("ProductName", "ixsaLia Signer v2.2");
                returnValues.Add("CopyRight", "Copyright 2012, Example Vendor, Inc.");
                returnValues.Add("UserName", string.Empty);
                returnValues.Add("CompanyName", string.Empty);
                returnValues.Add("Version", "2.2");
                returnValues.Add("SetupPath", Application.StartupPath);
                if (PDFSigner._licenseRequired)
                {
                    returnValues.Add("LicenseKey", string.Empty);
                    returnValues.Add("Support", "www.vendor.example");
                }
            }
            return returnValues;
        }



        #region CreatePreferenceFile
        /// <summary>
        /// This method gives the encryption key for encryption and decryption
        /// </summary>
        /// <returns>returns string thas has key</returns>
        private string GetEncryptionKey()
        {
            // A missing file and an empty AppKey element both fall through to the GUID branch.
            string key = GetKeyfromConfig();
            if (!string.IsNullOrEmpty(key))
            {
                return key;
            }
            else
            {
                // A generated GUID is kept only when CreateCommonDataXmlFile writes it as AppKey;
                // until that file exists, each call returns a different key.
                Guid keyGuid = Guid.NewGuid();
                string key1 = keyGuid.ToString();
                return key1;
            }
        }

        /// <summary>
        /// This method reads the encryption key from XMl file
        /// </summary>
        /// <returns>key representing string</returns>
        private string GetKeyfromConfig()
        {
            string key = string.Empty;
            // Both branches of the license flag read the AppKey element in the same way, so the
            // result does not depend on the flag.
            if (PDFSigner._licenseRequired)
            {
                if (File.Exists(CommonDataFloderPath))
                {
                    XmlDocument doc = new XmlDocument();
                    // Load throws on a malformed common data file, and the exception is not caught
                    // here.
                    doc.Load(CommonDataFloderPath);
                    string xPath = "ixsaLiaSignerInformation/AppKey";
                    XmlNode node = doc.SelectSingleNode(xPath);
                    if (node != null)
                    {
                        key = node.InnerText.ToString();
                        return key;
                    }
                    else
                    {
                        return key;
                    }
                }
                else
                {
                    key = string.Empty;
                }
            }
            else
            {
                if (File.Exists(CommonDataFloderPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(CommonDataFloderPath);
                    string xPath = "ixsaLiaSignerInformation/AppKey";
                    XmlNode node = doc.SelectSingleNode(xPath);
                    if (node != null)
                    {
                        key = node.InnerText.ToString();
                        
                        return key;
                    }
                    else
                    {
                        return key;
                    }
                }
                else
                {
                    key = string.Empty;
                }
            }                  
            return key;
        }

        /// <summary>
        /// Writes a default preferences file when none can be loaded and returns true only when it
        /// wrote one. A readable existing file is left alone and gives false, and any failure while
        /// writing also gives false.
        /// </summary>
        public bool CreatePreferenceFile()
        {
            Dictionary<string, object> returnValues = new Dictionary<string, object>();
            try
            {                
                XmlDocument xmldocResult = new XmlDocument();
                // Unreadable here means missing or not well-formed XML, so a corrupt file is
                // overwritten with the defaults.
                bool fileExist = IsPreferencesFileReadable(PreferencesFilePath);
                if (fileExist == false)
                {
                    StringBuilder sb = new StringBuilder();
                    // Disposing the writer flushes it, which must happen before the builder's text
                    // is parsed below.
                    using (XmlWriter xmlwriter = XmlWriter.Create(sb))
                    {
                        string xmlNameSpace = string.Empty;
                        LoadXmlData(xmlNameSpace, xmlwriter);
                    }                    
                    xmldocResult.LoadXml(sb.ToString());
                    xmldocResult.Save(PreferencesFilePath);                    
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        #region Read/write Xml
        /// <summary>
        /// This method checks whether the file designerpref.xml in  available in Designer Fodlder
        /// </summary>
        /// <param name="filePath">path of the directory in which we need to check xml file availability</param>
        /// <returns> True/False</returns>
        private bool IsPreferencesFileReadable(string filePath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                if (File.Exists(filePath))
                {
                    doc.Load(filePath);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Xml.XmlException)
            {
                // Only XML parse errors become false; I/O errors propagate, and
                // CreatePreferenceFile turns them into false.
                return false;
            }
        }
        /// <summary>
        /// Writes the default preference nodes to the XML writer
        /// </summary>
        /// <param name="xmlNameSpace">namespace of the xml</param>
        /// <param name="writer">xmlwriter object</param>
        private void LoadXmlData(string xmlNameSpace, XmlWriter writer)
        {
            writer.WriteStartDocument();
            // An empty namespace string writes the root with no namespace, which the unqualified
            // XPath paths in the other methods rely on.
            writer.WriteStartElement("ixsaLiaDesignerInformation", xmlNameSpace);
            CreateNode("GridSize", "18", writer);
            CreateNode("GridDisplay", "1", writer);
            CreateNode("SignatureFieldNamePrefix", "ixsaLiaSigner", writer);
            CreateNode("ShowPopup", "1", writer);

            // FileMax is a plain leaf here; UpdateRecentFileList overwrites it together with the
            // list.
            CreateNode("FileMax", "5", writer);

            // The list starts empty. ParsingXmlData skips it, so recent files never mix into the
            // flat preference dictionary.
            writer.WriteStartElement("RecentFileList");
            writer.WriteEndElement();

            // The license group has two children, so both parsers treat it as a group and flatten
            // TrialPeriod1 and TrialPeriod2 into top-level keys.
            if (PDFSigner._licenseRequired)
            {
                writer.WriteStartElement("LicenseInformation");
                CreateNode("TrialPeriod1", "0", writer);
                CreateNode("TrialPeriod2", "0", writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        /// <summary>
        /// Common method for writing xml nodes
        /// </summary>
        /// <param name="ElementName">NodeName</param>
        /// <param name="elementvalue">Node value</param>
        /// <param name="writer">Xmlwriter object</param>
        private void CreateNode(string ElementName, string elementvalue, XmlWriter writer)
        {
            writer.WriteStartElement(ElementName);
            // WriteString escapes characters such as < and &, so any value is stored as text
            // rather than as markup.
            writer.WriteString(elementvalue);
            writer.WriteEndElement();
        }
        /// <summary>
        /// This method parses the xml content to a dictionary fromat
        /// </summary>
        /// <returns>Dictionary object with xml sections</returns>
        private Dictionary<string, object> ParsingXmlData()
        {
            Dictionary<string, object> resultValues = new Dictionary<string, object>();
            XmlDocument xmldocResult = new XmlDocument();
            xmldocResult.Load(PreferencesFilePath);
            XmlElement root = xmldocResult.DocumentElement;
            if (root != null)
            {
                foreach (XmlNode allNode in root.ChildNodes)
                {
                    // Recent-file entries are read only through GetRecentFileList, so they are
                    // left out of this dictionary.
                    if(allNode.Name == "RecentFileList")
                    {
                        continue;

                    }
                    // Children of a group go into the same dictionary as the top-level leaves, so
                    // names must be unique across the whole file, or Add throws.
                    if (allNode.ChildNodes.Count > 1)
                    {
                        foreach (XmlNode node in allNode.ChildNodes)
                        {
                            resultValues.Add(node.Name.ToString(), Convert.ToString(node.InnerText));
                        }
                    }
                    else
                    {
                        resultValues.Add(allNode.Name.ToString(), Convert.ToString(allNode.InnerText));
                    }
                }
            }
            return resultValues;
        }
        #endregion
        #endregion



        #region License Key
        /// <summary>
        /// This method used to get license key information from common data xml
        /// </summary>
        /// <returns>LicenseKey</returns>
        public string GetLicensekeyInfo()
        {
            string retVal = string.Empty;
            string DecryptAuthKeyData = string.Empty;
            // The common data file is created on the first call, and creating it also seeds
            // AuthKey with the encrypted license key from the machine registry.
            if (!File.Exists(CommonDataFloderPath))
            {
                CreateCommonDataXmlFile();
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(CommonDataFloderPath);
            XmlNode node = doc.SelectSingleNode("ixsaLiaSignerInformation/AuthKey");
            if (node != null)
            {
                // The stored text is decrypted with hashing on, matching how UpdateLicenseKey
                // encrypted it.
                DecryptAuthKeyData = DecryptData(node.InnerText.ToString(), true);
            }
            // Without an AuthKey element, the result is empty.
            return DecryptAuthKeyData;
        }

        /// <summary>
        /// Fills the new file in a fixed order. The key is chosen and saved as AppKey before
        /// UpdateLicenseKey runs, because EncryptData reads AppKey back from this file; encrypting
        /// before the save would use a different generated key.
        /// </summary>
        private void CreateCommonDataXmlFile()
        {
            XmlDocument xmldocResult = new XmlDocument();
            // The handle is reopened read-only. The null-conditional call and Convert.ToString
            // turn a missing key or value into an empty string rather than null.
            _rAboutkey = Registry.LocalMachine.OpenSubKey("Software\\ixsaLia Signer", false);
            string ContactLicenseKey = Convert.ToString(_rAboutkey?.GetValue("License Key"));
            // The file does not exist yet, so this normally returns a newly generated GUID string.
            string AppKey = GetEncryptionKey();
            StringBuilder sb = new StringBuilder();
            using (XmlWriter xmlwriter = XmlWriter.Create(sb))
            {
                xmlwriter.WriteStartDocument();
                xmlwriter.WriteStartElement("ixsaLiaSignerInformation", string.Empty);
                CreateNode("AuthKey",string.Empty,xmlwriter);
                CreateNode("AppKey",AppKey,xmlwriter);
                xmlwriter.WriteEndElement();
            }
            xmldocResult.LoadXml(sb.ToString());
            xmldocResult.Save(CommonDataFloderPath);
            UpdateLicenseKey(ContactLicenseKey);
        }

        /// <summary>
        /// This method used to update license key info
        /// </summary>
        /// <param name="keyinfo">LicenseKey</param>
        public void UpdateLicenseKey(string keyinfo)
        {
            // Load requires the common data file to exist. The AuthKey text is replaced with the
            // Base64 cipher text, and the whole file is saved even when that element is missing.
            XmlDocument xmldocResult = new XmlDocument();
            xmldocResult.Load(CommonDataFloderPath);
            XmlNode EncKeyData = xmldocResult.SelectSingleNode("ixsaLiaSignerInformation/AuthKey");
            if (EncKeyData != null)
            {
                EncKeyData.InnerText = EncryptData(keyinfo, true);
            }
            xmldocResult.Save(CommonDataFloderPath);
        }
        #endregion
    }
}
