/*
 * Stores one camera's two correction tables so they can be found by serial number. Register pulls
 * both tables into a temporary folder through ThetaSAccessor and XORs each with a key built from
 * the serial. It writes them into a per-serial folder and records both file paths as values of a
 * per-serial key under HKEY_LOCAL_MACHINE. Each failure adds one of the codes E01 to E05 to
 * Program.ErrorList and writes a log line; only a bool reaches the caller.
 */
using Microsoft.Win32;
using System;
using System.Text;
using System.Reflection;
using System.IO;

namespace ThetaUVC_Register {
    /// <summary>
    /// 「パターン登録 Ver 9」でのデータ登録用クラス
    /// </summary>
    public sealed class DataRegister
    {
        /// <summary>
        /// Prepended to the serial to name the per-camera folder and registry subkey, and shown
        /// before the serial on the forms; serial 12345 becomes XS12345.
        /// </summary>
        public static readonly string thetaSPrefix = "XS";
        private static readonly string saveDirectoryBaseName = @"C:\ProgramData\RALVIRIX\THETA UVC Blender";
        /// <summary>
        /// Value names under the per-serial subkey; each holds the full path of one encrypted table
        /// file.
        /// </summary>
        private static readonly string registoryCnv1Key = "prm1";
        private static readonly string registoryCnv2Key = "prm2";
        /// <summary>
        /// Path.Combine also builds the registry subkey path, since both use backslash separators.
        /// </summary>
        private static readonly string registoryPath32 = @"SOFTWARE\RALVIRIX\THETA UVC Blender";
        private static readonly string saveCnv1FileName = "prm1.bin";
        private static readonly string saveCnv2FileName = "prm2.bin";
        /// <summary>
        /// The XOR key is this prefix plus the raw serial without thetaSPrefix, encoded as UTF-8;
        /// serial 12345 gives APE12345.
        /// </summary>
        private static readonly string keyPhrasePrefix = "APE";

