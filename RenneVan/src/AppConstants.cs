/*
 * Supplies one configuration string by passing a fixed encoded literal through
 * StringDecryptor.Decrypt on each call, with nothing cached.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows;
using System.Security.Cryptography;
using System.Net.NetworkInformation;

namespace RenneVan
{
    public class AppConstants
  {
        public static string GetConfigValue()
        {
            return StringDecryptor.Decrypt("OnGsk9XqdQyeAaGvXyxVPeBc/lGc7FE+zk2OPPpDlNU=");
        }
    }
}
