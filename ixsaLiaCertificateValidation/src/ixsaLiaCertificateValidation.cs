using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Net;
using log4net;

namespace ixsaLiaCertificateValidation
{    
    public class ixsaLiaCertificateValidation
    {
        #region '--- Constants ---'

        private const string MSG_TOPAZCERTWILLEXPIRE = "Signing certificate will expire soon. A new replacement certificate is available for download. Do you wish to download the new signing certificate now?";
        private const string MSG_TOPAZCERTEXPIRED = "Signing certificate has expired. To continue, a new signing certificate must be downloaded. Automatic download will be attempted.";
        private const string MSG_THIRDPARTYCERTWILLEXPIRE = "Your third-party signing certificate will expire soon.";
        private const string MSG_THIRDPARTYCERTEXPIRED = "Your third-party signing certificate has expired. You must download a new signing certificate to continue.";
        private const string MSG_CERTDOWNLOADFAILED = "Unable to download the replacement signing certificate.";
        private const string MSG_CONTACTTOPAZSUPPORT = "Contact Northwind support.";
        private const string TOPAZCERTSUBJECT = "ixsalia1@northwind.example";
        private const string MSG_INTERNETCONNECTIONFAILED = "Try again once you have an internet connection.";
        private const string PDOCCERTURL = @"https://www.northwind.example/software/_ixsalia/ixsaLiaSigner.pfx";
        private const string PDOCPFXNAME = @"ixsaLiaSigner.pfx";

        #endregion

        #region '--- Error Message codes ---'

        private const string MSG_CERTMISSING = "Cannot find the PFX certificate in the specified path.";
        private const string MSG_INCORRECTPASSWORD = "Incorrect password for the specified certificate.";

        #endregion

        #region  '--- Enums ---'

        /// <summary>
        /// Return value used for certificate validations.
        /// </summary>
        public enum CertificateValidations
        {
            /// <summary>
            /// Generic error return value.
            /// </summary>
            Error ='\0',

            /// <summary>
            /// Default signing certificate will expire soon.
            /// </summary>
            EvrinexCertificateExpireSoon,

            /// <summary>
            /// Default signing certificate has expired and cannot be used.
            /// </summary>
            EvrinexCertificateExpired,

            /// <summary>
            /// 3rd party signing certificate will expire soon.
            /// </summary>
            ThirdPartyCertificateExpireSoon,

            /// <summary>
            /// 3rd party signing certificate has expired and cannot be used.
            /// </summary>
            ThirdPartyCertificateExpired,

            /// <summary>
            /// Download of default signing certificate failed. Possibly no internet access.
            /// </summary>
            CertificateDownloadFailed,

            /// <summary>
            /// Download of default signing certificate succeeded.
            /// </summary>
            DownloadSuccess,

            /// <summary>
            /// Specified certificate not found at the specified path.
            /// </summary>
            CertificateMissing,

            /// <summary>
            /// Incorrect password for the specified signing certificate.
            /// </summary>
            IncorrectPassword,

            /// <summary>
            /// Signing certificate is valid for at least the warning window's number of days.
            /// </summary>
            CertificateValid,
        }
        #endregion

        #region Variables
        static readonly ILog log = LogManager.GetLogger(typeof(ixsaLiaCertificateValidation).Name);
        /// <summary>
        /// Set by the expiry checks and read by CheckForpDocCert. Expired sets it true; expiring
        /// soon sets it false.
        /// </summary>
        private bool _isCertExpired;
        #endregion
        #region '--- Constructor ---'

