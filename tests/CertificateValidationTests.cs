/*
 * Runs the certificate checks of Validation against PFX files in the test data and against the
 * CurrentUser personal store, asserting the Result each check returns and the DaysRemaining,
 * CheckForpDocCert and ErrorMessage values it leaves set. The expected values reflect Mono, where
 * some platform errors carry other codes or wording than on Windows. The store test is in a named
 * xUnit collection, so it never runs at the same time as another test of that collection.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Xunit;
using Validation = ixsaLiaCertificateValidation.ixsaLiaCertificateValidation;
using Result = ixsaLiaCertificateValidation.ixsaLiaCertificateValidation.CertificateValidations;

public class CertificateValidationTests
{
    /// <summary>
    /// Builds a Validation for a test-data PFX with a 30-day expiry window; tests that need another
    /// window overwrite CheckExpiryDays afterwards.
    /// </summary>
    static Validation ForPfx(string file, string password)
    {
        return new Validation { CertificatePath = TestData.File(file), CertificatePassword = password, CheckExpiryDays = 30 };
    }

    /// <summary>
    /// Whole days from today to NotAfter, both cut to dates so the time of day drops out; a
    /// NotAfter on the 20th seen on the 5th gives 15.
    /// </summary>
    static int DaysLeft(string file, string password)
    {
        return (int)(new X509Certificate2(TestData.File(file), password).NotAfter.Date - DateTime.Now.Date).TotalDays;
    }

    [Fact]
    public void CheckPFXValidity_ThirdPartyCertificateInsideWindow_ExpiresSoon()
    {
        Validation v = ForPfx("CertFile.pfx", "sigutil");
        // One day more than the days left puts the certificate inside the window; the next
        // assertions show DaysRemaining equals the days left.
        v.CheckExpiryDays = DaysLeft("CertFile.pfx", "sigutil") + 1;

        Assert.Equal(Result.ThirdPartyCertificateExpireSoon, v.CheckPFXValidity());
        Assert.Equal(v.CheckExpiryDays - 1, v.DaysRemaining);
        Assert.False(v.CheckForpDocCert);
    }

    [Fact]
    public void CheckPFXValidity_DaysLeftEqualToWindow_IsCertificateValid()
    {
        Validation v = ForPfx("CertFile.pfx", "sigutil");
        // Taken with the test above, this places the boundary: fewer days left than the window is
        // "expires soon", exactly as many is still valid.
        v.CheckExpiryDays = DaysLeft("CertFile.pfx", "sigutil");

        Assert.Equal(Result.CertificateValid, v.CheckPFXValidity());
    }

    [Fact]
    public void CheckPFXValidity_ExpiredVendorCertificate_IsExpiredAndFlagged()
    {
        Validation v = ForPfx("expired.pfx", "expired");

        Assert.Equal(Result.EvrinexCertificateExpired, v.CheckPFXValidity());
        // An expired certificate leaves zero or negative days and sets CheckForpDocCert, which the
        // third-party case leaves false.
        Assert.True(v.DaysRemaining <= 0);
        Assert.True(v.CheckForpDocCert);
    }

    // Mono says "Unable to decode certificate." without the Windows wrong-password error code.
    [Fact]
    public void CheckPFXValidity_WrongPassword_IsErrorUnderMono_NotIncorrectPassword()
    {
        Assert.Equal(Result.Error, ForPfx("CertFile.pfx", "wrong").CheckPFXValidity());
    }

    // Mono words it "Could not find file ...", not as the English Windows text; the error code is the same.
    [Fact]
    public void CheckPFXValidity_MissingFile_IsCertificateMissing()
    {
        Validation v = ForPfx("missing.pfx", "sigutil");

        Assert.Equal(Result.CertificateMissing, v.CheckPFXValidity());
        Assert.Equal("Cannot find the PFX certificate in the specified path.", v.ErrorMessage);
    }

    [Fact]
    public void CheckIfCertificateIsRevoced_SelfSignedCertificate_ChainFails2()
    {
        // A self-signed certificate cannot build a chain to a trusted root, and the revocation
        // check reports that as 2.
        Assert.Equal(2, ForPfx("CertFile.pfx", "sigutil").CheckIfCertificateIsRevoced());
    }

    // Windows gives 3 for a wrong password; Mono's error has another code, so it is "any other error".
    [Fact]
    public void CheckIfCertificateIsRevoced_WrongPassword_Is4UnderMono_Not3()
    {
        Assert.Equal(4, ForPfx("CertFile.pfx", "wrong").CheckIfCertificateIsRevoced());
    }

    [Fact]
    public void CertificateValidationsByThumbprint_NullThumbprint_IsCertificateMissing()
    {
        Validation v = new Validation();

        Assert.Equal(Result.CertificateMissing, v.CertificateValidationsByThumbprint(null));
        Assert.Equal("Cannot find the PFX certificate in the specified path.", v.ErrorMessage);
    }

    [Fact]
    public void IsInternetAvailable_NoWininetUnderMono_FalseWithoutMessage()
    {
        Assert.False(Validation.IsInternetAvailable);
        Assert.Null(Validation.ErrorMessageInternetConnection);
    }
}

[Collection("CurrentUser store")]
public class CertificateValidationStoreTests
{
    // Mono's store gives back its certificates without their private keys, so the code's
    // "only certificates with a private key" rule skips the match and the result is Error.
    [Fact]
    public void CertificateValidationsByThumbprint_StoreCopyHasNoPrivateKeyUnderMono_IsError()
    {
        X509Certificate2 cert = new X509Certificate2(TestData.File("CertFile.pfx"), "sigutil");
        X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        // The store has to be opened read-write to add the certificate, and it is closed again
        // before the lookup runs.
        store.Open(OpenFlags.ReadWrite);
        store.Add(cert);
        store.Close();
        Validation v = new Validation { CheckExpiryDays = 100000 };

        // The thumbprint is lowercased and padded with a space and a NUL; DaysRemaining staying 0
        // shows no certificate reached the expiry calculation.
        Assert.Equal(Result.Error, v.CertificateValidationsByThumbprint(" " + cert.Thumbprint.ToLower() + "\0"));
        Assert.Equal(0, v.DaysRemaining);
    }
}
