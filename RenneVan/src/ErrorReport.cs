/*
 * Captures environment details at construction for sending with an unhandled-exception report.
 * These are the .NET Framework versions found in the registry, the executing assembly's version,
 * the current culture name, the OS version string with its bitness, and caller-supplied text. The
 * constructor fills every public field except exceptionData, which the caller assigns and
 * ErrorReporter later reads. When the supplied text is the path of an existing file, a decrypted
 * separator and that file's size are appended to it; a failure there leaves the text unchanged.
 */
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;


namespace RenneVan
{
  public class ErrorReport
  {
    public DispatcherUnhandledExceptionEventArgs exceptionData;

    /// <summary>
    /// Walks every child of one registry key under LocalMachine and checks the child plus two named
    /// subkeys, so one entry can contribute up to three versions. A missing root key gives an empty
    /// collection.
    /// </summary>
    private static Collection<Version> GetInstalledFrameworkVersions()
    {
      var collection = new Collection<Version>();

      var subKey = Registry.LocalMachine.OpenSubKey(StringDecryptor.Decrypt("oHct6ZCfy/DA9EgDim5PcTx1Td9Tr4Zq+peRHEzjxpjLvFCgSAIWZoiRqMs6aXkD"));

      if (subKey != null)
      {
        foreach (var versionKeyName in subKey.GetSubKeyNames())
        {
          using (var versionKey = subKey.OpenSubKey(versionKeyName))
          using (var firstChildKey = versionKey.OpenSubKey(StringDecryptor.Decrypt("k37nNLt7Ex0=")))
          using (var secondChildKey = versionKey.OpenSubKey(StringDecryptor.Decrypt("GQDx0/AwIX0=")))
          {
            AddFrameworkVersion(versionKey, versionKeyName, collection);
            AddFrameworkVersion(firstChildKey, versionKeyName, collection);
            AddFrameworkVersion(secondChildKey, versionKeyName, collection);
          }
        }
        subKey.Dispose();
      }

      return collection;
    }

    private static void AddFrameworkVersion(RegistryKey versionKey, string versionKeyName, Collection<Version> versions)
    {
      // A key counts only when its named flag value reads as "1". Its version text comes from a
      // second named value, or else from the key name with a leading "v" removed, so "v4.0" gives
      // 4.0. A version already in the list is not added again.
      if (versionKey != null && Convert.ToString(versionKey.GetValue(StringDecryptor.Decrypt("apr4OnejBFw="))) == "1")
      {
        var versionText = Convert.ToString(versionKey.GetValue(StringDecryptor.Decrypt("M1qBpDQ4E5c=")));

        if (string.IsNullOrEmpty(versionText))
        {
          if (versionKeyName.StartsWith("v"))
          {
            versionText = versionKeyName.Substring(1);
          }
          else
          {
            versionText = versionKeyName;
          }
        }

        var version = new Version(versionText);
        if (!versions.Contains(version))
        {
          versions.Add(version);
        }
      }
    }


    public string osInfo = "";
    public string appVersion = "";
    public ObservableCollection<string> dotNetFrameworks = new ObservableCollection<string>();
    public string regName = "";
    public string appLanguage = "";
    public string additionDatas = "";

    public ErrorReport(string additionalData)
    {
      // dot net frameworks
      foreach (var v in GetInstalledFrameworkVersions())
      {
        dotNetFrameworks.Add(v.ToString());
      }

      // app version
      appVersion = System.Reflection.AssemblyName.GetAssemblyName(System.Reflection.Assembly.GetExecutingAssembly().Location).Version.ToString();

      // app language
      appLanguage = System.Globalization.CultureInfo.CurrentCulture.Name;

      // os info
      var os = Environment.OSVersion;
      osInfo = os.VersionString + " (" + (Environment.Is64BitOperatingSystem ? "64" : "32") + ")";

      additionDatas = additionalData;
      if (File.Exists(additionalData))
      {
        try
        {
          additionDatas += StringDecryptor.Decrypt("/FlBSk8HLyA=") + FileSystemHelper.GetFileSize(additionalData).ToString();
        }
        catch (Exception ex)
        {
        }
      }
    }
  }

}
