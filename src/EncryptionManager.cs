/*
 * Applies a repeating-key XOR to byte arrays and to every non-.meta file under a folder tree,
 * writing the results flat into one output folder. XOR with the same key undoes itself, so running
 * Conversion twice on data returns the original bytes.
 */
using System.IO;
using System;
using System.Net.NetworkInformation;
using UnityEngine;

public static class EncryptionManager
{
    //存储密钥
    private static string keystore = "YOUR_ENCRYPTION_KEY";
    //加密解密密钥生成算法
    private static char[] keystores = keystore.ToCharArray();

    /// <summary>
    /// 加密操作。都不影响返回值
    /// </summary>
    /// <param name="inputPath">接收需要加密文件的路径</param>
    /// <param name="outPath">输入加密文件的路径</param>
    public static void Encryption(string inputPath, string outPath)
    {
        byte[] buffer;
        DirectoryInfo root = new DirectoryInfo(inputPath);
        FileInfo[] files = root.GetFiles("*", SearchOption.AllDirectories);
        for (int i = 0; i < files.Length; i++)
        {
            if (!files[i].Name.EndsWith(".meta"))
            {
                //conversion(data)加密方法，data传需要加密的参数，返回的是加密的内容
                buffer = Conversion(File.ReadAllBytes(files[i].FullName));
                // Subfolders are not recreated, so two files with the same name overwrite each
                // other and the one written last remains.
                File.WriteAllBytes(outPath + "/" + files[i].Name, buffer);
            }
        }
    }

    /// <summary>
    /// 加密操作
    /// </summary>
    /// <param name="form">表达需要加密的数组</param>
    /// <returns>addr</returns>
    public static byte[] Conversion(byte[] form)
    {
        byte[] t_byte = new byte[form.Length];//new一个长度和form数组相等的新数组
        for (int i = 0; i < form.Length; i++)
        {
            // The key index wraps around; with a 3-character key, byte 5 uses key character 2.
            int p = i % keystores.Length;
            int k = keystores[p];
            t_byte[i] = (byte)(form[i] ^ k);
        }
        return t_byte;
    }
}