        /// <summary>
        /// True only when both table files exist in the per-serial folder and both registry values
        /// exist; a missing subkey gives false. Because of the sentinel default, a value stored as
        /// the literal text nothing also counts as absent.
        /// </summary>
        private bool CheckRegistration(string serialNumberWithPrefix)
        {
            string path = Path.Combine(saveDirectoryBaseName, serialNumberWithPrefix);
            bool isExisteFiles = (File.Exists(Path.Combine(path, saveCnv1FileName))) && File.Exists(Path.Combine(path, saveCnv2FileName));
            bool isExisteRegistor = false;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Path.Combine(registoryPath32, serialNumberWithPrefix)))
            {
                if (key != null)
                {
                    object valCnv1 = key.GetValue(registoryCnv1Key, "nothing");
                    object valCnv2 = key.GetValue(registoryCnv2Key, "nothing");
                    isExisteRegistor = ((valCnv1.ToString() != "nothing") && (valCnv2.ToString() != "nothing"));
                }
            }
            return isExisteFiles ? isExisteRegistor : false;
        }

        /// <summary>
        /// XORs each byte with the key byte at its position modulo the key length, so the output is
        /// as long as the input and a second pass with the same key restores it. With a 3-byte key
        /// and 5 data bytes the key indices are 0, 1, 2, 0, 1. Empty data gives an empty array and
        /// true.
        /// </summary>
        private bool Encrypt(byte[] keyPhrase, byte[] bytes, out byte[] encryptedBytes)
        {
            bool isCompleted = false;
            try
            {
                int j = 0;
                int n = keyPhrase.Length;
                encryptedBytes = new byte[bytes.Length];
                for (int i = 0; i < bytes.Length; i++)
                {
                    encryptedBytes[i] = (byte)(bytes[i] ^ keyPhrase[j]);
                    j = (j >= (n - 1)) ? 0 : j + 1;
                }
                isCompleted = true;
            }
            catch (Exception e)
            {
                encryptedBytes = null;
                Program.ErrorList.Add("E03");
                Logger.RollingLogger.Instance.Write(GetType().FullName, MethodInfo.GetCurrentMethod().Name, string.Format("E03 Exception : message = {0}, stacktrace = {1}", e.Message, e.StackTrace));
            }
            return isCompleted;
        }

        /// <summary>
        /// Reads the whole source file, transforms it with the byte overload and writes the
        /// destination, replacing any existing file; nothing is written when the transform fails.
        /// An I/O exception records E04.
        /// </summary>
        private bool Encrypt(string keyPhrase, string srcFileFullName, string dstFileFullName)
        {
            bool isSuccess = false;
            try
            {
                Logger.RollingLogger.Instance.Write(this.GetType().FullName, MethodInfo.GetCurrentMethod().Name, "Encrypt : " + srcFileFullName + ", " + dstFileFullName);
                var keyBytes = Encoding.UTF8.GetBytes(keyPhrase);
                var srcBytes = File.ReadAllBytes(srcFileFullName);
                byte[] encryptedBytes;
                if (Encrypt(keyBytes, srcBytes, out encryptedBytes))
                {
                    File.WriteAllBytes(dstFileFullName, encryptedBytes);
                    isSuccess = true;
                }
            }
            catch (Exception e)
            {
                Program.ErrorList.Add("E04");
                Logger.RollingLogger.Instance.Write(GetType().FullName, MethodInfo.GetCurrentMethod().Name, string.Format("E04 Exception : message = {0}, stacktrace = {1}", e.Message, e.StackTrace));
            }
            Logger.RollingLogger.Instance.Write(this.GetType().FullName, MethodInfo.GetCurrentMethod().Name, "Encrypt (result = " + (isSuccess ? "success)" : "fail)"));
            return isSuccess;
        }

        /// <summary>
        /// Does nothing when the file is absent, so cleanup can run whether or not the pull
        /// produced both files.
        /// </summary>
        private void DeleteFile(string fileFullName)
        {
            if (File.Exists(fileFullName))
            {
                File.Delete(fileFullName);
            }
        }

        /// <summary>
        /// レジストリへの登録を行う
        /// </summary>
        /// <param name="serialNumber">シリアル番号：YXXXXXXXX</param>
        /// <returns>処理結果 true:成功、false：失敗</returns>
        public bool Register(string serialNumber)
        {
            // A null or empty serial returns false at once, without touching files, the registry
            // or ErrorList.
            bool isSuccess = false;
            Logger.RollingLogger.Instance.Write(this.GetType().FullName, MethodInfo.GetCurrentMethod().Name, "Register start");
            if (!string.IsNullOrEmpty(serialNumber))
            {
                string tempDirectory = @"C:\tmp";
                // directoryTemp is non-null only when this call created the temporary folder. At
                // the end that decides whether the whole folder is removed or only the two files,
                // so a folder that already existed survives.
                DirectoryInfo directoryTemp = !Directory.Exists(tempDirectory) ? Directory.CreateDirectory(tempDirectory) : null;
                string tempCnv1FileFullName = Path.Combine(tempDirectory, saveCnv1FileName);
                string tempCnv2FileFullName = Path.Combine(tempDirectory, saveCnv2FileName);
                Logger.RollingLogger.Instance.Write(this.GetType().FullName, MethodInfo.GetCurrentMethod().Name, "Success to making temporary folder.");
                // Both tables must be pulled; a false result records E01 and skips storage, but
                // the cleanup below still runs.
                if (ThetaSAccessor.Instance.GetTableFile(tempCnv1FileFullName, tempCnv2FileFullName))
                {
                    Logger.RollingLogger.Instance.Write(this.GetType().FullName, MethodInfo.GetCurrentMethod().Name, "Success to get table files.");
                    string serialNumberWithPrefix = thetaSPrefix + serialNumber;
                    string keyPhrase = keyPhrasePrefix + serialNumber;
                    string saveDirectory = Path.Combine(saveDirectoryBaseName, serialNumberWithPrefix);
                    // Set only when this call creates the save folder, so the rollback below
                    // removes only a folder made here.
                    DirectoryInfo directory = null;
                    // ディレクトリが存在しない場合は生成する
                    bool isValid = true;
                    try
                    {
                        if (!Directory.Exists(saveDirectory))
                        {
                            directory = Directory.CreateDirectory(saveDirectory);
                        }
                    }
                    catch (Exception e)
                    {
                        Program.ErrorList.Add("E02");
                        isValid = false;
                        Logger.RollingLogger.Instance.Write(GetType().FullName, MethodInfo.GetCurrentMethod().Name, string.Format("E02 Exception : message = {0}, stacktrace = {1}", e.Message, e.StackTrace));
                    }

                    string cnv1FileFullName = Path.Combine(saveDirectory, saveCnv1FileName);
                    string cnv2FileFullName = Path.Combine(saveDirectory, saveCnv2FileName);
                    // Short-circuit order: the second table is encrypted only after the first
                    // succeeds, and the registry is written only when both files are stored.
                    if (isValid && Encrypt(keyPhrase, tempCnv1FileFullName, cnv1FileFullName) && Encrypt(keyPhrase, tempCnv2FileFullName, cnv2FileFullName))
                    {
                        Logger.RollingLogger.Instance.Write(this.GetType().FullName, MethodInfo.GetCurrentMethod().Name, "Success to encrypt.");
                        try
                        {
                            // CreateSubKey opens or creates the subkey and SetValue overwrites
                            // earlier values, so registering the same serial again replaces its
                            // paths; an exception here records E05 and leaves isSuccess false.
                            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Path.Combine(registoryPath32, serialNumberWithPrefix)))
                            {
                                key.SetValue(registoryCnv1Key, cnv1FileFullName);
                                key.SetValue(registoryCnv2Key, cnv2FileFullName);
                            }
                            isSuccess = true;
                            Logger.RollingLogger.Instance.Write(this.GetType().FullName, MethodInfo.GetCurrentMethod().Name, "Success to register.");
                        }
                        catch (Exception e)
                        {
                            Program.ErrorList.Add("E05");
                            Logger.RollingLogger.Instance.Write(GetType().FullName, MethodInfo.GetCurrentMethod().Name, string.Format("E05 Exception : message = {0}, stacktrace = {1}", e.Message, e.StackTrace));
                        }
                    }
                    else
                    {
                        if (directory != null)
                        {
                            // Recursive delete removes any table file already written into the new
                            // folder; a folder that existed before is left as it is.
                            Directory.Delete(saveDirectory, true);
                        }
                    }
                }
                else
                {
                    Program.ErrorList.Add("E01");
                }
                if (directoryTemp != null)
                {
                    Directory.Delete(directoryTemp.FullName, true);
                }
                else
                {
                    DeleteFile(tempCnv1FileFullName);
                    DeleteFile(tempCnv2FileFullName);
                }

            }
            Logger.RollingLogger.Instance.Write(this.GetType().FullName, MethodInfo.GetCurrentMethod().Name, "Register end(" + (isSuccess ? "success)" : "fail)"));
            return isSuccess;
        }
    }
}
