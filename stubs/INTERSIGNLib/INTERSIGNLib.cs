// Stand-in for the COM licence component INTERSIGNLib (its type-library interop assembly
// Interop.INTERSIGNLib), which can't be had. Only the members SignTool calls are here. It
// refuses every key: it finds no application for any key, registers none and calls no server.
using System;

namespace INTERSIGNLib
{
    public class KSMain
    {
        private string[] _custDetails;

        public int ProductID { get; set; }

        /// <summary>
        /// No key resolves to an application.
        /// </summary>
        public void GetApplication(string key, out Application application)
        {
            application = null;
        }

        /// <summary>
        /// "0" at index 0 (valid) and index 1 (registered): not valid, not registered.
        /// </summary>
        public string GetComponentMask(string key)
        {
            return "00";
        }

        /// <summary>
        /// 45 for a character other than an ASCII letter, a digit or a dash, 17 for a key that is not
        /// five groups of five characters joined by dashes, and 1 (not a key of this product)
        /// for every other key.
        /// </summary>
        public int CheckProduct(string key)
        {
            foreach (char c in key)
            {
                if ((!char.IsLetterOrDigit(c) || c > 127) && c != '-')
                    return 45;
            }
            string[] groups = key.Split('-');
            if (groups.Length != 5)
                return 17;
            foreach (string group in groups)
            {
                if (group.Length != 5)
                    return 17;
            }
            return 1;
        }

        public bool IsRegistered(string key)
        {
            return false;
        }

        /// <summary>
        /// Keeps the customer details; no registration ever sends them.
        /// </summary>
        public void SetCustDetails(string detail1, string detail2, string detail3, string detail4, string detail5, string detail6, string detail7, string detail8, string detail9, string detail10, string detail11)
        {
            _custDetails = new string[] { detail1, detail2, detail3, detail4, detail5, detail6, detail7, detail8, detail9, detail10, detail11 };
        }

        /// <summary>
        /// Registers nothing and contacts no server: 20 (invalid licence key) for every key.
        /// </summary>
        public int InstallAndRegister(string key, string url)
        {
            return 20;
        }
    }

    public class KSMainClass : KSMain
    {
    }

    /// <summary>
    /// The licence state of a key. GetApplication never gives one; an instance could not be
    /// made outside this assembly, and would read as an invalid, unregistered trial that
    /// expired long ago.
    /// </summary>
    public sealed class Application
    {
        private Application()
        {
        }

        public bool IsValid
        {
            get { return false; }
        }

        public bool Registered
        {
            get { return false; }
        }

        public bool HasExpired()
        {
            return true;
        }

        public string InstallDate
        {
            get { return "01/01/2000"; }
        }

        public int TrialPeriod
        {
            get { return 30; }
        }
    }
}
