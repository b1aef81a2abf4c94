/*
 * Decrypts a buffer with AES in ECB mode and no padding by streaming the ciphertext through a
 * CryptoStream into a memory buffer, then returns the plaintext bytes.
 */
using System.Security.Cryptography;

namespace Sylenix.EpdReader.Extensions;

public class AesHelper
{
    public static byte[] DecryptAesEcb(byte[] cipherText, byte[] key)
    {
        // An empty ciphertext is rejected the same way as a null one.
        if (cipherText == null || cipherText.Length == 0)
            throw new ArgumentNullException("cipherText");
        // Only 32-byte keys pass, so the cipher always runs as AES-256.
        if (key == null || key.Length != 32)
            throw new ArgumentException("Key must be 32 bytes long.", "key");
        using (Aes aes = Aes.Create())
        {
            aes.Mode = CipherMode.ECB;
            aes.IV = new byte[16];
            aes.Key = key;
            // No padding is stripped, so the output is as long as the input: a 48-byte ciphertext
            // yields 48 bytes.
            aes.Padding = PaddingMode.None;
            ICryptoTransform transform = aes.CreateDecryptor(aes.Key, null);
            using (MemoryStream inputStream = new MemoryStream(cipherText))
            {
                using (CryptoStream cryptoStream = new CryptoStream(inputStream, transform, CryptoStreamMode.Read))
                {
                    using (MemoryStream destination = new MemoryStream())
                    {
                        cryptoStream.CopyTo(destination);
                        return destination.ToArray();
                    }
                }
            }
        }
    }
}
