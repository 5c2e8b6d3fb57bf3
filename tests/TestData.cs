using System;
using System.IO;
using Xunit;

// Files under tests/data: CertFile.pfx (password "sigutil") holds the private key of the certificate
// embedded in SigUtil (SigUtil/src/SigUtil/CertFile.cer), valid to 31 Dec 2049; expired.pfx
// (password "expired") is a vendor-subject certificate that expired on 1 Jan 2021.
static class TestData
{
    public static string File(string name)
    {
        return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
    }
}

// Tests that write Mono's per-user certificate store run one after the other.
[CollectionDefinition("CurrentUser store", DisableParallelization = true)]
public class CurrentUserStore { }
