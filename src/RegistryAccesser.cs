/*
 * Reads install information from a fixed key under HKEY_LOCAL_MACHINE, falling back to values from
 * the running program when the registry gives nothing. Both public getters go through GetValue,
 * which does not throw: a missing key, a value of another type or an exception while reading all
 * give null. The getters treat null and an empty string alike.
 */
using System;
using System.Reflection;
using DSSLogger;
using Microsoft.Win32;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// インストール情報をレジストリから読み出すクラス。
    /// </summary>
    public static class RegistryAccesser
    {
        /// <summary>
        /// インストール情報のキー（HKEY_LOCAL_MACHINE 配下）。
        /// </summary>
        private const string InstallKeyPath = @"SOFTWARE\Minoza\FileDownloader";

        /// <summary>
        /// インストール フォルダの値の名前。
        /// </summary>
        private const string InstallFolderValueName = "InstallFolder";

        /// <summary>
        /// モジュール バージョンの値の名前。
        /// </summary>
        private const string ModuleVersionValueName = "ModuleVersion";

        /// <summary>
        /// インストール フォルダのパスを取得する。値がなければ実行中のプログラムのフォルダ。
        /// </summary>
        public static string GetInstallFolderPath()
        {
            string installFolderPath = GetValue(InstallFolderValueName);
            if (string.IsNullOrEmpty(installFolderPath))
            {
                // A null or empty registry value gives the application's base directory.
                return AppDomain.CurrentDomain.BaseDirectory;
            }
            return installFolderPath;
        }

        /// <summary>
        /// モジュール バージョンを取得する。値がなければこのアセンブリのバージョン。
        /// </summary>
        public static string GetModuleVersion()
        {
            string moduleVersion = GetValue(ModuleVersionValueName);
            if (string.IsNullOrEmpty(moduleVersion))
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            return moduleVersion;
        }

        /// <summary>
        /// インストール情報のキーから文字列値を読む。キーや値がない場合、レジストリが使えない場合は null。
        /// </summary>
        /// <param name="valueName">値の名前</param>
        private static string GetValue(string valueName)
        {
            try
            {
                // OpenSubKey with one argument opens the key read-only, and the using block
                // disposes it.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(InstallKeyPath))
                {
                    if (key == null)
                    {
                        return null;
                    }
                    // A value stored as another type, such as a DWORD, gives null through the as
                    // cast, so the caller falls back.
                    return key.GetValue(valueName) as string;
                }
            }
            catch (Exception ex)
            {
                // The exception goes after valueName among the format arguments; logging it here
                // replaces the throw with a warning and a null result.
                DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), "Registry read failed. value = {0}", valueName, ex);
                return null;
            }
        }
    }
}
