/*
 * Static UTF-8 text file helpers that work on full local paths. Read returns null for a missing
 * file and otherwise decodes the whole file. Write creates any missing directory, creates or
 * truncates the file and writes the encoded text. Write and delete log and return false on an
 * IOException; exceptions of other types are not caught.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class FileHelper
{
    public FileHelper()
    {
    }

    public static string Read(string fullLocalPath)
    {
        if (System.IO.File.Exists(fullLocalPath))
        {
            System.IO.FileStream fs = new System.IO.FileStream(fullLocalPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);
            string str = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);

            fs.Dispose();

            return str;
        }

        return null;
    }

    public static bool Write(string fullLocalPath, string data)
    {
        try
        {
            System.IO.FileStream fs;

            string dir = Path.GetDirectoryName(fullLocalPath);

            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }

            if (!System.IO.File.Exists(fullLocalPath))
            {
                fs = System.IO.File.Create(fullLocalPath);
            }
            else
            {
                // FileMode.Create truncates an existing file, so shorter new text leaves none of
                // the old bytes behind.
                fs = new System.IO.FileStream(fullLocalPath, System.IO.FileMode.Create);
            }


            // The buffer is sized by encoded length, not character count: for "aé", data.Length is
            // 2 but UTF-8 needs 3 bytes (1 + 2).
            byte[] bytes = new byte[System.Text.Encoding.UTF8.GetBytes(data).Length];
            System.Text.Encoding.UTF8.GetBytes(data, 0, data.Length, bytes, 0);
            fs.Seek(0, System.IO.SeekOrigin.Begin);
            fs.Write(bytes, 0, bytes.Length);

            fs.Dispose();
            return true;
        }
        catch (IOException ex)
        {
            Debug.Log("WriteFile failed: " + ex.Message);
            return false;
        }
    }

    public static bool delete(string fullName)
    {
        try
        {
            FileStream fs;

            string dir = Path.GetDirectoryName(fullName);

            // A missing directory or a missing file both give false without touching the disk;
            // true means File.Delete returned without throwing.
            if (!System.IO.Directory.Exists(dir))
            {
                return false;
            }

            if (!System.IO.File.Exists(fullName))
            {
                return false;
            }

            System.IO.File.Delete(fullName);

            return true;
        }
        catch (IOException ex)
        {
            Debug.Log("Delete File failed: " + ex.Message);
            return false;
        }
    }
}
