/*
 * Turns a signed license blob into the list of enabled capabilities. DecryptVerifySigned checks an
 * RSA SHA-1 signature over a 64-byte encrypted block and then decrypts that block with the
 * embedded key blobs. DecryptFeatures strips a 4-byte header holding a type byte and an
 * identifier. GetDecryptedFeatures rejects the license when that identifier differs from the
 * caller's. IsCapabilityEnabled reads one bit per capability from the bytes that remain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using NorsaVel.FeatureLicense.Util;

namespace NorsaVel.FeatureLicense.Decryption
{
    public static class Decrypt
    {
        private const int KeySize = 512;

        /// <summary>
        /// Returns the capabilities from the given binary data
        /// </summary>
        /// <param name="signedData">binary data containing the license data</param>
        /// <param name="cpuId">CPU Identifier for comparision with the license file</param>
        /// <returns>capabilities</returns>
        public static List<Capability> GetCapabilities(byte[] signedData, int cpuId)
        {
            // Any failure in verification, decryption or the identifier check is caught below, so
            // the caller gets an empty list instead of an exception.
            var result = new List<Capability>();
            try
            {
                byte[] bytes = GetDecryptedFeatures(signedData, cpuId);
                // Each enum value is tested on its own, so the list follows the enum's declaration
                // order.
                foreach (Capability feature in Enum.GetValues(typeof(Capability)).Cast<Capability>())
                {
                    if (IsCapabilityEnabled(feature, bytes))
                    {
                        result.Add(feature);
                    }
                }
            }
            catch (Exception e)
            {
                string message = e.Message;
            }

            return result;
        }

        private static byte[] GetDecryptedFeatures(byte[] encryptedFeatures, int identifier)
        {
            DecryptVerifySigned(encryptedFeatures);
            int encryptedIdentifier;
            byte[] result = DecryptFeatures(encryptedFeatures, out encryptedIdentifier);
            // The decrypted identifier must equal the caller's CPU id exactly, or the license is
            // refused.
            if (encryptedIdentifier != identifier)
            {
                throw new Exception("License - not matching serial number");
            }

            return result;
        }

        public static byte[] DecryptFeatures(byte[] encryptedFeatures, out int encryptedIdentifier)
        {
            byte[] data = DecryptVerifySigned(encryptedFeatures);
            byte[] result;
            using (var br = new BinaryReader(new MemoryStream(data)))
            {
                int peekChar = br.PeekChar();
                // A zero first byte marks the only known license layout, and any other value
                // throws.
                if (peekChar == 0)
                {
                    uint identifier = br.ReadUInt32();
                    // The header is read little-endian, so the type byte is the lowest byte and
                    // the shift drops it: bytes 00 12 34 56 give 0x56341200, then 0x563412.
                    encryptedIdentifier = (int)(identifier >> 8);
                    // This asks for more bytes than remain, so ReadBytes returns everything after
                    // the 4-byte header.
                    result = br.ReadBytes(data.Length - 4);
                }
                else
                {
                    throw new Exception("Unknown License type");
                }
            }

            return result;
        }

        public static bool IsCapabilityEnabled(Capability capabilty, byte[] capabilities)
        {
            byte[] maskForBit = new byte[]
            {
                0x01,
                0x02,
                0x04,
                0x08,
                0x10,
                0x20,
                0x40,
                0x80
            };

            // Capability value n lives in byte n/8 at bit n%8, least significant bit first, so
            // value 10 tests byte 1 with mask 0x04.
            int index = (int)capabilty / 8;
            // Capabilities beyond the end of the decrypted data count as disabled.
            if (index >= capabilities.Length)
            {
                return false;
            }

            int internalbyte = (int)capabilty % 8;
            return (capabilities[index] & maskForBit[internalbyte]) != 0;
        }

        private static byte[] DecryptVerifySigned(byte[] signedData)
        {
            byte[] sign;
            byte[] encrypted;
            using (var br = new BinaryReader(new MemoryStream(signedData)))
            {
                // The blob is a 64-byte signature followed by a 64-byte RSA block, which matches a
                // 512-bit key, and any trailing bytes are ignored.
                sign = br.ReadBytes(64);
                encrypted = br.ReadBytes(64);
            }

            var rsaCsp = new RSACryptoServiceProvider();
            rsaCsp.ImportCspBlob(LornerelPublicCsp);
            // The signature covers the still-encrypted block, so altered data is rejected before
            // decryption is tried.
            if (!rsaCsp.VerifyData(encrypted, new SHA1CryptoServiceProvider(), sign))
            {
                throw new CryptographicException("Verification failed");
            }

            rsaCsp.ImportCspBlob(ZalriVioPrivateCsp);
            // Passing false turns OAEP off, so decryption uses PKCS#1 v1.5 padding.
            return rsaCsp.Decrypt(encrypted, false);
        }

        private static byte[] ZalriVioPrivateCsp = new byte[]
        {
            // <PRIVATE_KEY_CSP_BLOB>
        };

        private static byte[] LornerelPublicCsp = new byte[]
        {
            // <PUBLIC_KEY_CSP_BLOB>
        };
    }
}
