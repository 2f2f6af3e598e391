/*
 * Reads and writes text and byte files under Unity's persistent data and streaming assets folders,
 * and computes hex MD5 digests of files or byte arrays. Each public helper joins the folder and
 * the file name with a slash and hands the path to a private reader or writer. Both writers call
 * XUtility.MakeDir on the parent folder first and then overwrite any existing file. A missing file
 * reads as an empty string for text, as null for bytes, and as an empty digest.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
/*
    文件类
 * */
public class XFile
{
    #region Persisitent

    public static void CreatePersisitentFile(string fileName, string data) {
        string path = Application.persistentDataPath + "/" + fileName;
        WriteTextFile(path, data);
    }

    public static string LoadPersisitentFile(string fileName) {
        string path = Application.persistentDataPath + "/" + fileName;
        return ReadTextFile(path);
    }

    public static void CreatePersisitentFile(string fileName, byte[] data) {
        string path = Application.persistentDataPath + "/" + fileName;
        WriteByteFile(path, data);
    }

    public static byte[] LoadPersisitentByteFile(string fileName) {
        string path = Application.persistentDataPath + "/" + fileName;
        return ReadByteFile(path);
    }

    #endregion

    #region StreamingAssets

    public static void CreateStreamingAssetsFile(string fileName, string data) {
        string path = Application.streamingAssetsPath + "/" + fileName;
        WriteTextFile(path, data);
    }

    //android StreamingAssets
    public static string StreamingAssetsPath {
        get {
            string path = string.Empty;
            // Unlike PersistentDataPath, this ends with a slash, so callers append only the file
            // name.
            path = Application.streamingAssetsPath + "/";
            return path;
        }
    }

    public static string PersistentDataPath {
        get {
            return Application.persistentDataPath;
        }
    }

    #endregion

    //获取文件MD5码
    public static string GetFileMD5(string filePath) {
        if (File.Exists(filePath)) {
            Byte[] file = File.ReadAllBytes(filePath);
            // The whole file is read into memory before hashing.
            return GetFileMD5(file);
        } else {
            return string.Empty;
        }
    }

    public static string GetFileMD5(Byte[] file) {
        try {
            MD5 md5 = MD5.Create();
            Byte[] retVal = md5.ComputeHash(file);

            string _retVal = string.Empty;
            for(int i = 0; i < retVal.Length; ++i)
            {
                // Two hex digits per byte, so a 16-byte MD5 hash becomes a 32-character string.
                _retVal += retVal[i].ToString("x2");
            }

            return _retVal.ToLower();
        }
        catch (FileNotFoundException ex) {
            Debug.LogError(ex.Message);
            return string.Empty;
        }
    }

    private static string ReadTextFile(string filePath) {
        // A missing file and an empty file both give an empty string, so callers cannot tell them
        // apart.
        if (!File.Exists(filePath)) {
            return string.Empty;
        }

        StreamReader reader = File.OpenText(filePath);
        string text = reader.ReadToEnd();
        reader.Close();

        return text;
    }

    private static void WriteTextFile(string filePath, string data) {
        XUtility.MakeDir(Path.GetDirectoryName(filePath));
        // false means overwrite instead of append, and Encoding.UTF8 makes StreamWriter write a
        // byte order mark at the start of the file.
        TextWriter tw = new StreamWriter(filePath, false, System.Text.Encoding.UTF8);
        tw.Write(data);
        tw.Close();
    }

    private static byte[] ReadByteFile(string fileName) {

        Debug.Log("StreamingAssetsTempAssetFileDirectRead :" + fileName);

        if (!File.Exists(fileName)) {
            // Returns null for a missing file, not an empty array.
            return null;
        }

        FileStream fs = new FileStream(fileName, FileMode.Open);
        byte[] bytes = new byte[fs.Length];
        fs.Read(bytes, 0, bytes.Length);
        fs.Close();
        return bytes;
    }

    private static void WriteByteFile(string filePath, byte[] data) {
        XUtility.MakeDir(Path.GetDirectoryName(filePath));

        // FileMode.Create replaces any existing file with the new contents.
        FileStream fs = new FileStream(filePath, FileMode.Create);
        fs.Write(data, 0, data.Length);
        fs.Close();
    }

}