        /// <summary>
        /// ixsaLiaCertificateValidation constructor.
        /// </summary>
        public ixsaLiaCertificateValidation()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("ixsaLiaCertificateValidation :: Constructor ::  ixsaLiaCertificateValidation()");
            }
        }

        #endregion

        #region '--- Properties ---'

        /// <summary>
        /// Local path to the signing certificate.
        /// </summary>
        public string CertificatePath { get; set; }

        /// <summary>
        /// Local path to the PFX file.
        /// </summary>
        public string PfxPath { get; set; }

        /// <summary>
        /// Password of the signing certificate.
        /// </summary>
        public string CertificatePassword { get; set; }

        /// <summary>
        /// App setting to define the max days of signing certificate expiry.
        /// </summary>
        public int CheckExpiryDays { get; set; }

        /// <summary>
        /// Error message from tryin to download the signing certificate.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Number of days remaining until the signing certificate expires.
        /// </summary>
        public double DaysRemaining { get; set; }

        /// <summary>
        /// Error message when no internet connection is available.
        /// </summary>
        public static string ErrorMessageInternetConnection { get; set; }

        /// <summary>
        /// Is an internet connection available?
        /// </summary>
        public static bool IsInternetAvailable
        {
            get
            {
                int i;
                try
                {
                    // The out value receives connection-type flags but is not used. Only the
                    // boolean result matters here.
                    if (InternetGetConnectedState(out i, 0))
                        return true;
                    else
                    {
                        // The message is set only on a false result and is never cleared on
                        // success, so it can hold a stale value from an earlier check.
                        ErrorMessageInternetConnection = MSG_INTERNETCONNECTIONFAILED;
                        return false;
                    }
                }
                catch
                {
                    // Any failure of the native call, for example a missing wininet.dll, is
                    // treated as having no connection, but without setting the message.
                    return false;
                }
            }
        }

        #endregion
        #region '--- DllImport Methods ---'

        /// <summary>
        /// This Function is used to check internet connection.
        /// </summary>
        /// <param name="description">description</param>
        /// <param name="reservedValue">reservedValue</param>
        /// <returns></returns>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int description, int reservedValue);

        #endregion

        /// <summary>
        /// Check if the specified PFX signing certificate file is expired.
        /// </summary>
        /// <returns>CertificateValidations</returns>
        public CertificateValidations CheckPFXValidity()
        {
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ixsaLiaCertificateValidation :: CheckPFXValidity :: Begin!");
                }
                try
                {
                    X509Certificate2 x509 = null;
                    // A null or empty password is passed as a null string, so password-less PFX
                    // files load without a password being supplied.
                    if (string.IsNullOrEmpty(CertificatePassword))
                    {
                        // A null CertificatePath throws here. That exception is caught below and
                        // reported as Error, not as CertificateMissing.
                        x509 = new X509Certificate2(CertificatePath, (string)null);
                    }
                    else
                    {
                        x509 = new System.Security.Cryptography.X509Certificates.X509Certificate2(CertificatePath, CertificatePassword);
                    }


                    // The expiry date is turned into a local date-time string and parsed back, so
                    // parsing follows the current culture. Only whole days count: a certificate
                    // expiring today gives 0 and is reported as expired. Example: it expires on
                    // the 10th, today is the 7th, so DaysRemaining is 3.
                    DaysRemaining = (Convert.ToDateTime(x509.GetExpirationDateString()).Date - DateTime.Now.Date).TotalDays;

                    // Any certificate whose subject contains the default signer's address is
                    // treated as the vendor certificate. All others take the third-party path.
                    if (x509.SubjectName.Name.Contains(TOPAZCERTSUBJECT))
                    {
                        // Both bounds are strict. With CheckExpiryDays at 30, a certificate with
                        // exactly 30 or more days left matches neither branch and is reported as
                        // CertificateValid below.
                        if (DaysRemaining > 0 && DaysRemaining < CheckExpiryDays)  // Default certificate will expire soon so an update is available for download.
                        {                          
                            _isCertExpired = false;
                            ErrorMessage = "Signing certificate " + TOPAZCERTSUBJECT + " expires in " + DaysRemaining + " days.\nSelect a new signing certificate before it expires.";
                            return CertificateValidations.EvrinexCertificateExpireSoon;
                        }
                        else if (DaysRemaining <= 0) // Default certificate has expired so must download new certificate.
                        {                          
                            _isCertExpired = true;
                            ErrorMessage = "Signing certificate " + TOPAZCERTSUBJECT + " has expired.\nDefault Northwind signing certificate will be used.";
                            return CertificateValidations.EvrinexCertificateExpired;
                        }
                    }
                    else
                    {
                        if (DaysRemaining > 0 && DaysRemaining < CheckExpiryDays)  // 3rd party certificate will expire soon.
                        {
                            _isCertExpired = false;
                            ErrorMessage = "Your selected signing certificate expires in " + DaysRemaining + " days.\nSelect a new signing certificate before it expires.";
                            return CertificateValidations.ThirdPartyCertificateExpireSoon;
                        }
                        else if (DaysRemaining <= 0) // 3rd party certificate has expired so cannot continue.
                        {
                            _isCertExpired = true;
                            ErrorMessage = "Your signing certificate has expired.\nDefault Northwind signing certificate will be used.";
                            return CertificateValidations.ThirdPartyCertificateExpired;
                        }
                    }
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("ixsaLiaCertificateValidation :: CheckPFXValidity :: End!");
                    }
                    return CertificateValidations.CertificateValid;
                }
                catch (Exception e)
                {
                    // Errors are told apart by their HRESULT, ERROR_INVALID_PASSWORD and
                    // ERROR_FILE_NOT_FOUND, whatever the system language; any other error falls
                    // through to the generic branch and Error.
                    if (e.HResult == unchecked((int)0x80070056))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("ixsaLiaCertificateValidation :: AddRemovePFXToStore EXCEPTION = " + e.Message);
                        }
                        ErrorMessage = MSG_INCORRECTPASSWORD;
                        return CertificateValidations.IncorrectPassword;
                    }
                    else if (e.HResult == unchecked((int)0x80070002))
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("ixsaLiaCertificateValidation :: AddRemovePFXToStore EXCEPTION = " + e.Message);
                        }
                        ErrorMessage = MSG_CERTMISSING;
                        return CertificateValidations.CertificateMissing;
                    }
                    else
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("ixsaLiaCertificateValidation :: AddRemovePFXToStore EXCEPTION = " + e.Message);
                        }
                    }
                }
                // Reached when an unrecognised exception was logged above.
                return CertificateValidations.Error;
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ixsaLiaCertificateValidation :: CheckPFXValidity EXCEPTION = " + ex.Message);
                }
                return CertificateValidations.Error;
            }
        }

        /// <summary>
        /// Download the latest default certificate and install it.
        /// </summary>
        /// <returns>CertificateValidations</returns>
        public CertificateValidations DownLoadAndInstallPFX()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                   // PfxPath must be set before this call. The download overwrites any existing
                   // file at that path. Nothing installs the certificate into a store and nothing
                   // validates the downloaded file.
                   client.DownloadFile(PDOCCERTURL, PfxPath);
                }                
                return CertificateValidations.DownloadSuccess;
            }
            catch (WebException webEx)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ixsaLiaCertificateValidation :: DownLoadAndInstallPFX WEBEXCEPTION = " + webEx.Message);
                }
                ErrorMessage = MSG_CERTDOWNLOADFAILED;
                return CertificateValidations.CertificateDownloadFailed;
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ixsaLiaCertificateValidation :: DownLoadAndInstallPFX EXCEPTION = " + ex.Message);
                }
                // Non-web failures, such as a null or invalid PfxPath or an unwritable directory,
                // return Error and leave ErrorMessage unchanged.
                return CertificateValidations.Error;
            }
        }

        /// <summary>
        /// Check if certificates have expired.
        /// </summary>
        public bool CheckForpDocCert
        {
            get
            {
                // The flag reflects only the most recent expiry check that warned or found the
                // certificate expired. It starts false, and it is not reset when a check returns
                // CertificateValid, Error or an exception.
                if (_isCertExpired)
                {
                    ErrorMessage = MSG_CONTACTTOPAZSUPPORT;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Has the signing certificate been revoked?
        /// </summary>
        /// <returns>Returns 1 if signing certificate is valid, 2 if revoked, 3 if there is an incorrect password and 4 on any other error.</returns>
        public int CheckIfCertificateIsRevoced()
        {
            try
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ixsaLiaCertificateValidation :: CheckIfCertificateIsRevoced :: Begin!");
                }
                X509Certificate2 cer = null;
                // check for empty password and verify if password is correct
                if (string.IsNullOrEmpty(CertificatePassword))
                {
                    // The path is trimmed here but not in CheckPFXValidity, so a path with
                    // surrounding spaces can pass one check and fail the other.
                    cer = new X509Certificate2(CertificatePath.Trim(), (string) null);
                }
                else
                {
                    cer = new X509Certificate2(CertificatePath.Trim(), CertificatePassword);
                }
                //create the chain
                var chain = new System.Security.Cryptography.X509Certificates.X509Chain();

                //pull up the policy
                chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                // Online revocation fetches get one second to complete before the chain is built.
                chain.ChainPolicy.UrlRetrievalTimeout = TimeSpan.FromMilliseconds(1000L);
                chain.ChainPolicy.VerificationTime = DateTime.Now;

                // Build returns false for any chain failure, such as an untrusted root, an expired
                // certificate or an unreachable revocation server, not only for revocation. Every
                // one of these comes back as 2.
                return chain.Build(cer) ? 1 : 2;
            }
            catch(Exception ex) {
                if (log.IsDebugEnabled)
                {
                    log.Debug("ixsaLiaCertificateValidation :: CheckIfCertificateIsRevoced ="+ex.Message);
                }
                // Matches the same ERROR_INVALID_PASSWORD HRESULT as CheckPFXValidity, whatever the
                // system language.
                if (ex.HResult == unchecked((int)0x80070056))
                {
                    return 3;
                }
                return 4;
            }
        }

        /// <summary>
        /// Check the thumbprint of certificates stored in Windows Certificate Store.
        /// </summary>
        /// <param name="certthumbprint">Thumbprint of the signing certificate.</param>
        /// <returns>CertificateValidations</returns>
        public CertificateValidations CertificateValidationsByThumbprint(string certthumbprint )
        {
            try
            {
                // A null thumbprint throws here, and the catch below reports it as
                // CertificateMissing.
                certthumbprint = certthumbprint.Trim();
                certthumbprint = certthumbprint.Replace("\0", string.Empty);
                certthumbprint = certthumbprint.ToUpper();

                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                // OpenExistingOnly throws if the store does not exist, and that also ends up as
                // CertificateMissing. The store is never closed in this method.
                store.Open(OpenFlags.OpenExistingOnly);

                // Find matches thumbprints exactly, so the input is normalised first: surrounding
                // whitespace and embedded NUL characters are removed and the value is uppercased.
                // Only certificates with a private key are checked, since only those can sign.
                foreach (X509Certificate2 cer in store.Certificates.Find(X509FindType.FindByThumbprint, certthumbprint, false))
                {
                    if (cer.HasPrivateKey)
                    {
                        string thumbprint = cer.Thumbprint.ToUpper().Trim();
                        if (certthumbprint.Equals(thumbprint))
                        {
                            DaysRemaining = (Convert.ToDateTime(cer.GetExpirationDateString()).Date - DateTime.Now.Date).TotalDays;

                            if (DaysRemaining > 0 && DaysRemaining < CheckExpiryDays)  // 3rd party certificate will expire soon.
                            {
                                _isCertExpired = false;
                                ErrorMessage = "Your selected signing certificate expires in " + DaysRemaining + " days.\nSelect a new signing certificate before it expires.";
                                return CertificateValidations.ThirdPartyCertificateExpireSoon;
                            }
                            else if (DaysRemaining <= 0) // 3rd party certificate has expired so cannot continue.
                            {
                                _isCertExpired = true;
                                ErrorMessage = "Your signing certificate has expired.\nDefault Northwind signing certificate will be used.";
                                return CertificateValidations.ThirdPartyCertificateExpired;
                            }
                            if (log.IsDebugEnabled)
                            {
                                log.Debug("ixsaLiaCertificateValidation :: CertificateValidationsByThumbprint :: End!");
                            }
                            return CertificateValidations.CertificateValid;
                        }
                    }
                }          
            }
            catch (Exception ex)
            {
                ErrorMessage = MSG_CERTMISSING;
                log.Debug("Exception in ixsaLiaCertificateValidationByTHumbprint :: CheckPFXValidity :: End!" + ex.Message);

                return CertificateValidations.CertificateMissing;
            }
            // Reached when no matching certificate with a private key is found.
            return CertificateValidations.Error;
        }
    }
}
