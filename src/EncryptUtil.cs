/*
 * Saves and loads strings as text files, optionally passing them through Encrypt and Decrypt.
 * These use Rijndael in ECB mode with PKCS7 padding and a built-in key, and carry the ciphertext
 * as Base64 text. A file must be loaded with the same isEncryption flag it was written with.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;
public class EncryptUtil
{

    public EncryptUtil()
    {


    }
    /// <summary>  
    /// 生成文件  
    /// </summary>  
    /// <param name="fileName">文件名</param>  
    /// <param name="strFileData">要写入的数据</param>  
    /// <param name="isEncryption">数据是否加密</param>  
    public void CreateTextFile(string fileName, string strFileData, bool isEncryption)
    {
        StreamWriter sw;
        string content;
        if (isEncryption)
        {
            content = Encrypt(strFileData);
        } else {
            content = strFileData;
        }

        // File.CreateText overwrites any existing file and writes UTF-8 text.
        sw = File.CreateText(fileName);

        sw.Write(content);
        sw.Close();
    }

    /// <summary>  
    /// 加载文件  
    /// </summary>  
    /// <param name="fileName">文件名</param>  
    /// <param name="isEncryption">数据是否加密</param>  
    /// <returns></returns>  
    public string LoadTextFile(string fileName, bool isEncryption)
    {
        // The whole file is read at once. A missing file throws rather than yielding empty text.
        StreamReader sr = File.OpenText(fileName);
        string fileContext = sr.ReadToEnd();
        sr.Close();

        if (isEncryption)
        {
            return Decrypt(fileContext);
        } else {
            return fileContext;
        }
    }

    /// <summary>
    /// Encodes the text as UTF-8, encrypts it, and returns Base64. An empty string still produces
    /// one 16-byte padding block, which is a 24-character Base64 string.
    /// </summary>
    public static string Encrypt(string toE)
    {
        // The key bytes must be a length Rijndael accepts (16, 24 or 32), and Decrypt must use the
        // same bytes.
        byte[] keyArray = Encoding.UTF8.GetBytes("YOUR_32_BYTE_ENCRYPTION_KEY_HERE");
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        // ECB uses no IV, so the randomly generated default IV plays no part and Decrypt can
        // rebuild the transform from the key alone.
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toE);
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        string s = System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
        return s;
    }

    /// <summary>
    /// Reverses Encrypt step by step: Base64 to bytes, decrypt with the same key, mode and padding,
    /// then UTF-8 to text.
    /// </summary>
    public static string Decrypt(string toD)
    {
        byte[] keyArray = Encoding.UTF8.GetBytes("YOUR_32_BYTE_ENCRYPTION_KEY_HERE");
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        // Malformed Base64 throws a FormatException here, before any decryption happens.
        byte[] toEncryptArray = System.Convert.FromBase64String(toD);
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        string s = Encoding.UTF8.GetString(resultArray);
        return s;
    }
}
