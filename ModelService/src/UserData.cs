/*
 * Reads per-installation text values (organization, user name, release and product versions) from
 * a CurrentVersion subkey under a fixed LocalMachine registry path. All access goes through one
 * lazily created shared instance. Every property goes back to the registry on each call, and
 * nothing is cached.
 */
using System;
using Microsoft.Win32;
using SyneRia.Win32.Registry;

namespace ModelService
{
    public class UserData
    {
        /// <summary>
        /// This field is static but is assigned by the private constructor. RegistryKey.ToString
        /// returns the key's full name, so the value becomes HKEY_LOCAL_MACHINE\SOFTWARE followed
        /// by a fixed subpath.
        /// </summary>
        private static string DriveSizeRegRoot;
        private RegistryEx registryData;
        private static UserData _instance;
        private static string KeyNameCurrentVersion
        {
            get { return DriveSizeRegRoot + @"\CurrentVersion"; }
        }

        private UserData(string registryRoot)
        {
            DriveSizeRegRoot = registryRoot;
            registryData = new RegistryEx();
        }

        public static UserData Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UserData(Registry.LocalMachine.OpenSubKey("SOFTWARE").ToString() + @"\MITSUBISHI\Motorizer");
                }
                return _instance;
            }
        }

        public string Organization
        {
            get
            {
                return registryData.GetValue(KeyNameCurrentVersion, "Organization", string.Empty);
            }
        }

        public string UserName
        {
            get
            {
                return registryData.GetValue(KeyNameCurrentVersion, "Name", string.Empty);
            }
        }

        public string Version
        {
            get
            {
                return registryData.GetValue(KeyNameCurrentVersion, "ReleaseVersion", string.Empty);
            }
        }

        public bool IsProduct
        {
            get
            {
                // True when the ReleaseVersion and ProductVersion values match. If GetValue
                // returns its string.Empty default for both absent values, they compare equal and
                // this is also true.
                return this.Version == registryData.GetValue(KeyNameCurrentVersion, "ProductVersion", string.Empty);
            }
        }
    }
}
