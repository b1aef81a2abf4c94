/*
 * Wraps a TCP endpoint's network stream so that reads are decrypted with AES according to the
 * endpoint's encryption type. When the type is None, the stream is returned unchanged.
 */
using Org.BouncyCastle.Asn1.Nist;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using QualaNor.Core.DbModels.Endpoints;
using CipherStream = Org.BouncyCastle.Crypto.IO.CipherStream;

namespace QualaNor.Core.Endpoints;

internal static class TcpEndpointStreamFactory
{
    public static Stream GetStreamForEndpoint(Stream networkStream, TcpEndpoint tcpEndpoint)
    {
        ArgumentNullException.ThrowIfNull(tcpEndpoint);
        ArgumentNullException.ThrowIfNull(networkStream);
        if (tcpEndpoint.EncryptionType == EncryptionType.None)
        {
            return networkStream;
        }
        // Any type other than None and AesCfb128 uses AES-256-CBC.
        var aesType = tcpEndpoint.EncryptionType == EncryptionType.AesCfb128
            ? NistObjectIdentifiers.IdAes128Cfb.Id
            : NistObjectIdentifiers.IdAes256Cbc.Id;
        var cipher = CipherUtilities.GetCipher(aesType);
        var keyLength = tcpEndpoint.EncryptionType == EncryptionType.AesCfb128 ? 16 : 32;
        // The key's UTF-8 bytes are cut to 16 or 32 bytes and padded with zero bytes, so a 5-byte
        // key under AesCfb128 gets 11 zeros.
        var encryptionKeyBytes = System.Text.Encoding.UTF8
            .GetBytes(tcpEndpoint.EncryptionKey ?? string.Empty)
            .Take(keyLength);
        var keyBytes = encryptionKeyBytes
            .Concat(Enumerable.Repeat((byte)0x0, keyLength - encryptionKeyBytes.Count()))
            .ToArray();
        var ivBytes = Enumerable.Repeat((byte)0x0, 16).ToArray();
        var cipherParameters = new ParametersWithIV(new KeyParameter(keyBytes), ivBytes);
        // The cipher is set to decrypt and is passed only as the read cipher, so writes pass
        // through unchanged.
        cipher.Init(false, cipherParameters);

        return new CipherStream(networkStream, cipher, null);
    }
}
