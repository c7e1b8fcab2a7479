using System;

namespace BriteMex.License
{
    /// <summary>
    /// Base (CD) keys and function keys. This build holds neither the key generator nor the key
    /// verifier: no key is made here, and every key is refused. Only the form of a key (its
    /// Base32 text) is checked.
    /// </summary>
    public static class Keyer
    {
        /// <summary>
        /// False for every key; throws ArgumentException when the key is no Base32 text.
        /// </summary>
        public static bool IsValidBaseKey(string key, Guid functionGuid)
        {
            Base32.FromBase32String(key);
            return false;
        }

        /// <summary>
        /// False for every key; throws ArgumentException when a key is no Base32 text.
        /// </summary>
        public static bool IsValidFunctionKey(string baseKey, string functionKey, Guid functionGuid)
        {
            if (string.IsNullOrEmpty(baseKey) || string.IsNullOrEmpty(functionKey))
                return false;
            Base32.FromBase32String(baseKey);
            Base32.FromBase32String(functionKey);
            return false;
        }

        /// <summary>
        /// False for every hardware (device) key: the verifier is not part of this build.
        /// </summary>
        public static bool IsValidHardwareKey(string key, long serialNumber)
        {
            return false;
        }

        /// <summary>Refused: this build makes no keys.</summary>
        public static string GenerateBaseKey(Type type, uint random)
        {
            throw new NotSupportedException("No licence keys are made by this program.");
        }

        /// <summary>Refused: this build makes no keys.</summary>
        public static string GenerateFunctionKey(string baseKey, Guid functionGuid)
        {
            throw new NotSupportedException("No licence keys are made by this program.");
        }
    }

    /// <summary>
    /// The Base32 text form of keys: 5 bits a character from the alphabet below (no 0, 1, I, O).
    /// </summary>
    public static class Base32
    {
        private const string Alphabet = "QAZ2WSX3EDC4RFV5TGB6YHN7UJM8K9LP";

        public static string ToBase32String(byte[] data)
        {
            var text = new System.Text.StringBuilder((data.Length * 8 + 4) / 5);
            int buffer = 0, bits = 0;
            foreach (byte b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    bits -= 5;
                    text.Append(Alphabet[(buffer >> bits) & 31]);
                }
            }
            if (bits > 0)
                text.Append(Alphabet[(buffer << (5 - bits)) & 31]);
            return text.ToString();
        }

        /// <summary>
        /// Throws ArgumentException for a character outside the alphabet.
        /// </summary>
        public static byte[] FromBase32String(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            var data = new byte[text.Length * 5 / 8];
            int buffer = 0, bits = 0, index = 0;
            foreach (char c in text)
            {
                int value = Alphabet.IndexOf(char.ToUpperInvariant(c));
                if (value < 0)
                    throw new ArgumentException("Not a Base32 character: '" + c + "'", "text");
                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    if (index < data.Length)
                        data[index++] = (byte)(buffer >> bits);
                }
            }
            return data;
        }
    }

    /// <summary>
    /// Signed and encrypted feature licences (FeatureLicenseControl). This build holds neither the
    /// licence keys nor the decoder: every licence is refused, and none is made.
    /// </summary>
    public static class LicenseEncrypter
    {
        private static byte[] privateCsp = new byte[0];
        private static byte[] publicCsp = new byte[0];

        /// <summary>The signing key (CSP blob); empty in this build.</summary>
        public static byte[] LornerelPrivateCsp
        {
            get { return privateCsp; }
            set { privateCsp = value ?? new byte[0]; }
        }

        /// <summary>The verification key (CSP blob); empty in this build.</summary>
        public static byte[] LornerelPublicCsp
        {
            get { return publicCsp; }
            set { publicCsp = value ?? new byte[0]; }
        }

        /// <summary>Refused: no licence can be verified or decoded by this program.</summary>
        public static byte[] DecryptVerifySigned(byte[] signedEncryptedData)
        {
            throw new System.Security.Cryptography.CryptographicException("The licence cannot be verified: this program holds no licence decoder.");
        }

        /// <summary>Refused: this program makes no licences.</summary>
        public static byte[] EncryptAndSign(byte[] data)
        {
            throw new NotSupportedException("No licences are made by this program.");
        }

        /// <summary>Refused: this program makes no licence keys.</summary>
        public static System.Security.Cryptography.RSAParameters GenerateKeys()
        {
            throw new NotSupportedException("No licence keys are made by this program.");
        }
    }
}
