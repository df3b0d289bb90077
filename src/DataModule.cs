/*
 * Provides file and hashing helpers: MD5 hex digests of strings or files, downloading with
 * WebClient, reading files as UTF-8 text, writing bytes, deleting a directory's files, and DES
 * encryption. The DES key and IV are both taken from one shared array, Keys. Data from
 * DownLoadFileAndEncrypt is encrypted before it reaches disk. It is read back through
 * ReadFileAndDecrypt or hashed through GetMD5FromFileAndDecrypt, both of which decrypt it in
 * memory with that same array. Failures mostly surface as a plain Exception carrying only the
 * inner message, while the download methods log the error and return false instead.
 */
using System;
using UnityEngine;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Net;
using System.Text;

public static class DataModule
{
    /// <summary>
    /// EDEncrypt and EDDecrypt both use this array as the DES key and as the IV. DES needs exactly
    /// 8 bytes for each. Changing its length or contents makes every file already written by
    /// DownLoadFileAndEncrypt undecryptable.
    /// </summary>
    private static byte[] Keys = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
    
    /// <summary>
    /// Hashes the UTF-8 bytes of text and renders the 16-byte digest as 32 lowercase hex
    /// characters, two per byte via "x2", so byte 0x0A becomes "0a".
    /// </summary>
    public static string GetMD5FromString(string text)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] bytes = md5.ComputeHash(UTF8Encoding.UTF8.GetBytes(text));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < bytes.Length; i++)
            sb.Append(bytes[i].ToString("x2"));
        return sb.ToString();
    }

    /// <summary>
    /// Hashes the file's bytes exactly as stored, so for a file written by DownLoadFileAndEncrypt
    /// this is the digest of the ciphertext. Use GetMD5FromFileAndDecrypt for the plaintext.
    /// </summary>
    public static string GetMD5FromFile(string fullLocalPath)
    {
        try
        {
            FileStream file = new FileStream(fullLocalPath, FileMode.Open);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] md5Bytes = md5.ComputeHash(file);
            file.Close();
            StringBuilder sbMD5 = new StringBuilder();
            for (int i = 0; i < md5Bytes.Length; i++)
            {
                sbMD5.Append(md5Bytes[i].ToString("x2"));
            }
            return sbMD5.ToString(); //返回加密后的字符串
        }
        catch (Exception ex)
        {
            // Any failure, such as a missing file, is rethrown as a plain Exception with only the
            // message kept.
            throw new Exception("GetMD5HashFromFile Exception :" + ex.Message);
        }
    }

    /// <summary>
    /// Reads the whole file into memory and decrypts it before hashing. The digest is therefore
    /// that of the data originally downloaded, not of the encrypted bytes on disk.
    /// </summary>
    public static string GetMD5FromFileAndDecrypt(string fullLocalPath)
    {
        try
        {
            FileStream file = new FileStream(fullLocalPath, FileMode.Open,FileAccess.Read);

            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, bytes.Length);

            bytes = EDDecrypt(bytes);

            file.Dispose();

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] md5Bytes = md5.ComputeHash(bytes);

            StringBuilder sbMD5 = new StringBuilder();
            for (int i = 0; i < md5Bytes.Length; i++)
            {
                sbMD5.Append(md5Bytes[i].ToString("x2"));
            }
            return sbMD5.ToString(); //返回加密后的字符串
        }
        catch (Exception ex)
        {
            throw new Exception("GetMD5HashFromFile Exception :" + ex.Message);
        }
    }

    /// <summary>
    /// Writes the response straight to fullLocalPath without encryption. Only WebException is
    /// caught here; other exceptions propagate to the caller.
    /// </summary>
    public static bool DownLoadFile(string fullRemotePath, string fullLocalPath)
    {
        try
        {
            WebClient client = new WebClient();
            client.DownloadFile(fullRemotePath, fullLocalPath);
            Debug.Log("DownLoadFile Log: download success ! fullLocalPath:" + fullLocalPath);

            client.Dispose();
            return true;
        }
        catch (WebException ex)
        {
            Debug.LogError("DownLoadFile error: " + ex.Message);

            //删除下载失败的文件
            if (File.Exists(fullLocalPath))
            {
                Debug.LogError("Delete File: " + fullLocalPath);
                // Removes a partially written file so a later existence check does not mistake it
                // for a finished download.
                File.Delete(fullLocalPath);
            }
            return false;
        }
    }

    /// <summary>
    /// 下载文件的同时进行加密保存到本地
    /// </summary>
    public static bool DownLoadFileAndEncrypt(string fullRemotePath, string fullLocalPath)
    {
        try
        {
            WebClient client = new WebClient();

            // The whole response is held in memory, then encrypted and written in one call to
            // WriteToFile.
            byte[] bytes = client.DownloadData(fullRemotePath);

            bytes = EDEncrypt(bytes);

            WriteToFile(fullLocalPath,bytes);

            Debug.Log("DownLoadFileAndEncrypt Log: download success ! fullLocalPath:" + fullLocalPath);

            return true;
        }
        catch (Exception ex)
        {
            // Any failure here, whether from the network, encryption or writing, reaches this
            // catch. It deletes whatever file exists at the path, including an older copy, and
            // returns false.
            Debug.LogError("DownLoadFileAndEncrypt Exception : " + ex.Message);

            //删除下载失败的文件
            if (File.Exists(fullLocalPath))
            {
                Debug.LogError("Delete File: " + fullLocalPath);
                File.Delete(fullLocalPath);
            }
            return false;
        }
    }

    /// <summary>
    /// 读取本地存储文件,并返回字符串
    /// </summary>
    public static string ReadFile(string fullLocalPath, bool withBom = true)
    {
        try
        {

            FileStream file = new FileStream(fullLocalPath, FileMode.Open, FileAccess.Read);
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, bytes.Length);
            //从Json文件中读取的字符串有bom头，需要删掉，bom头是EF BB BF，占3个字节
            string json = string.Empty;
			// With withBom the first 3 bytes are dropped without checking that they are EF BB BF.
			// A file shorter than 3 bytes makes GetString throw ArgumentOutOfRangeException, which
			// is not an IOException and so is not wrapped.
			if (withBom)
			{
				json = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
			}
			else 
			{
				json = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
			}
           
            file.Dispose();

            return json; //返回读取到的字符串
        }
        catch (IOException ex)
        {
            throw new Exception("ReadFile Exception : ReadFile failed: " + ex.Message);
        }
    }


    public static string ReadFileAndDecrypt(string fullLocalPath)
    {
        FileStream file = null;
        try
        {

            file = new FileStream(fullLocalPath, FileMode.Open, FileAccess.Read);
            byte[] bytes = new byte[file.Length];
            file.Read(bytes, 0, bytes.Length);
            //从Json文件中读取的字符串有bom头，需要删掉，bom头是EF BB BF，占3个字节

            bytes = EDDecrypt(bytes);

            // The BOM is stripped after decryption because the encrypted payload is the original
            // file, BOM included. Decryption errors such as CryptographicException are caught
            // below, the stream is disposed and the error is rethrown as a plain Exception.
            string json = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);

            file.Dispose();

            return json; //返回读取到的字符串
        }
        catch (Exception ex)
        {
            if (file != null)
            {
                file.Dispose();
            }
            throw new Exception("ReadFile Exception : ReadFile failed: " + ex.Message);
        }
    }


    public static void WriteToFile(string fullLocalPath, Byte[] bytes)
    {
        try
        {
            // FileMode.Create truncates an existing file or creates a new one. A missing parent
            // directory raises DirectoryNotFoundException, an IOException, which is wrapped.
            FileStream file = new FileStream(fullLocalPath, FileMode.Create);
            file.Write(bytes, 0, bytes.Length);
            file.Dispose();
        }
        catch (IOException ex)
        {
            throw new Exception("WriteToFile Exception : " + ex.Message);
        }
    }

    /// <summary>
    /// Does nothing if the directory is absent. Only files directly inside it are deleted;
    /// subfolders are not entered.
    /// </summary>
    public static void DeleteAllFiles(string fullLocalPathOfDic)
    {
        if (Directory.Exists(fullLocalPathOfDic))
        {
            string[] fileNamesUnderDir = Directory.GetFiles(fullLocalPathOfDic);
            
            //删除目录下的所有文件
            for (int i = 0; i < fileNamesUnderDir.Length; i++)
            {
                File.Delete(fileNamesUnderDir[i]);
            }

            //删除完毕,需要删除本目录
            Debug.Log("Delete Dic: " + fullLocalPathOfDic);
            // Directory.Delete without the recursive flag throws if the directory still contains
            // subdirectories.
            Directory.Delete(fullLocalPathOfDic);
        }
    }


    /// <summary>
    /// 加密文件
    /// </summary>
    public static byte[] EDEncrypt(byte[] rscBytes)
    {
        // Uses the provider's default CBC mode with PKCS7 padding, so the output grows to the next
        // multiple of 8. For example, 10 bytes become 16 and 16 bytes become 24.
        byte[] key = Keys;
        byte[] IV = Keys;

        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, des.CreateEncryptor(key, IV), CryptoStreamMode.Write);
        cStream.Write(rscBytes, 0, rscBytes.Length);
        // FlushFinalBlock writes the last padded block; without it the final partial block would
        // be missing from mStream.
        cStream.FlushFinalBlock();

        return mStream.ToArray();
    }

    /// <summary>
    /// 解密文件
    /// </summary>
    private static byte[] EDDecrypt(byte[] encryptBytes)
    {
        byte[] key = Keys;
        byte[] IV = Keys;

        // Reverses EDEncrypt with the same key and IV. Input whose length is not a multiple of 8,
        // or whose padding is invalid, throws CryptographicException at FlushFinalBlock.
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, des.CreateDecryptor(key, IV), CryptoStreamMode.Write);
        cStream.Write(encryptBytes, 0, encryptBytes.Length);
        cStream.FlushFinalBlock();
        return mStream.ToArray();
    }


    public static string JudgeAndCreateDownloadDirectory(string pathComponent)
    {
        // No separator is added, so pathComponent should begin with "/". For example, "/jsons"
        // yields the same folder that DataService reads configs from.
        string download_path = DataDef.DownloadDir + pathComponent;
        if (!Directory.Exists(download_path))
        {
            DirectoryInfo di = Directory.CreateDirectory(download_path);
        }

        return download_path;
    }
}
