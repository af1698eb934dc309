/*
 * Encrypts and decrypts strings with AES in CBC mode with a 128-bit block, using the UTF-8 bytes
 * of two constant strings as key and IV. Encryption turns UTF-8 text into ciphertext and returns
 * it as Base64. Decryption reverses those steps and then strips the zero bytes that zero padding
 * leaves behind. NetProxy uses this pair to wrap request bodies and unwrap replies when packet
 * encryption is switched on.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
///  AES 256 복호화, 암호화 작업.
/// </summary>
public static class AES256Cipher
{
    /// <summary>
    /// Key and IV are read once, when the class is first used, and every call shares them, so
    /// encryption and decryption always pair up.
    /// </summary>
    static string _key = NConstantsCS.Restriction.PacketEncryptKey;
    static string _iv = NConstantsCS.Restriction.PacketEncryptIV;

    public static string AES_encrypt(string Input)
    {
        byte[] xBuff = null;
        using (var rijndael = new RijndaelManaged())
        {
            rijndael.KeySize = 256;
            rijndael.BlockSize = 128;
            rijndael.Mode = CipherMode.CBC;
            // Zero padding fills the last block with 0 bytes: an 18-byte input becomes 32 bytes of
            // ciphertext, and the decryptor cannot tell padding from data, so AES_decrypt must
            // remove the zeros itself.
            rijndael.Padding = PaddingMode.Zeros;
            rijndael.Key = Encoding.UTF8.GetBytes(_key);
            rijndael.IV = Encoding.UTF8.GetBytes(_iv);

            var encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);

            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    byte[] xXml = Encoding.UTF8.GetBytes(Input);
                    cryptoStream.Write(xXml, 0, xXml.Length);
                    // FlushFinalBlock writes the padded last block into memoryStream; the array is
                    // taken only after the CryptoStream is closed.
                    cryptoStream.FlushFinalBlock();
                }
                xBuff = memoryStream.ToArray();
            }
        }

        String Output = Convert.ToBase64String(xBuff);
        return Output;
    }

    public static string AES_decrypt(string Input)
    {
        byte[] xXml = Convert.FromBase64String(Input);
        // With zero padding the plaintext is never longer than the ciphertext, so a buffer of the
        // ciphertext's length fits it; any unused tail stays zero.
        byte[] xBuff = new byte[xXml.Length];

        using (var rijndael = new RijndaelManaged())
        {
            rijndael.KeySize = 256;
            rijndael.BlockSize = 128;
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.Zeros;
            rijndael.Key = Encoding.UTF8.GetBytes(_key);
            rijndael.IV = Encoding.UTF8.GetBytes(_iv);

            var decryptor = rijndael.CreateDecryptor();
            using (var memoryStream = new MemoryStream(xXml))
            {
                using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                {
                    cryptoStream.Read(xBuff, 0, xBuff.Length);
                }
            }
        }
        string Output = Encoding.UTF8.GetString(xBuff);
        // Removes padding zeros and any zero tail of the buffer; a NUL character that was in the
        // original text is removed as well.
        Output = Output.Replace("\0", string.Empty);
        return Output;
    }
}
