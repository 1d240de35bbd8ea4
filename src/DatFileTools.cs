/*
 * Moves save data between files and byte arrays, and between byte arrays and objects using
 * BinaryFormatter. The static constructor sets the BinaryFormatter switch before any method here
 * runs.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// 二进制存档读写
/// </summary>
public static class DatFileTools
{
    static DatFileTools()
    {
        // .NET 下BinaryFormatter默认关闭, 存档需要打开
        AppContext.SetSwitch("System.Runtime.Serialization.EnableUnsafeBinaryFormatterSerialization", true);
    }

    public static byte[] ReadFormDat(string path)
    {
        return File.ReadAllBytes(path);
    }

    public static void SaveToDat(string path, byte[] bytes)
    {
        File.WriteAllBytes(path, bytes);
    }

    public static byte[] Object2Bytes(object obj)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            new BinaryFormatter().Serialize(ms, obj);
            // ToArray copies only the bytes written, so the result is exactly the serialized
            // length.
            return ms.ToArray();
        }
    }

    public static object Bytes2Object(byte[] bytes)
    {
        using (MemoryStream ms = new MemoryStream(bytes))
        {
            return new BinaryFormatter().Deserialize(ms);
        }
    }
}
