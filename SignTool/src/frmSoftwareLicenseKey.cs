/*
 * Shows the stored license key and when it expires, and lets the user replace it. Load localizes
 * the form, reads the key through UpdateRegistry and passes it to checkLicenseKeyExpiration. That
 * method asks the INTERSIGNLib KSMain object for the key's application record and fills in the
 * expiry label. The Update button checks the typed key's length, then runs it through
 * KSMain.CheckProduct. If the key is not registered yet, it also calls InstallAndRegister. Only
 * after these checks is the key written back through UpdateRegistry and shown again.
 * _licenseUpdateSuccess records how the last update attempt ended.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using INTERSIGNLib;
using log4net;
using System.Resources;

namespace SignTool
{
    /// <summary>
    /// This class is used to update the license key and check the expiration of the license key.
    /// </summary>
    public partial class frmSoftwareLicenseKey : Form
    {
        /// <summary>
        /// Every debug call in this class is guarded by IsDebugEnabled, so the message strings are
        /// only built when debug logging is on.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string ERROR_MSG_LICENSE_KEY_NULL_EMPTY = "Failed to update the application. License key should not be null or empty.";
        private const string ERROR_MSG_WRONG_LICENSE_KEY = "You have entered an invalid license key. The length of the license key should be 29 characters with -s";

        /// <summary>
        /// Starts as "1" while no update has succeeded. It becomes "0" once a key has been stored
        /// and "2" when InstallAndRegister returns a nonzero code. Nothing here resets it between
        /// clicks.
        /// </summary>
        public string _licenseUpdateSuccess = "1";

        #region "Constructor"

        public frmSoftwareLicenseKey()
		{
			InitializeComponent();
		}

        #endregion "Constructor"

        #region "Events"

        /// <summary>
        /// Localization runs first because it moves and widens controls. checkLicenseKeyExpiration
        /// may then shrink the group box and move Close based on those positions.
        /// </summary>
        private void frmSoftwareLicenseKey_Load(object sender, EventArgs e)
        {
            //Localization for fields in Form
            this.SetCultureInfoControls();

            UpdateRegistry updReg = new UpdateRegistry();
            string strCDKey = updReg.GetLicensekeyInfo();
            // The key is shown before the expiry check, so it stays visible even when that check
            // returns early or finds no application.
            lblCurrentkeyInfo.Text = strCDKey.ToString();
            checkLicenseKeyExpiration(strCDKey);
        }

        private void SetCultureInfoControls()
        {
            // Only the Spanish culture widens the layout by 60 px. With the designer values, the
            // expiry label moves from X 188 to 248, the key box and current-key label line up at
            // 248, Update moves from 448 to 508, and Close is re-centred in the wider form.
            if (System.Globalization.CultureInfo.CurrentCulture.ToString() == "es-ES")
            {
                this.Width = this.Width + 60;
                grpLicense.Width = grpLicense.Width + 60;
                lblCurrentExpiryDate.SetBounds(lblCurrentExpiryDate.Location.X + 60, lblCurrentExpiryDate.Location.Y, lblCurrentExpiryDate.Width, lblCurrentExpiryDate.Height);
                // This must come after the expiry label's SetBounds, because it and the next line
                // read the label's already shifted X.
                txtLicenseKey.SetBounds(lblCurrentExpiryDate.Location.X, txtLicenseKey.Location.Y, txtLicenseKey.Width, txtLicenseKey.Height);
                lblCurrentkeyInfo.SetBounds(lblCurrentExpiryDate.Location.X, lblCurrentkeyInfo.Location.Y, lblCurrentkeyInfo.Width, lblCurrentkeyInfo.Height);
                btnUpdate.SetBounds(btnUpdate.Location.X + 60, btnUpdate.Location.Y, btnUpdate.Width, btnUpdate.Height);
                btnClose.Left = (this.Width - btnClose.Width) / 2;
            }

            // The resource texts are applied in every culture, not only in the Spanish branch.
            this.Text = ResourceSigner.LicenseKey_Frmname;
            lblnewLicenseKey.Text = ResourceSigner.LicenseKey_New;
            lblLicensekeyExpiry.Text = ResourceSigner.LicenseKey_ExpiryDate;
            lblInfo.Text = ResourceSigner.LicenseKey_Note;
            lblCurrentkey.Text = ResourceSigner.LicenseKey_CurrentLicenseKey;
            grpLicense.Text = ResourceSigner.LicenseKey_LicenseKey;
            btnClose.Text = ResourceSigner.Main_AltClose;
            btnUpdate.Text = ResourceSigner.LicenseKey_Update;
        }

        /// <summary>
        /// Check the expiration of license key.
        /// </summary>
        /// <param name="strCDKey"></param>
        private void checkLicenseKeyExpiration(string strCDKey)
        {
            // A null or empty key skips all work, and so does a key for which GetApplication
            // returns no application; in both cases the labels keep whatever they showed before.
            KSMain objKSMain = new KSMainClass();
            INTERSIGNLib.Application objApplication = null;

            if (!string.IsNullOrEmpty(strCDKey))
            {
                lblCurrentkeyInfo.Text = strCDKey;
                if (log.IsDebugEnabled)
                {
                    log.Debug("HOMESCREEN :: frmSoftwareLicenseKey :: checkLicenseKeyExpiration :: Before calling GetApplication");
                }
                objKSMain.GetApplication(strCDKey, out objApplication);
                if (objApplication != null)
                {
                    string installDate = objApplication.InstallDate;
                    string trialPeriod = objApplication.TrialPeriod.ToString();
                    // For an unregistered key the expiry label is cleared and the rest of the
                    // layout is left as it was.
                    if (!objApplication.Registered)
                    {
                        lblCurrentExpiryDate.Text = string.Empty;
                        return;
                    }
                    // The expiry is the install date plus TrialPeriod days. The install date is
                    // parsed day-first through the dd/MM/yyyy short pattern, so for a period of 30
                    // it falls 30 days after installation. The result is shown as month name, day
                    // and four-digit year, after a leading space that comes from the format
                    // string. An install date that does not parse throws FormatException to the
                    // caller.
                    if (objApplication.TrialPeriod > 0)
                    {
                        DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
                        dateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
                        DateTime installedDate = Convert.ToDateTime(installDate, dateTimeFormat);
                        double noOfDays = Convert.ToDouble(trialPeriod);
                        DateTime expirationDate = installedDate.AddDays(noOfDays);
                        lblCurrentExpiryDate.Text = string.Format("{0: MMMM d, yyyy}", expirationDate);
                    }
                    else if (objApplication.TrialPeriod == 0)
                    {
                        lblCurrentExpiryDate.Text = ResourceSigner.LicenseKey_NEVER;
                        lblCurrentkeyInfo.Text = strCDKey;
                        lblnewLicenseKey.Visible = false;
                        txtLicenseKey.Visible = false;
                        btnUpdate.Visible = false;
                        lblInfo.Visible = false;
                        grpLicense.Height = lblCurrentExpiryDate.Top + lblCurrentExpiryDate.Height + 10;
                        btnClose.Top = grpLicense.Top + grpLicense.Height + 10;
                        this.ClientSize = new System.Drawing.Size(this.Width, btnClose.Top + btnClose.Height + 20);
                    }
                    else
                    {
                        lblCurrentkeyInfo.Text = strCDKey;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the new keys and updates the registry.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("PDOCSIGNER :: frmSoftwareLicenseKey :: In UpdateKey");
                }
                // Surrounding spaces are trimmed before checking. The 29-character length check
                // runs before upper-casing, and a key of any other length stops here without
                // calling KSMain.
                string cdKey = txtLicenseKey.Text;
                cdKey = cdKey.Trim();
                if (string.IsNullOrEmpty(cdKey))
                {
                    MessageBox.Show(ResourceSigner.LicenseKey_MSG_ERR_EMPTY, ResourceSigner.Common_IxsaliaSigner, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (cdKey.Length != 29)
                {
                    MessageBox.Show(ResourceSigner.LicenseKey_MSG_ERR_LENGTH, ResourceSigner.Common_IxsaliaSigner, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("PDOCSIGNER :: frmSoftwareLicenseKey :: UpdateKey :: Before callin KSMain");
                }
                KSMain pObjKSMain = new KSMainClass();
                // ProductID is set before CheckProduct, which validates the key against it.
                pObjKSMain.ProductID = 3;
                cdKey = cdKey.ToUpper();
                string ErrMsg = string.Empty;

                if (log.IsDebugEnabled)
                {
                    log.Debug("PDOCSIGNER :: frmSoftwareLicenseKey :: UpdateKey :: Before calling CheckProduct");
                }
                int iReturn = pObjKSMain.CheckProduct(cdKey);
                if (log.IsDebugEnabled)
                {
                    log.Debug("PDOCSIGNER :: frmSoftwareLicenseKey :: UpdateKey :: CheckProduct result = " + iReturn.ToString());
                }
                // Any nonzero result ends the update. Listed codes get their own resource message,
                // unlisted codes get the generic unknown-error text, and the registry is left
                // unchanged.
                if (iReturn != 0)
                {
                    switch (iReturn)
                    {
                        case 1:
                            ErrMsg = ResourceSigner.LicenseKey_MSG_ERR_ixsaLiaSigner;
                            break;
                        case 7:
                            ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_Field1;
                            break;

                        case 8:
                            ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_Field2;
                            break;

                        case 9:
                            ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_Field3;
                            break;

                        case 10:
                            ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_Field4;
                            break;

                        case 11:
                            ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_LastField;
                            break;

                        case 17:
                            ErrMsg = ResourceSigner.LicenseKey_MSG_ERR_CHAR_LEN;
                            break;

                        case 45:
                            ErrMsg = ResourceSigner.LicenseKey_MSG_ERR_INVALID_CHAR;
                            break;

                        default:
                            ErrMsg = ResourceSigner.LicenseKey_MSG_UNKNOWN_ERR;
                            break;
                    }
                    MessageBox.Show(ErrMsg, ResourceSigner.Common_IxsaliaSigner, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    pObjKSMain = null;
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("PDOCSIGNER :: frmSoftwareLicenseKey :: UpdateKey :: Update CD Key failed. Hence return.");
                    }
                    return;
                }

                if (log.IsDebugEnabled)
                {
                    log.Debug("PDOCSIGNER :: frmSoftwareLicenseKey :: UpdateKey :: Before calling IsRegistered.");
                }
                // A key that is not registered yet goes through InstallAndRegister after
                // SetCustDetails is filled with blank placeholders; the form's note says this step
                // needs an internet connection.
                if (!pObjKSMain.IsRegistered(cdKey))
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("HOMESCREEN :: frmClientSettings :: UpdateKey :: IsRegistered failed for the CDKey");
                    }
                    iReturn = 0;
                    pObjKSMain.SetCustDetails(" ", " ", " ", " ", " ", " ", " ", " ", string.Empty, string.Empty, " ");
                    iReturn = pObjKSMain.InstallAndRegister(cdKey, "http://www.licensekeys.example/Registration.aspx");
                    if (iReturn != 0)
                    {
                        // Nonzero codes are mapped to resource messages; any code not listed falls
                        // back to the authentication-failure text.
                        switch (iReturn)
                        {
                            case 0:
                                ErrMsg = ResourceSigner.LicenseKey_Msg_Register;
                                break;
                            case 7:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_Field1;
                                break;

                            case 8:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_Field2;
                                break;

                            case 9:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_Field3;
                                break;

                            case 10:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_Field4;
                                break;

                            case 11:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_LastField;
                                break;

                            case 13:
                            case 14:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_AUTH;
                                break;

                            case 16:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_INVALID;
                                break;

                            case 19:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERROR_MACHINEKEY;
                                break;

                            case 20:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERR_INVALIDKEY;
                                break;

                            case 21:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERR_INF;
                                break;

                            case 23:
                            case 24:
                            case 30:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERR_AUTHFAILS;
                                break;

                            case 55:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERR_MAX;
                                break;

                            default:
                                ErrMsg = ResourceSigner.LicenseKey_MSG_ERR_AUTHFAILS;
                                break;
                        }
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("PDOCSIGNER :: frmSoftwareLicenseKey :: UpdateKey :: " + ErrMsg);
                        }
                    }
                    // On success the key is stored first and the expiry display is rebuilt, which
                    // may hide the update controls if the new key never expires. Only then is the
                    // success message shown.
                    if (iReturn == 0)
                    {
                        _licenseUpdateSuccess = "0";
                        UpdateRegistry ur = new UpdateRegistry();
                        ur.UpdateLicenseKey(cdKey.ToString());
                        this.checkLicenseKeyExpiration(cdKey.ToString());
                        MessageBox.Show(ResourceSigner.LicenseKey_Msg_Success, ResourceSigner.Common_IxsaliaSigner, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // On failure the typed key stays in the text box so it can be corrected
                        // and tried again.
                        _licenseUpdateSuccess = "2";
                        MessageBox.Show(ErrMsg, ResourceSigner.Common_IxsaliaSigner, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    txtLicenseKey.Text = "";
                    lblCurrentkeyInfo.Text = cdKey;
                }
                else
                {
                    // An already registered key skips InstallAndRegister and is stored and shown
                    // directly.
                    UpdateRegistry ur = new UpdateRegistry();
                    ur.UpdateLicenseKey(cdKey.ToString());
                    this.checkLicenseKeyExpiration(cdKey.ToString());
                    _licenseUpdateSuccess = "0"; 
                    MessageBox.Show(ResourceSigner.LicenseKey_Msg_Success, ResourceSigner.Common_IxsaliaSigner, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtLicenseKey.Text = "";
                    lblCurrentkeyInfo.Text = cdKey;
                }
                pObjKSMain = null;
                if (log.IsDebugEnabled)
                {
                    log.Debug("PDOCSIGNER :: frmSoftwareLicenseKey :: UpdateKey :: Update CD Key failed. Hence return.");
                }
            }
            catch (Exception exp)
            {
                // Exceptions from the COM calls or from date parsing end the click here. They are
                // logged only when debug logging is on, no message is shown, and
                // _licenseUpdateSuccess keeps whatever value it had.
                if (log.IsDebugEnabled)
                {
                    log.Debug("PDOCSIGNER :: frmSoftwareLicenseKey :: btnUpdate :: EXCEPTION = " + exp.Message);
                }
            }
        }

        /// <summary>
        /// Button to close the form
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion "Events"
        
    }
}
