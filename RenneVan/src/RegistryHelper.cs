using Microsoft.Win32;
using System;
using System.Globalization;

namespace RenneVan
{
    /// <summary>
    /// Low level class for registry management.
    /// </summary>
    public class RegistryHelper
    {
        #region Private methods

        /// <summary>
        /// basic method. Wraps original WIN32 API into .net
        /// read value from specified key.
        /// </summary>
        /// <typeparam name="T">Type of return value</typeparam>
        /// <param name="baseKey">RegistryHive for basekey.</param>
        /// <param name="subKey">Path for subkey</param>
        /// <param name="key">Name of value to be retrieved</param>
        /// <param name="kind">Registry kind of value expected to be retrieved</param>
        /// <param name="result">returned value ( of type T ) of value being retrieved.</param>
        /// <returns>true if value could be retrieved and checking of type passes. False otherwise.</returns>
        public static bool TryReadRegistryValue<T>(RegistryHive baseKey, string subKey, string key, RegistryValueKind kind, out T result)
        {
            // result starts at default(T), so it is 0, null or false whenever any check below
            // fails.
            result = default(T);
            // An empty machine name opens the hive on the local machine.
            using (RegistryKey rk = RegistryKey.OpenRemoteBaseKey(baseKey, string.Empty))
            {
                if (rk != null)
                {
                    // A missing subkey yields null here rather than throwing, and the method then
                    // returns false.
                    using (RegistryKey finalKey = rk.OpenSubKey(subKey, RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        if (finalKey != null)
                        {
                            object output = finalKey.GetValue(key, null);
                            if (output != null)
                            {
                                RegistryValueKind vkind = finalKey.GetValueKind(key);
                                // A value stored with a different kind, such as a string where a
                                // DWord is expected, is treated as absent rather than converted.
                                if (kind == vkind)
                                {
                                    // The invariant culture keeps the conversion independent of
                                    // the user's regional settings. A value that cannot be
                                    // converted to T throws here.
                                    result = (T)Convert.ChangeType(
                                        output, typeof(T), CultureInfo.InvariantCulture);
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region GetValue methods

        /// <summary>
        /// Get HKEY_CURRENT_USER key value for specified value name.
        /// </summary>
        /// <param name="optionName">name of the value under the application node</param>
        /// <returns>value of key converted to expected type. Appropriate default value if not found or error reading.</returns>
        public static string GetRegistryString(string applicationName, string optionName)
        {
            // applicationName is not used; every value lives under one fixed subkey of
            // HKEY_CURRENT_USER.
            string result = "";
            TryReadRegistryValue(RegistryHive.CurrentUser, StringDecryptor.Decrypt("ZbvIIsVsP2naf9+IJ7yx3+58WEEa5pAbM7Adbw0oMclTRuEWIinbWNjRbGSBxxh7"), optionName, RegistryValueKind.String, out result);
            // TryReadRegistryValue resets result to null when it fails, so the empty-string
            // default is restored here.
            if (result == null)
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Get HKEY_CURRENT_USER key value for specified value name.
        /// </summary>
        /// <param name="optionName">name of the value under the application node</param>
        /// <returns>value of key converted to expected type. Appropriate default value if not found or error reading.</returns>
        public static int GetRegistryInt(string applicationName, string optionName)
        {
            int result = 0;
            TryReadRegistryValue(RegistryHive.CurrentUser, StringDecryptor.Decrypt("ZbvIIsVsP2naf9+IJ7yx3+58WEEa5pAbM7Adbw0oMclTRuEWIinbWNjRbGSBxxh7"), optionName, RegistryValueKind.DWord, out result);
            return result;
        }

        /// <summary>
        /// Get HKEY_CURRENT_USER key value for specified value name.
        /// </summary>
        /// <param name="optionName">name of the value under the application node</param>
        /// <returns>value of key converted to expected type. Appropriate default value if not found or error reading.</returns>
        public static double GetRegistryDouble(string applicationName, string optionName)
        {
            double result = 0;
            // Reads a DWord and converts it to double, so only whole numbers within the 32-bit
            // integer range come back.
            TryReadRegistryValue(RegistryHive.CurrentUser, StringDecryptor.Decrypt("ZbvIIsVsP2naf9+IJ7yx3+58WEEa5pAbM7Adbw0oMclTRuEWIinbWNjRbGSBxxh7"), optionName, RegistryValueKind.DWord, out result);
            return result;
        }

        #endregion

        #region SetValue methods

        /// <summary>
        /// Set value of given HKEY_CURRENT_USER node
        /// </summary>
        /// <param name="valueName">Name of value to be set</param>
        /// <param name="value">value to be set</param>
        public static void SetRegistryString(
            string applicationName,
            string valueName,
            string value)
        {
            // Opens the subkey writable and creates it on first use. The key handle is closed
            // after the write.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(StringDecryptor.Decrypt("ZbvIIsVsP2naf9+IJ7yx3+58WEEa5pAbM7Adbw0oMclTRuEWIinbWNjRbGSBxxh7"), true);
            if (rk == null) rk = Registry.CurrentUser.CreateSubKey(StringDecryptor.Decrypt("ZbvIIsVsP2naf9+IJ7yx3+58WEEa5pAbM7Adbw0oMclTRuEWIinbWNjRbGSBxxh7"),
                                                                   RegistryKeyPermissionCheck.ReadWriteSubTree);
            rk.SetValue(valueName, value, RegistryValueKind.String);
            rk.Close();
        }

        public static void SetRegistryDouble(
            string applicationName,
            string valueName,
            double value)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(StringDecryptor.Decrypt("ZbvIIsVsP2naf9+IJ7yx3+58WEEa5pAbM7Adbw0oMclTRuEWIinbWNjRbGSBxxh7"), true);
            if (rk == null) rk = Registry.CurrentUser.CreateSubKey(StringDecryptor.Decrypt("ZbvIIsVsP2naf9+IJ7yx3+58WEEa5pAbM7Adbw0oMclTRuEWIinbWNjRbGSBxxh7"),
                                                                   RegistryKeyPermissionCheck.ReadWriteSubTree);
            rk.SetValue(valueName, value, RegistryValueKind.DWord);
            rk.Close();
        }

        #endregion
    }
}
