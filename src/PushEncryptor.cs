/*
 * Encrypts and decrypts strings with Rijndael in CBC mode, with a 128-bit block and PKCS7 padding.
 * The key comes from the UTF-8 bytes of a static string, and all three methods share one fixed IV.
 * Encrypt turns UTF-8 text into a Base64 string. Decrypt and Decrypt2 reverse it and give the same
 * result, one through a CryptoStream and one with a single TransformFinalBlock call.
 */
using System;
using System.Security.Cryptography;
using System.IO;


public class PushEncryptor
{
    static string key = "PLACEHOLDER_KEY!";

    public static string Decrypt(string Input)
    {
        RijndaelManaged RijndaelCipher = new RijndaelManaged();
        RijndaelCipher.KeySize = 256;
        RijndaelCipher.BlockSize = 128;
        RijndaelCipher.Mode = CipherMode.CBC;
        RijndaelCipher.Padding = PaddingMode.PKCS7;
        RijndaelCipher.Key = System.Text.Encoding.UTF8.GetBytes(key);
        // The IV must match byte for byte in Encrypt and in any other code that decrypts this
        // output.
        RijndaelCipher.IV = new byte[] { 0x01, 0x02, 0x04, 0x08, 0x06, 0x07, 0x04, 0x09, 0x07, 0x06, 0x04, 0x05, 0x01, 0x06, 0x01, 0x07 };
        // A Base64 '+' becomes a space when it passes through URL form decoding, so spaces are
        // turned back into '+' before decoding.
        Input = Input.Replace(" ", "+");
        ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor();
        Byte[] DecryptedData = null;

        using (MemoryStream msDecrypt = new MemoryStream())
        {
            using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, Decryptor, CryptoStreamMode.Write))
            {
                Byte[] EncryptedData = Convert.FromBase64String(Input);
                csDecrypt.Write(EncryptedData, 0, EncryptedData.Length);
            }
            // ToArray is read only after the inner using has disposed the CryptoStream, which
            // flushes the final padded block; reading earlier would lose it.
            DecryptedData = msDecrypt.ToArray();
        }
        return System.Text.Encoding.UTF8.GetString(DecryptedData);
    }

    public static string Decrypt2(string Text)
    {
        RijndaelManaged RijndaelCipher = new RijndaelManaged();
        RijndaelCipher.KeySize = 256;
        RijndaelCipher.BlockSize = 128;
        RijndaelCipher.Mode = CipherMode.CBC;
        RijndaelCipher.Padding = PaddingMode.PKCS7;
        RijndaelCipher.Key = System.Text.Encoding.UTF8.GetBytes(key);
        RijndaelCipher.IV = new byte[] { 0x01, 0x02, 0x04, 0x08, 0x06, 0x07, 0x04, 0x09, 0x07, 0x06, 0x04, 0x05, 0x01, 0x06, 0x01, 0x07 };

        Text = Text.Replace(" ", "+");
        ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor();
        Byte[] EncryptedData = Convert.FromBase64String(Text);
        // A wrong key or damaged input usually fails the PKCS7 padding check and throws
        // CryptographicException. Malformed Base64 throws FormatException before that.
        Byte[] DecryptedData = Decryptor.TransformFinalBlock(EncryptedData, 0, EncryptedData.Length);
        return System.Text.Encoding.UTF8.GetString(DecryptedData);
    }

    public static string Encrypt(string Input)
    {
        RijndaelManaged RijndaelCipher = new RijndaelManaged();
        RijndaelCipher.KeySize = 256;
        RijndaelCipher.BlockSize = 128;
        RijndaelCipher.Mode = CipherMode.CBC;
        RijndaelCipher.Padding = PaddingMode.PKCS7;
        RijndaelCipher.Key = System.Text.Encoding.UTF8.GetBytes(key);
        RijndaelCipher.IV = new byte[] { 0x01, 0x02, 0x04, 0x08, 0x06, 0x07, 0x04, 0x09, 0x07, 0x06, 0x04, 0x05, 0x01, 0x06, 0x01, 0x07 };

        ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(RijndaelCipher.Key, RijndaelCipher.IV);
        Byte[] EncryptedData = null;
        using (MemoryStream msEncrypt = new MemoryStream())
        {
            using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, Encryptor, CryptoStreamMode.Write))
            {
                byte[] Data = System.Text.Encoding.UTF8.GetBytes(Input);
                csEncrypt.Write(Data, 0, Data.Length);
            }
            EncryptedData = msEncrypt.ToArray();
        }
        // With the fixed key and IV the output is deterministic: the same input always yields the
        // same Base64 string.
        return Convert.ToBase64String(EncryptedData);
    }
}
