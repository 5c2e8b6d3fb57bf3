using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Xunit;

[Collection("CurrentUser store")]
public class BriraLiaTests
{
    // No certificate with the tool's fixed thumbprint can be made, so the removal itself is not
    // exercised here; the run must leave every other certificate and exit normally.
    [Fact]
    public void Main_LeavesOtherCertificatesAndExitsNormally()
    {
        X509Certificate2 other = new X509Certificate2(TestData.File("CertFile.pfx"), "sigutil");
        X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadWrite);
        store.Add(other);
        store.Close();

        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "briraLia.exe");
        Process tool = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false });
        tool.WaitForExit();

        Assert.Equal(0, tool.ExitCode);
        store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
        store.Open(OpenFlags.ReadOnly);
        Assert.Single(store.Certificates.Find(X509FindType.FindByThumbprint, other.Thumbprint, false));
        store.Close();
    }
}
