/*
 * AES in CBC mode with PKCS7 padding, over a whole byte array at a time. Each call builds a fresh
 * Aes from a Base64 key and IV, runs one TransformFinalBlock and disposes it.
 */
using System;
using System.Security.Cryptography;

/// <summary>
/// AES加解密 (密钥与IV为Base64)
/// </summary>
public static class AesEncryptTools
{
    public static byte[] AesEncrypt(byte[] data, string key, string iv)
    {
        using (Aes aes = CreateAes(key, iv))
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            return encryptor.TransformFinalBlock(data, 0, data.Length);
        }
    }

    public static byte[] AesDecrypt(byte[] data, string key, string iv)
    {
        using (Aes aes = CreateAes(key, iv))
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
        {
            return decryptor.TransformFinalBlock(data, 0, data.Length);
        }
    }

    private static Aes CreateAes(string key, string iv)
    {
        Aes aes = Aes.Create();
        // The key must decode to 16, 24 or 32 bytes and the IV to 16, or the setters throw.
        aes.Key = Convert.FromBase64String(key);
        aes.IV = Convert.FromBase64String(iv);
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }
}
