/*
 * Detects whether a configured pen display is attached over USB and, if it is, records its product
 * ID and configured manufacturer name for later reads through ManfacturerName and UniqueID.
 * IsPenDisplayConnected walks rows of vendor ID, product IDs and manufacturer names, calls
 * FindUsbDevice with each parsed vendor ID, and compares the device's PID against that row.
 * FindUsbDevice uses WMI: it scans USB controller-to-device associations for the first dependent
 * device whose ID holds the vendor tag, then looks that device up in Win32_PnPEntity.
 * GetTDMonitorNumber separately reads a monitor selection from an INI file and defaults to 1. The
 * two result fields are written only on a successful match, so a failed call leaves earlier values
 * in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Globalization;

namespace SigUtil
{
    public class PenDisplay
    {
        /// <summary>
        /// Set together with UniqueID, and only when IsPenDisplayConnected finds a match; it stays
        /// empty until then.
        /// </summary>
        public string ManfacturerName
        {
            get
            {
                return _manfacturerName;
            }
        }
        /// <summary>
        /// Holds the matched device's product ID as a decimal string, e.g. PID text 00F3 becomes
        /// "243", or "65535" when the device ID had no PID part.
        /// </summary>
        public string UniqueID
        {
            get
            {
                return _uniqueID;
            }
        }

        public bool CheckWacomDisplay
        {
            set
            {
                _checkWacomDisplay = value;
            }
        }

        string _manfacturerName = string.Empty;
        string _uniqueID = string.Empty;
        bool _checkWacomDisplay = true;

        #region Methods

        #region Private Methods

        /// <summary>
        /// Returns the text after the last backslash, e.g. USB\VID_1A2B&amp;PID_00F3\5&amp;ABC
        /// gives 5&amp;ABC; any exception, such as a null argument, yields an empty string.
        /// </summary>
        private string GetDeviceID(string PNPDeviceID)
        {
            string strResult;

            try
            {
                string[] arrResult = PNPDeviceID.Split('\\');
                strResult = arrResult[arrResult.Length - 1];
            }
            catch
            {
                strResult = string.Empty;
            }

            return strResult;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Looks for the INI under the all-users application data folder; when the file is absent
        /// the monitor number defaults to 1, the same fallback that ReadMonitorDatafromINIFile
        /// uses.
        /// </summary>
        public int GetTDMonitorNumber()
        {
            int iResult = 0;
            string sFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Tablet\aiptbl.ini";
            if (File.Exists(sFile))
            {
                iResult = ReadMonitorDatafromINIFile(sFile);
            }
            else
            {
                iResult = 1;
            }
            return iResult;
        }

        /// <summary>
        /// Finds the [WINTAB32.CPL] header, matched case-insensitively with surrounding spaces
        /// ignored, and returns the integer after the first Monitor_Select= line inside that
        /// section. Lines inside the section are neither trimmed nor upper-cased, so the key must
        /// match exactly with nothing before the '='. Returns 1 when the key is absent, the value
        /// does not convert, or reading fails; reaching the end of the file inside the section also
        /// ends in the catch and returns 1.
        /// </summary>
        private int ReadMonitorDatafromINIFile(string _tabletINIFilePath)
        {
            using (TextReader _fileContentReader = new StreamReader(_tabletINIFilePath))
            {
                try
                {
                    string _line = null;
                    _line = _fileContentReader.ReadLine();
                    string[] _strLine = null;
                    while (_line != null)
                    {
                        _line = _line.Trim().ToUpper();
                        if (_line != "")
                        {
                            if (_line == "[WINTAB32.CPL]")
                            {
                                // Found the [WINTAB32.CPL] section
                                do
                                {
                                    // Reads section lines until one starts with '[' and ends with
                                    // ']'; the outer read below then moves past that header, so a
                                    // second [WINTAB32.CPL] directly after it would not be
                                    // examined.
                                    _line = _fileContentReader.ReadLine();
                                    _strLine = _line.Split(new char[] { '=' }, 2);
                                    if (_strLine.Length > 1)
                                    {
                                        if (_strLine[0] == "Monitor_Select")
                                        {
                                            return Convert.ToInt32(_strLine[1]);
                                        }
                                    }
                                }
                                while (!_line.StartsWith("[") || !_line.EndsWith("]"));
                            }
                        }
                        _line = _fileContentReader.ReadLine();
                    }
                    return 1;
                }
                catch (Exception)
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Takes rows of [vendor ID, ';'-separated product IDs, ';'-separated manufacturer names],
        /// as built by ReadConfig.TabletDisplays, and returns true for the first row whose device
        /// is present. Rows are tried in order; a row is skipped when its vendor ID fails to parse,
        /// no USB device has that vendor, the device ID has no PID, or the PID is not listed. Any
        /// exception, such as a null cell or fewer names than product IDs, makes the whole call
        /// return false.
        /// </summary>
        public bool IsPenDisplayConnected(string[,] TabletDisplays)
        {
            try
            {
                if (TabletDisplays == null)
                {
                    return false;
                }
                for (int i = 0; i < TabletDisplays.GetLength(0); ++i)
                {
                    string strVendorID = TabletDisplays[i, 0];
                    // Accepts 0x and &H prefixes in any case; e.g. "0x1A2B" becomes "1A2B", which
                    // parses as hex 0x1A2B (6699). Values above FFFF fail to parse and the row is
                    // skipped.
                    if (strVendorID.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase) || strVendorID.StartsWith("&H", StringComparison.CurrentCultureIgnoreCase))
                        strVendorID = strVendorID.Substring(2);

                    ushort textVendorID;

                    bool parsedSucessfully =
                        ushort.TryParse(
                            strVendorID,
                            NumberStyles.HexNumber,
                            CultureInfo.InvariantCulture,
                            out textVendorID);

                    if (parsedSucessfully)
                    {
                        // FindUsbDevice returns at most one entry, so the last element used below
                        // is that single device.
                        PenDisplay.PnPEntityInfo[] nPnPEntity = FindUsbDevice(textVendorID);
                        if (nPnPEntity == null)
                        {
                            continue;
                        }

                        // In this branch any device with the vendor counts as a match, and the
                        // row's whole third column is used as the manufacturer name without
                        // splitting.
                        if (TabletDisplays[i, 1] == string.Empty) //Written as no product id is provided 
                            //and this is my assumption that only one device is connected
                        {
                            _uniqueID = nPnPEntity[nPnPEntity.Length - 1].ProductID.ToString();
                            _manfacturerName = TabletDisplays[i, 2];
                            return true;
                        }
                        else
                        {
                            string[] arrProductIDs = TabletDisplays[i, 1].Split(';');
                            string[] arrManufacturerNames = TabletDisplays[i, 2].Split(';');

                            string strDeviceID = nPnPEntity[nPnPEntity.Length - 1].PNPDeviceID;

                            string strCurrentPenDisplayPID = String.Empty;

                            // The PID is the four characters after &PID_, compared
                            // case-sensitively with the configured list; e.g.
                            // ...VID_1A2B&PID_00F3... yields "00F3", which must be listed as
                            // "00F3". If fewer than four characters follow, Substring throws and
                            // the call returns false.
                            int intIndexForPID = strDeviceID.IndexOf("&PID_");

                            if (intIndexForPID > 0)
                            {
                                strCurrentPenDisplayPID = strDeviceID.Substring(intIndexForPID + 5, 4);
                            }
                            else
                            {
                                continue;
                            }

                            if (strCurrentPenDisplayPID == String.Empty)
                            {
                                continue;
                            }

                            if (arrProductIDs.Contains(strCurrentPenDisplayPID))
                            {
                                // Product IDs and manufacturer names are paired by position, so
                                // the name at the same index is reported; if an ID is listed
                                // twice, the first occurrence wins.
                                int indexOfAllowedPenDisplayWithinConfigFile = Array.IndexOf(arrProductIDs, strCurrentPenDisplayPID);
                                _uniqueID = nPnPEntity[nPnPEntity.Length - 1].ProductID.ToString();
                                _manfacturerName = arrManufacturerNames[indexOfAllowedPenDisplayWithinConfigFile];

                                return true;
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Snapshot of the Win32_PnPEntity properties for one device, plus the vendor ID that was
        /// searched for and the product ID taken from the device ID text.
        /// </summary>
        public struct PnPEntityInfo
        {
            public string PNPDeviceID;
            public string Name;
            public string Description;
            public string Service;
            public string Status;
            public UInt16 VendorID;
            public UInt16 ProductID;
            public Guid ClassGuid;
        }

        /// <summary>
        /// Makes two WMI queries: first the USB controller associations, stopping at the first
        /// dependent device whose ID contains VID_ plus the vendor as four upper-case hex digits,
        /// then Win32_PnPEntity for that device ID. Returns a one-element array or null, and a
        /// vendor ID of 0 never counts as found. Failures in the second query are swallowed and
        /// give null, while failures in the first propagate to the caller.
        /// </summary>
        private PnPEntityInfo[] FindUsbDevice(UInt16 VendorID)
        {
            List<PnPEntityInfo> entities = new List<PnPEntityInfo>();
            ManagementObjectCollection ManObjReturn;
            ManagementObjectSearcher ManObjSearch;
            string strPenDisplayProductID = null;

            bool blnFoundPenDisplay = false;

            ManObjSearch = new ManagementObjectSearcher("SELECT * FROM Win32_USBControllerDevice");
            ManObjReturn = ManObjSearch.Get();

            String strDeviceID = null;
            if (ManObjReturn != null)
            {
                // X4 gives upper-case, zero-padded digits, e.g. vendor 0x1A2B gives VID_1A2B; the
                // regex match is case-sensitive, so a lower-case vid_ in a device ID would not
                // match.
                string strVendorID = String.Format("VID_{0:X4}", VendorID);

                foreach (ManagementObject obj in ManObjReturn)
                {
                    // Dependent is a WMI reference path; the text after the first '=' is the
                    // quoted DeviceID key value, which is why it can be placed directly into the
                    // WHERE clause of the second query.
                    strDeviceID = (obj["Dependent"] as string).Split('=')[1];
                    System.Text.RegularExpressions.Match m =
                        System.Text.RegularExpressions.Regex.Match(strDeviceID, strVendorID);
                    if (m.Success)
                    {
                        int intIndexForPID = strDeviceID.IndexOf("&PID_");

                        if (intIndexForPID > 0)
                        {
                            strPenDisplayProductID = strDeviceID.Substring(intIndexForPID + 5, 4);
                        }
                        // Characters 4 to 7 of the match are the hex digits after VID_, so uOut
                        // always equals VendorID here; the check that matters is the one excluding
                        // vendor 0. The PID kept above comes from this same device, because the
                        // loop breaks on it.
                        UInt16 uOut = Convert.ToUInt16(m.Value.Substring(4, 4), 16);
                        if (VendorID != 0x0000)
                        {
                            if (VendorID == uOut)
                            {
                                blnFoundPenDisplay = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (blnFoundPenDisplay)
            {
                //get device information
                try
                {
                    ManagementObjectCollection moc = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE DeviceID=" + strDeviceID).Get();
                    if (moc != null)
                    {
                        if (moc.Count > 0)
                        {
                            foreach (ManagementObject cls in moc)
                            {
                                // new Guid throws when ClassGuid is null or malformed; the empty
                                // catch then leaves the list empty, and the method returns null.
                                Guid classGuid = new Guid(cls["ClassGuid"] as string);

                                PnPEntityInfo entity = new PnPEntityInfo();
                                entity.PNPDeviceID = cls["PNPDeviceID"] as string;
                                entity.Name = cls["Name"] as string;
                                entity.Description = cls["Description"] as string;
                                entity.Service = cls["Service"] as string;
                                entity.Status = cls["Status"] as string;
                                entity.VendorID = VendorID;
                                // 65535 marks a device ID with no &PID_ part; otherwise the four
                                // hex digits are parsed, e.g. 00F3 gives 243.
                                entity.ProductID = UInt16.MaxValue;
                                if (strPenDisplayProductID != null)
                                {
                                    entity.ProductID = (UInt16)int.Parse(strPenDisplayProductID, System.Globalization.NumberStyles.HexNumber);
                                }
                                entity.ClassGuid = classGuid;

                                entities.Add(entity);
                                // Only the first returned entity is kept.
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            if (entities.Count == 0)
            {
                return null;
            }
            else
            {
                return entities.ToArray();
            }
        }

        #endregion Public Methods

        #endregion Methods
    }
}
