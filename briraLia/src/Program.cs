/*
 * Deletes every certificate matching one fixed thumbprint from the current user's personal store:
 * it opens the store for writing, removes each match, then closes it.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace briraLia
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // Create a X509Store instance for accessing the certificate store.
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                // ReadWrite is required for Remove, and IncludeArchived lets archived certificates
                // match too.
                store.Open(OpenFlags.ReadWrite | OpenFlags.IncludeArchived);

                // Find the certificate by its thumbprint.
                X509Certificate2Collection storecollection = store.Certificates.Find(X509FindType.FindByThumbprint,
                    "d6f078dd25cac4ebb665b29b41df6c8b30871761", false);

                // Find was given false, so expired or invalid matches are removed too; no match
                // leaves the store unchanged.
                foreach (X509Certificate2 tempcert in storecollection)
                {
                    // Remove the certificate.
                    store.Remove(tempcert);
                }

                store.Close();
            }
            catch (Exception)
            {

            }

        }
    }
}
