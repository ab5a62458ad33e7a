/*
 * Keeps a zip archive of table files in the persistent data folder and decides at startup whether
 * to download a new one. The first run copies the bundled archive from streaming assets. After
 * that, a download starts when the config's version is higher than the stored one or the archive's
 * MD5 differs from the config's. A successful download is written over the archive, unpacked,
 * tables are reloaded, and only then is the new version saved and the end callback run. UnzipFile
 * unpacks a stream into a folder and skips entries with parent segments or paths outside the
 * folder.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using ICSharpCode.SharpZipLib.Zip;
using RenteNor.Singleton;
using RenteNor.Config;
using Config;

public class ZipUpdateManager : SingletonMonoBehaviour<ZipUpdateManager>
{
    /// <summary>
    /// The same relative folder name is used under both streaming assets and persistent data.
    /// </summary>
    static string excelPath = "/Excels";

    public void CheckUpdate(PuzzleConfig config, Action endCallBack = null)
    {
        // GetLocalExcelDirectory creates the folder before Exists runs, so this branch in effect
        // depends only on whether the archive file exists.
        if (!Directory.Exists(GetLocalExcelDirectory()) || !File.Exists(GetLocalExcelEncryPath()))
        {
            string excelPath = Application.streamingAssetsPath + ZipUpdateManager.excelPath;
            StartCoroutine(ReadExcelStream(excelPath + "/data", (steam) =>
            {
                Debug.Log("第一次，从streamingAssetsPath拷贝到persistentDataPath");
                // The bundled archive becomes the local archive before any version or hash check,
                // so the MD5 check below hashes it.
                File.WriteAllBytes(GetLocalExcelEncryPath(), steam);
               
                // Versions compare as their digits joined. For example, "1.2.3" gives 123, so
                // "1.10.0" (1100) counts as higher than "2.0.0" (200). A missing stored version
                // counts as 100.
                if (this.StringVersionToInt(config.excelVersion) > this.StringVersionToInt(PlayerPrefs.GetString("ExcelVersion", "1.0.0")) || !CheckMD5Verify(config))
                {
                    this.LoadZip(() =>
                    {
                        PlayerPrefs.SetString("ExcelVersion", config.excelVersion);
                        endCallBack?.Invoke();
                    });
                    return;
                }

                Debug.Log("excel未更新");
                //加载excel数据到内存
                ZipUpdateManager.UnzipFile(File.OpenRead(GetLocalExcelEncryPath()), GetLocalExcelDirectory());
                TemplateManager.Instance.Init();
                endCallBack?.Invoke();
            }));

            return;
        }

        // The same check as the first run, without re-copying the bundled archive.
        if (this.StringVersionToInt(config.excelVersion) > this.StringVersionToInt(PlayerPrefs.GetString("ExcelVersion", "1.0.0")) || !CheckMD5Verify(config))
        {
            this.LoadZip(() =>
            {
                PlayerPrefs.SetString("ExcelVersion", config.excelVersion);
                endCallBack?.Invoke();
            });
            return;
        }

        Debug.Log("excel未更新");
        //加载excel数据到内存
        TemplateManager.Instance.Init();
        endCallBack?.Invoke();
    }

    IEnumerator ReadExcelStream(string fullPath, Action<byte[]> callBack)
    {
        WWW www = new WWW(fullPath);
        yield return www;
        // The callback runs even when the read fails, with whatever bytes WWW holds.
        callBack?.Invoke(www.bytes);
    }

    bool CheckMD5Verify(PuzzleConfig config)
    {
        bool isSuccess = false;
        // The characters are compared exactly, so letter case matters. A missing archive hashes to
        // "", which fails on length and so forces a download.
        char[] configHash = config.excelMD5.ToCharArray();
        char[] localHash = getFileHash(GetLocalExcelEncryPath()).ToCharArray();
        if (configHash.Length == localHash.Length)
        {
            isSuccess = true;
            for (int i = 0; i < configHash.Length; i++)
            {
                if (configHash[i] != localHash[i])
                {
                    isSuccess = false;
                    break;
                }
            }
        }
        return isSuccess;

    }

    private int StringVersionToInt(string version)
    {
        int result = 0;
        // Dots are removed before parsing, and an unparsable string gives 0.
        int.TryParse(version.Replace(".", ""), out result);
        return result;
    }

    public static string getFileHash(string filePath)
    {
        try
        {
            FileStream fileStream = new FileStream(filePath, FileMode.Open);
            int len = (int)fileStream.Length;
            byte[] data = new byte[len];
            fileStream.Read(data, 0, len);
            fileStream.Close();
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(data);
            string fileMD5 = "";
            foreach (byte b in result)
            {
                // Hex digits are not zero-padded, so byte 0x0A adds "a". The hash can be shorter
                // than 32 characters, and the config's hash must be built the same way to match.
                fileMD5 += System.Convert.ToString(b, 16);
            }
            Debug.Log(fileMD5);
            return fileMD5;
        }
        catch (FileNotFoundException e)
        {
            Console.WriteLine(e.Message);
            return "";
        }
    }

    string GetLocalExcelDirectory()
    {
        // Creates the folder as a side effect, so every path helper guarantees it exists.
        string localExcelDirectory = Application.persistentDataPath + excelPath;
        if (!Directory.Exists(localExcelDirectory))
        {
            Directory.CreateDirectory(localExcelDirectory);
            Debug.Log(localExcelDirectory + "不存在，创建目录");
        }

        return localExcelDirectory;
    }

    string GetLocalExcelEncryPath()
    {
        return GetLocalExcelDirectory() + "/data";
    }

    void LoadZip(Action callBack)
    {
        Debug.Log("开始下载zip");
        StartCoroutine(startLoadZip(callBack));
    }

    /// <summary>
    /// Overwrites the local archive with the download, unpacks it into the same directory, then
    /// reloads tables before the callback. A failed download or unpack stops before the callback,
    /// so the version is not stored and the next check downloads again; a failed download keeps
    /// the local archive.
    /// </summary>
    IEnumerator startLoadZip(Action callBack)
    {
        // The URL comes from the config manager's current config, not from the config passed to
        // CheckUpdate.
        WWW www = new WWW(ConfigManager<PuzzleConfig>.Instance.GetConfig().excelUpdateUrl);

        yield return www;
        if (!string.IsNullOrEmpty(www.error))
            yield break;

        string basePath = GetLocalExcelDirectory();
        Debug.Log(basePath);
        byte[] buffer = www.bytes;
        // The old archive is overwritten before unpacking, so a failed unpack leaves the new
        // archive in place but no version saved.
        File.WriteAllBytes(GetLocalExcelEncryPath(), buffer);
        //解压出来
        if (!ZipUpdateManager.UnzipFile(File.OpenRead(GetLocalExcelEncryPath()), basePath))
            yield break;
        //加载excel数据到内存
        TemplateManager.Instance.Init();
        Debug.Log("excel更新成功");
        callBack?.Invoke();

    }

    public void GetExcelFile(string fileName, Action<byte[]> callBack)
    {
        // Reads a .csv from the unpacked folder and passes its bytes through
        // EncryptionManager.Conversion before the callback.
        string filePath = Path.Combine(GetLocalExcelDirectory(), fileName + ".csv");
        StartCoroutine(LoadExcelFile(filePath, callBack));
    }

    IEnumerator LoadExcelFile(string filePath, Action<byte[]> callBack)
    {
        WWW www = new WWW("file://" + filePath);
        yield return www;
        callBack?.Invoke(EncryptionManager.Conversion(www.bytes));
    }

    /// <summary>
    /// Returns true once the stream is exhausted. It returns false on null input, an empty path, or
    /// the first file-write error, and files already written stay on disk. The optional callback
    /// hears the same result through OnFinished.
    /// </summary>
    public static bool UnzipFile(Stream inputStream, string outputPath, string password = null, UnzipCallback unzipCallback = null)
    {
        if (inputStream == null || string.IsNullOrEmpty(outputPath))
        {
            if (unzipCallback != null) unzipCallback.OnFinished(false);
            return false;
        }
        
        if (!Directory.Exists(outputPath))
        {
            Directory.CreateDirectory(outputPath);
        }

        ZipEntry entry = null;
        // This is a static setting, so it also applies to later zip use in the process.
        ZipConstants.DefaultCodePage = System.Text.Encoding.GetEncoding("utf-8").CodePage;
        using (var zip = new ZipInputStream(inputStream))
        {
            if (!string.IsNullOrEmpty(password)) zip.Password = password;
            while ((entry = zip.GetNextEntry()) != null)
            {
                if (entry != null && !string.IsNullOrEmpty(entry.Name) && entry.Name != "/")
                {
                    // Entries such as "a/../x" are skipped by name before any path is built.
                    if (HasParentSegment(entry.Name))
                    {
                        Debug.LogError("[ZipUtility.UnzipFile]: skip entry " + entry.Name);
                        continue;
                    }
                    if (unzipCallback == null || unzipCallback.OnPreUnzip(entry))
                    {
                        string unzipFilePath = Path.Combine(outputPath, entry.Name);
                        string fullOutputPath = Path.GetFullPath(outputPath);
                        // A second check on the resolved path: an entry whose full path does not
                        // start with the output folder's full path is skipped.
                        if (!Path.GetFullPath(unzipFilePath).StartsWith(fullOutputPath, StringComparison.Ordinal))
                        {
                            Debug.LogError("[ZipUtility.UnzipFile]: skip entry " + entry.Name);
                            continue;
                        }
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(unzipFilePath);
                        }
                        else
                        {
                            // Files ending in ".meta" are never written.
                            if (unzipFilePath.EndsWith(".meta"))
                                continue;
                            try
                            {
                                using (FileStream fs = File.Create(unzipFilePath))
                                {
                                    byte[] bytes = new byte[1024];
                                    while (true)
                                    {
                                        // Copies the current entry in 1024-byte chunks; Read
                                        // returns 0 at the end of the entry.
                                        int bytesRead = zip.Read(bytes, 0, bytes.Length);
                                        if (bytesRead <= 0)
                                        {
                                            break;
                                        }
                                        fs.Write(bytes, 0, bytesRead);
                                    }

                                    if (unzipCallback != null) unzipCallback.OnPostUnzip(entry);
                                }
                            }
                            catch (Exception e)
                            {
                                Debug.LogError("[ZipUtility.UnzipFile]: " + unzipFilePath + e.ToString());
                                if (unzipCallback != null) unzipCallback.OnFinished(false);
                                return false;
                            }
                        }
                    }
                }
            }
        }

        if (unzipCallback != null) unzipCallback.OnFinished(true);
        return true;
    }

    /// <summary>
    /// Splits on both separators, so ".." is caught in both "a/../b" and "a\..\b".
    /// </summary>
    private static bool HasParentSegment(string entryName)
    {
        foreach (string segment in entryName.Split('/', '\\'))
        {
            if (segment == "..")
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Optional hooks: OnPreUnzip returning false skips an entry, OnPostUnzip runs after each
    /// written file, and OnFinished reports the overall result.
    /// </summary>
    public abstract class UnzipCallback
    {
        public virtual bool OnPreUnzip(ZipEntry entry) { return true; }
        public virtual void OnPostUnzip(ZipEntry entry) { }
        public virtual void OnFinished(bool result) 
        {
            if (result) Debug.Log("解压成功");
            else Debug.Log("解压失败");
        }
    }
}
