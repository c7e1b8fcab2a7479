/*
 * Keeps a process-wide set of encrypted feature licenses and answers whether a numbered feature is
 * enabled. Each license blob is decrypted and signature-checked by LicenseEncrypter, its embedded
 * serial number is compared with the caller's, and the remaining bytes are read as a bit set where
 * feature n is bit n%8 of byte n/8. Device licenses are merged into EnabledFeatures when added.
 * Any other non-Software license replaces the mask of governed features. Software licenses are
 * stored and OR-ed in again on every query. Clear removes stored licenses and resets the mask, and
 * the NUnit fixture below checks encryption round trips and both exceptions raised while decoding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.LowLevelUtility;
using System.IO;
using System.Xml.Schema;
using BriteMex.Utility;
using NUnit.Framework;

namespace BriteMex.License
{
    /// <summary>
    /// Shared through LazySingletonBase, so all callers of Instance see the same licenses,
    /// EnabledFeatures and mask; the test fixture clears it before each test for that reason.
    /// </summary>
    public class FeatureLicenseControl : LazySingletonBase<FeatureLicenseControl>, iFeatureLicenseControl
    {
        #region DefaultLicenses
        /// <summary>
        /// Each default array is an encrypted, signed blob in the form AddEncryptedLicense accepts;
        /// the exception test passes DefaultAuricalAudLicense as a Device license, and it decrypts
        /// only with the key pair LicenseEncrypter starts with.
        /// </summary>
        public static readonly byte[] DefaultAsteraLicense = { 140, 245, 206, 246, 94, 89, 136, 228, 107, 146, 102, 202, 79, 135, 225, 136, 244, 7, 247, 1, 172, 195, 249, 160, 20, 69, 32, 220, 34, 16, 78, 255, 160, 11, 158, 47, 105, 71, 183, 68, 209, 118, 13, 172, 81, 215, 152, 132, 4, 216, 12, 218, 92, 243, 35, 8, 190, 62, 109, 225, 214, 151, 55, 251, 156, 206, 90, 26, 89, 225, 201, 36, 158, 3, 148, 153, 81, 21, 224, 178, 53, 45, 106, 225, 56, 135, 222, 163, 181, 73, 147, 12, 63, 166, 171, 131, 247, 33, 146, 62, 202, 214, 93, 116, 38, 184, 219, 228, 191, 106, 177, 115, 184, 42, 53, 211, 221, 253, 203, 219, 18, 152, 136, 125, 216, 33, 50, 122 };
        public static readonly byte[] DefaultAuricalAudLicense = { 10, 156, 223, 207, 28, 19, 116, 104, 70, 235, 6, 79, 72, 217, 113, 53, 6, 38, 146, 234, 129, 13, 133, 254, 126, 251, 24, 161, 60, 43, 145, 139, 248, 170, 248, 5, 127, 2, 188, 201, 10, 89, 208, 81, 124, 98, 141, 213, 117, 149, 103, 116, 197, 244, 35, 159, 47, 203, 245, 32, 213, 172, 246, 144, 60, 193, 50, 177, 40, 181, 17, 175, 22, 6, 130, 183, 13, 118, 177, 191, 59, 111, 179, 46, 90, 55, 112, 250, 176, 218, 193, 53, 138, 235, 137, 74, 73, 47, 91, 235, 76, 2, 166, 74, 130, 115, 5, 177, 218, 1, 124, 175, 156, 9, 22, 48, 160, 124, 167, 79, 128, 99, 183, 6, 239, 141, 20, 254 };
        public static readonly byte[] ManualEntryLicense = { 113, 200, 104, 87, 168, 88, 134, 106, 196, 23, 87, 192, 53, 190, 194, 112, 73, 117, 175, 135, 176, 44, 162, 102, 224, 182, 71, 243, 79, 195, 99, 54, 177, 114, 44, 75, 89, 99, 99, 139, 189, 66, 168, 210, 155, 122, 219, 176, 220, 224, 31, 146, 47, 76, 42, 105, 207, 73, 236, 191, 163, 82, 225, 3, 127, 128, 196, 108, 2, 123, 217, 149, 217, 6, 81, 33, 101, 252, 94, 158, 183, 149, 90, 45, 42, 65, 226, 16, 107, 231, 116, 132, 222, 91, 246, 9, 180, 245, 33, 190, 150, 29, 13, 140, 86, 144, 232, 212, 114, 135, 144, 249, 202, 54, 120, 205, 143, 46, 136, 227, 239, 54, 27, 172, 131, 135, 42, 199 };
        public static readonly byte[] DefaultAuricalAudDemoLicense = { 41, 184, 122, 106, 19, 154, 186, 121, 65, 17, 68, 245, 9, 153, 3, 42, 41, 147, 143, 244, 34, 103, 9, 197, 88, 153, 114, 218, 151, 47, 235, 200, 117, 201, 213, 92, 17, 108, 137, 147, 76, 167, 198, 234, 116, 52, 207, 130, 40, 103, 61, 84, 115, 96, 102, 74, 115, 60, 253, 155, 122, 128, 158, 167, 73, 19, 118, 137, 191, 127, 135, 135, 216, 90, 186, 166, 79, 33, 103, 89, 255, 80, 255, 50, 161, 27, 198, 19, 85, 223, 162, 162, 26, 245, 157, 40, 13, 229, 120, 220, 9, 73, 191, 138, 242, 76, 121, 143, 12, 209, 229, 53, 169, 194, 89, 16, 157, 58, 15, 105, 132, 103, 61, 158, 203, 120, 43, 14 };
        public static readonly byte[] DefaultAsteraDemoLicense = { 217, 37, 28, 136, 123, 181, 45, 183, 153, 216, 37, 120, 191, 120, 213, 27, 213, 13, 251, 191, 44, 69, 75, 140, 208, 116, 238, 124, 125, 206, 152, 100, 186, 8, 227, 88, 173, 252, 194, 214, 161, 119, 251, 59, 113, 235, 207, 20, 0, 57, 248, 216, 14, 68, 180, 179, 55, 80, 137, 193, 30, 80, 3, 116, 88, 222, 31, 1, 93, 164, 133, 233, 77, 203, 156, 189, 121, 88, 196, 213, 224, 151, 132, 62, 150, 113, 166, 220, 113, 242, 77, 75, 47, 126, 157, 155, 144, 149, 20, 50, 105, 58, 240, 104, 94, 208, 132, 44, 171, 243, 146, 219, 70, 129, 162, 10, 104, 160, 13, 77, 112, 0, 9, 41, 100, 117, 67, 124 };
        public static readonly byte[] DefaultDragonflyLicense = { 180, 129, 223, 33, 205, 176, 86, 101, 155, 221, 187, 190, 8, 150, 109, 225, 71, 58, 173, 23, 125, 171, 211, 172, 219, 231, 155, 186, 188, 225, 106, 175, 209, 173, 242, 47, 143, 49, 15, 13, 222, 147, 43, 207, 106, 58, 247, 100, 227, 171, 111, 173, 215, 130, 187, 90, 2, 173, 245, 143, 3, 214, 222, 193, 44, 209, 24, 254, 41, 199, 151, 57, 1, 36, 234, 91, 58, 134, 74, 209, 254, 147, 216, 39, 198, 248, 183, 72, 254, 130, 199, 165, 82, 99, 172, 115, 4, 19, 248, 129, 104, 126, 65, 128, 61, 44, 87, 41, 113, 231, 38, 158, 232, 188, 133, 56, 87, 36, 88, 186, 228, 98, 19, 3, 75, 21, 197, 172 };
        public static readonly byte[] QuickSinLicense = { 168, 89, 116, 146, 155, 197, 209, 96, 235, 174, 205, 186, 83, 90, 249, 76, 32, 168, 91, 65, 201, 126, 222, 15, 121, 217, 223, 61, 119, 179, 160, 158, 70, 118, 224, 221, 200, 132, 119, 204, 48, 196, 88, 102, 120, 121, 38, 112, 251, 72, 173, 149, 50, 196, 119, 80, 243, 127, 163, 30, 168, 122, 32, 33, 132, 7, 100, 186, 92, 33, 187, 91, 95, 199, 195, 207, 67, 130, 65, 69, 4, 92, 12, 158, 32, 37, 1, 8, 203, 84, 59, 40, 32, 44, 233, 205, 120, 195, 81, 86, 149, 93, 58, 15, 93, 215, 70, 75, 72, 14, 154, 180, 102, 83, 80, 145, 158, 104, 186, 233, 134, 102, 239, 225, 34, 1, 142, 185};
        public static readonly byte[] TenLicense = { 21, 50, 55, 47, 35, 199, 248, 160, 147, 81, 244, 179, 185, 176, 240, 241, 214, 183, 157, 117, 251, 110, 248, 233, 63, 37, 112, 252, 191, 87, 19, 228, 39, 31, 28, 54, 45, 56, 135, 145, 157, 13, 20, 177, 164, 58, 208, 155, 143, 84, 119, 103, 247, 66, 132, 197, 185, 50, 232, 42, 166, 109, 85, 63, 142, 11, 31, 19, 187, 97, 50, 166, 79, 117, 48, 112, 102, 168, 176, 12, 71, 73, 74, 28, 152, 202, 126, 180, 232, 221, 244, 6, 201, 15, 28, 151, 6, 211, 131, 31, 109, 54, 218, 36, 14, 110, 255, 75, 87, 143, 125, 68, 200, 35, 212, 113, 11, 229, 196, 81, 129, 186, 19, 166, 47, 127, 55, 226 };
        public static readonly byte[] LipReadLicense = { 127, 116, 6, 248, 95, 187, 31, 18, 147, 40, 73, 198, 220, 198, 35, 77, 22, 22, 206, 59, 162, 125, 71, 27, 168, 206, 114, 93, 202, 8, 129, 126, 116, 150, 165, 147, 58, 146, 71, 195, 50, 5, 53, 33, 113, 254, 16, 142, 235, 24, 220, 183, 12, 211, 66, 43, 79, 122, 173, 69, 184, 109, 113, 18, 37, 195, 81, 73, 168, 12, 186, 188, 91, 124, 61, 2, 102, 162, 29, 1, 58, 63, 216, 251, 84, 228, 251, 12, 183, 104, 202, 119, 236, 146, 224, 138, 236, 132, 201, 80, 30, 209, 49, 216, 129, 191, 132, 86, 80, 138, 156, 122, 90, 50, 202, 74, 28, 198, 135, 201, 234, 226, 154, 179, 227, 87, 43, 6 };
        public static readonly byte[] AmtasLicense = { 137, 241, 201, 22, 247, 214, 198, 175, 75, 252, 155, 6, 100, 138, 193, 62, 109, 149, 56, 56, 218, 188, 119, 166, 176, 116, 61, 67, 35, 201, 84, 178, 3, 245, 155, 197, 17, 48, 32, 201, 72, 194, 83, 36, 187, 17, 99, 77, 104, 183, 140, 80, 205, 108, 188, 236, 98, 132, 7, 149, 184, 190, 53, 182, 59, 34, 213, 231, 63, 50, 154, 210, 52, 39, 14, 204, 100, 110, 183, 248, 144, 104, 87, 186, 252, 94, 151, 138, 28, 14, 39, 35, 207, 155, 143, 77, 100, 224, 137, 85, 157, 92, 230, 240, 42, 50, 94, 241, 140, 175, 192, 3, 65, 102, 24, 141, 63, 146, 147, 218, 181, 56, 162, 83, 92, 0, 25, 225 };
        public static readonly byte[] PediatricLicense = { 231, 205, 54, 143, 11, 23, 204, 181, 169, 5, 22, 30, 38, 45, 72, 211, 58, 31, 177, 117, 137, 166, 117, 37, 18, 19, 22, 46, 104, 198, 254, 229, 133, 153, 74, 213, 0, 165, 8, 179, 76, 114, 21, 251, 185, 175, 246, 72, 88, 65, 81, 24, 17, 99, 159, 70, 101, 208, 236, 54, 233, 188, 217, 233, 57, 85, 111, 154, 100, 180, 124, 23, 75, 4, 209, 63, 210, 224, 205, 38, 172, 177, 215, 92, 216, 215, 62, 52, 204, 239, 242, 193, 110, 120, 43, 71, 175, 126, 47, 12, 220, 238, 124, 144, 138, 29, 5, 188, 143, 248, 224, 5, 209, 154, 49, 109, 46, 76, 42, 83, 157, 158, 89, 8, 115, 86, 122, 37 };
        public static readonly byte[] LoudnessScalingLicense = { 115, 55, 55, 190, 201, 5, 60, 205, 204, 111, 108, 55, 112, 205, 202, 211, 109, 147, 192, 150, 57, 84, 221, 236, 151, 71, 1, 129, 183, 63, 131, 55, 57, 47, 170, 19, 146, 77, 76, 63, 148, 77, 24, 27, 202, 3, 199, 70, 142, 238, 253, 113, 75, 21, 52, 209, 58, 189, 153, 163, 147, 157, 220, 32, 44, 62, 121, 121, 76, 222, 231, 247, 238, 156, 223, 51, 45, 64, 130, 161, 66, 144, 110, 158, 41, 103, 10, 178, 141, 145, 248, 209, 197, 235, 7, 47, 123, 190, 203, 235, 25, 184, 98, 146, 219, 133, 47, 51, 21, 44, 53, 120, 43, 63, 240, 129, 86, 181, 20, 244, 192, 9, 238, 8, 14, 208, 168, 165 };
        public static readonly byte[] AmbientNoiseLicense = { 180, 30, 62, 113, 134, 169, 120, 8, 190, 79, 156, 33, 99, 168, 240, 211, 238, 39, 113, 59, 183, 228, 155, 24, 243, 111, 36, 81, 115, 11, 122, 14, 169, 17, 178, 149, 175, 253, 147, 157, 175, 222, 235, 207, 56, 199, 165, 97, 50, 89, 119, 174, 19, 121, 51, 99, 126, 108, 59, 162, 203, 59, 223, 15, 74, 74, 1, 173, 220, 192, 71, 138, 251, 247, 230, 26, 126, 142, 186, 56, 140, 109, 17, 73, 84, 176, 231, 181, 145, 189, 104, 255, 95, 190, 90, 56, 184, 235, 250, 83, 67, 74, 15, 231, 221, 233, 245, 139, 28, 142, 222, 49, 154, 210, 159, 247, 156, 84, 253, 127, 21, 221, 213, 134, 195, 204, 72, 48 };
        public static readonly byte[] ANLLicense = { 59, 116, 48, 126, 58, 102, 90, 109, 120, 57, 167, 43, 48, 26, 121, 129, 47, 104, 132, 119, 53, 67, 12, 139, 246, 251, 215, 200, 70, 173, 236, 169, 11, 142, 202, 15, 143, 161, 138, 76, 78, 214, 128, 61, 240, 24, 244, 102, 79, 53, 9, 27, 205, 52, 185, 140, 252, 105, 52, 58, 252, 158, 126, 89, 122, 175, 209, 150, 202, 133, 200, 53, 145, 1, 240, 240, 245, 160, 104, 95, 13, 120, 169, 14, 8, 175, 84, 241, 151, 18, 46, 113, 20, 207, 122, 27, 210, 175, 184, 228, 0, 72, 100, 84, 159, 51, 100, 121, 31, 134, 190, 93, 112, 235, 74, 235, 26, 101, 23, 44, 132, 203, 36, 201, 1, 114, 52, 67 };
        public static readonly byte[] DragonflyMaskingLicense = { 17, 178, 92, 131, 4, 146, 150, 231, 102, 83, 201, 252, 112, 191, 42, 94, 102, 120, 138, 167, 75, 234, 173, 164, 96, 27, 220, 1, 240, 131, 153, 62, 238, 132, 167, 157, 241, 232, 40, 81, 96, 166, 27, 50, 37, 118, 181, 33, 34, 160, 30, 12, 196, 74, 246, 231, 84, 141, 144, 189, 4, 231, 47, 43, 52, 111, 177, 135, 141, 108, 113, 21, 105, 63, 5, 208, 104, 167, 198, 177, 62, 19, 81, 204, 251, 147, 221, 218, 167, 171, 193, 205, 46, 162, 181, 24, 141, 226, 25, 231, 7, 133, 186, 83, 206, 23, 211, 204, 27, 85, 78, 5, 213, 206, 50, 173, 191, 90, 182, 20, 22, 161, 158, 114, 246, 101, 25, 26 };
        public static readonly byte[] LimitedAuricalAudExtentionLicense = { 150, 58, 60, 197, 70, 137, 145, 127, 190, 222, 130, 51, 57, 194, 159, 124, 156, 49, 139, 51, 176, 128, 255, 132, 210, 84, 252, 235, 92, 123, 155, 30, 87, 242, 15, 37, 190, 140, 227, 49, 148, 2, 87, 17, 112, 107, 90, 209, 177, 126, 205, 212, 185, 25, 96, 166, 209, 193, 181, 236, 100, 91, 172, 224, 138, 120, 164, 130, 208, 45, 102, 12, 46, 108, 221, 157, 154, 75, 61, 154, 135, 123, 18, 248, 85, 198, 74, 227, 102, 42, 93, 96, 26, 176, 172, 255, 153, 92, 188, 81, 30, 187, 56, 37, 143, 146, 74, 147, 13, 77, 89, 152, 27, 181, 155, 139, 63, 155, 241, 9, 230, 94, 7, 171, 164, 225, 139, 134 };
        public static readonly byte[] AuricalAudMaskingLicense = { 238, 15, 172, 89, 237, 205, 196, 15, 159, 96, 61, 20, 81, 25, 122, 43, 254, 246, 202, 15, 109, 4, 186, 30, 232, 200, 173, 113, 102, 218, 153, 191, 135, 67, 110, 42, 134, 65, 80, 232, 188, 208, 218, 135, 146, 172, 111, 163, 13, 12, 208, 168, 102, 135, 110, 124, 218, 217, 40, 151, 22, 174, 16, 87, 124, 79, 141, 0, 44, 205, 205, 199, 172, 157, 200, 4, 124, 168, 61, 172, 155, 215, 110, 192, 38, 198, 62, 62, 211, 154, 93, 208, 19, 222, 16, 234, 244, 251, 40, 183, 253, 121, 107, 3, 1, 92, 133, 222, 110, 237, 69, 28, 22, 141, 130, 82, 200, 104, 212, 244, 71, 233, 158, 209, 18, 74, 145, 40 };
        #endregion

        /// <summary>
        /// Every added license of any type, in the order added; only the Software entries are read
        /// again later, by IsFeatureEnabled.
        /// </summary>
        private List<FeatureLicense> _licences = new List<FeatureLicense>();
        public List<FeatureLicense> Licences
        {
            get { return _licences; }
        }

        /// <summary>
        /// Union of the feature bits from Device licenses, built up in AddEncryptedLicense; an
        /// empty array means no feature is enabled, and Clear leaves it unchanged.
        /// </summary>
        public byte[] EnabledFeatures = new byte[0];

        /// <summary>
        /// Bit set of features that licensing governs, taken from the most recent license that is
        /// neither Device nor Software; empty means no feature is excluded.
        /// </summary>
        private byte[] _mask = new byte[0];

        /// <summary>
        /// Returns null when the mask excludes the feature, otherwise whether any Device or
        /// Software license sets its bit. Example: feature 13 gives byte 1, bit 5, tested with 32.
        /// </summary>
        public bool? IsFeatureEnabled(ControledFeatures feature)
        {
            int arrayIndex;
            int bitPos;
            byte[] bitMask = new byte[] { 1, 2, 4, 8, 16, 32, 64, 128 };
            arrayIndex = (int)feature / 8;
            bitPos = (int)feature % 8;
            byte[] softwavrelFeatures = new byte[0];
            // A mask shorter than arrayIndex excludes nothing, so an empty mask never yields null.
            if (arrayIndex < _mask.Length && (_mask[arrayIndex] & bitMask[bitPos]) == 0)
                return null;
            // Software licenses are decrypted again on every call, so a bad signature or serial
            // mismatch throws here, not just when the license was added.
            foreach (FeatureLicense licence in _licences.Where(l => l.LicenseType == LicenseType.Software))
            {
                byte[] localFeatures = GetDecryptedFeatures(licence.License, licence.SerialNo);
                softwavrelFeatures = OrFeatures(softwavrelFeatures, localFeatures);
            }
            softwavrelFeatures = OrFeatures(EnabledFeatures, softwavrelFeatures);
            // Bits past the end of every license count as not enabled rather than as an index
            // error.
            if (arrayIndex >= softwavrelFeatures.Length)
                return false;
            return (softwavrelFeatures[arrayIndex] & bitMask[bitPos]) != 0;
        }

        /// <summary>
        /// A null or empty key removes all licenses of the listed types; any other key removes only
        /// those whose Key matches as well.
        /// </summary>
        public void Clear(string key, List<LicenseType> licenseTypes)
        {
            if (String.IsNullOrEmpty(key))
            {
                foreach (LicenseType licenseType in licenseTypes)
                    _licences.RemoveAll(l => l.LicenseType == licenseType);
            }
            else
            {
                foreach (LicenseType licenseType in licenseTypes)
                    _licences.RemoveAll(l => l.Key == key && l.LicenseType == licenseType);
            }
            // The mask is reset on every call, even when no mask license was among the removed
            // types.
            _mask = new byte[0];
        }

        /// <summary>
        /// Adds a license and updates derived state according to its type; a Software license
        /// changes nothing until IsFeatureEnabled reads it.
        /// </summary>
        public void AddEncryptedLicense(string key, LicenseType licenseType, long serialNo, byte[] license, LicenseFeatureGroup licenseFeatureGroup, bool isExtension = false)
        {
            // The result is discarded, but this decrypts and checks every license type once, so a
            // Software license with a bad signature or wrong serial throws before it is stored.
            GetDecryptedFeatures(license, serialNo);
            if (licenseType != LicenseType.Software)
            {
                byte[] decryptedFeatures = GetDecryptedFeatures(license, serialNo);
                if (licenseType == LicenseType.Device)
                {
                    if (!isExtension)
                    {
                        // Without this step, bits from an earlier device license of the same group
                        // would survive. AND with the clearing mask keeps only the bits the mask
                        // allows, and bytes past the mask's length are left unchanged; an
                        // extension skips this and only adds bits.
                        byte[] clearMask = GetMask(licenseFeatureGroup, true);
                        EnabledFeatures = AndFeatures(EnabledFeatures, clearMask);
                    }
                    byte[] featureValueMask = GetMask(licenseFeatureGroup, false);
                    // Limits the new license to its group's bits. For AudiometerFeatures, bytes 0
                    // and 1 pass whole, byte 2 keeps bits 0–5 (63), and byte 3 keeps the bits of
                    // 62; bytes past index 3 pass unchanged.
                    decryptedFeatures = AndFeatures(decryptedFeatures, featureValueMask);
                    EnabledFeatures = OrFeatures(EnabledFeatures, decryptedFeatures);
                }
                else
                {
                    // The decrypted bits replace the mask outright; masks from several licenses
                    // are not combined.
                    _mask = decryptedFeatures;
                }
            }
            // Stored only after all decoding succeeded, so a throwing license leaves _licences
            // unchanged.
            _licences.Add(new FeatureLicense(key, licenseType, serialNo, license));
        }

        /// <summary>
        /// The two groups use the same pair of arrays with roles swapped: one group's clearing mask
        /// is the other group's value mask.
        /// </summary>
        private byte[] GetMask(LicenseFeatureGroup licenseFeatureGroup, bool isClearingMask)
        {
            switch (licenseFeatureGroup)
            {
                case LicenseFeatureGroup.AudiometerFeatures:
                    if (isClearingMask)
                        return new byte[] { 0, 0, 192, 1 };
                    else
                        return new byte[] { 255, 255, 63, 62 };
                case LicenseFeatureGroup.PmmFeatures:
                    if (isClearingMask)
                        return new byte[] { 255, 255, 63, 62 };
                    else
                        return new byte[] { 0, 0, 192, 1 };
                default:
                    // Any group other than the two handled throws, which aborts
                    // AddEncryptedLicense for Device licenses before EnabledFeatures changes.
                    throw new ArgumentOutOfRangeException(String.Format("No mask for type: {0}", licenseFeatureGroup.ToString()));
            }
        }

        /// <summary>
        /// Bytewise OR on copies, so neither input is modified; the result has the longer input's
        /// length. With equal lengths b is copied as the long array, and two empty inputs give an
        /// empty result.
        /// </summary>
        private byte[] OrFeatures(byte[] a, byte[] b)
        {
            byte[] longArray;
            byte[] shortArray;
            if (a.Length > b.Length)
            {
                longArray = (byte[])a.Clone();
                shortArray = (byte[])b.Clone();
            }
            else
            {
                longArray = (byte[])b.Clone();
                shortArray = (byte[])a.Clone();
            }
            for (int i = 0; i < shortArray.Length; i++)
                longArray[i] |= shortArray[i];
            return longArray;
        }

        /// <summary>
        /// Bytewise AND on a copy of enabledFeatures; the result keeps its length, and bytes beyond
        /// andVal's length are kept as they are rather than cleared.
        /// </summary>
        private byte[] AndFeatures(byte[] enabledFeatures, byte[] andVal)
        {
            byte[] srcArray = (byte[])enabledFeatures.Clone();
            byte[] andArray = (byte[])andVal.Clone();
            for (int i = 0; i < srcArray.Length; i++)
            {
                if (i < andArray.Length)
                    srcArray[i] = (byte)(srcArray[i] & andArray[i]);
            }
            return srcArray;
        }

        /// <summary>
        /// Decrypts and verifies the blob, checks that it is type 0 and carries the given serial
        /// number, and returns the bytes after the 4-byte header.
        /// </summary>
        private byte[] GetDecryptedFeatures(byte[] encryptedFeatures, long serialNo)
        {
            byte[] decryptedFeatures;
            byte[] data = LicenseEncrypter.DecryptVerifySigned(encryptedFeatures);
            using (BinaryReader br = new BinaryReader(new MemoryStream(data)))
            {
                // Peeks without consuming, so the type byte is still part of the Int32 read next;
                // an empty payload returns -1 and throws "Unknown License type".
                int type = br.PeekChar();
                if (type == 0)
                {
                    // The Int32 is little-endian, so the first byte (the type) is the low byte and
                    // the shift drops it. Example: bytes 0, 25, 0, 0 read as 6400, and 6400 >> 8
                    // gives serial 25.
                    int serialNoReadFromLicense = br.ReadInt32() >> 8;
                    if (serialNoReadFromLicense != serialNo)
                        throw new Exception("License - not matching serial number");
                    // Asks for everything after the header; ReadBytes returns an empty array if
                    // nothing follows.
                    decryptedFeatures = br.ReadBytes(data.Length - 4);
                }
                else
                {
                    throw new Exception("Unknown License type");
                }
            }
            return decryptedFeatures;
        }
    }

    [TestFixture]
    class FeatureLicenseTest
    {
        /// <summary>
        /// Hold the key blobs in place before each test so TearDown can restore them after a test
        /// installs freshly generated keys.
        /// </summary>
        byte[] orgPrivateKey = new byte[0];
        byte[] orgPublicKey = new byte[0];

        /// <summary>
        /// Saves the current keys and clears licenses of all three types from the shared singleton
        /// so earlier tests cannot affect results.
        /// </summary>
        [SetUp]
        public void TestSetup()
        {
            orgPrivateKey = LicenseEncrypter.LornerelPrivateCsp;
            orgPublicKey = LicenseEncrypter.LornerelPublicCsp;
            FeatureLicenseControl.Instance.Clear("", new List<LicenseType> { LicenseType.Mask, LicenseType.Device, LicenseType.Software });
        }

        /// <summary>
        /// Restores the saved keys because the tests below replace LicenseEncrypter's static keys,
        /// which other tests and the default licenses depend on.
        /// </summary>
        [TearDown]
        public void TearDown()
        {
            LicenseEncrypter.LornerelPrivateCsp = orgPrivateKey;
            LicenseEncrypter.LornerelPublicCsp = orgPublicKey;
        }

        /// <summary>
        /// Each read builds 53 new random bytes from a new Random instance.
        /// </summary>
        private byte[] RndData
        {
            get
            {
                Random rand = new Random();
                byte[] b = new byte[53];
                rand.NextBytes(b);
                return b;
            }
        }

        [Test]
        public void EncodeDecodeTest()
        {
            // Skipped when no private key is configured, since EncryptAndSign needs one.
            if (LicenseEncrypter.LornerelPrivateCsp.Length == 0)
                return;
            byte[] tstData = RndData;
            byte[] decryptedData = LicenseEncrypter.DecryptVerifySigned(LicenseEncrypter.EncryptAndSign(tstData));
            Assert.AreEqual(tstData, decryptedData);
        }

        [Test]
        public void CreateKeyEncodeDecodeTest()
        {
            // Generates a fresh RSA key pair and installs both halves as CSP blobs so the round
            // trip does not depend on configured keys.
            System.Security.Cryptography.RSAParameters rsaKeyInfo = LicenseEncrypter.GenerateKeys();
            System.Security.Cryptography.RSACryptoServiceProvider rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            rsa.ImportParameters(rsaKeyInfo);
            LicenseEncrypter.LornerelPrivateCsp = rsa.ExportCspBlob(true);
            LicenseEncrypter.LornerelPublicCsp = rsa.ExportCspBlob(false);
            byte[] tstData = RndData;
            byte[] signedEncryptedData = LicenseEncrypter.EncryptAndSign(tstData);
            byte[] decryptedData = LicenseEncrypter.DecryptVerifySigned(signedEncryptedData);
            Assert.AreEqual(tstData, decryptedData);
            // Changing one byte of the signed output must make verification throw
            // CryptographicException.
            signedEncryptedData[56] = (byte)(signedEncryptedData[56] + 1);
            Assert.Throws<System.Security.Cryptography.CryptographicException>(() => LicenseEncrypter.DecryptVerifySigned(signedEncryptedData));
        }

        [Test]
        public void TestFeatureLicenseControlExceptions()
        {
            Exception exception;
            exception = Assert.Throws<Exception>(() =>
            {
                // Uses the original keys and serial number 25, which differs from the one inside
                // the default license, so decoding throws the serial-mismatch exception.
                FeatureLicenseControl.Instance.AddEncryptedLicense("DefaultAuricalAudLicense", LicenseType.Device, 25, FeatureLicenseControl.DefaultAuricalAudLicense, LicenseFeatureGroup.AudiometerFeatures);
            });
            Assert.AreEqual("License - not matching serial number", exception.Message);

            var rsaKeyInfo = LicenseEncrypter.GenerateKeys();
            var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
            rsa.ImportParameters(rsaKeyInfo);
            LicenseEncrypter.LornerelPrivateCsp = rsa.ExportCspBlob(true);
            LicenseEncrypter.LornerelPublicCsp = rsa.ExportCspBlob(false);

            // The first byte 9 is read as the license type, which is not 0, so decoding throws
            // before any serial check.
            byte[] testData = new byte[] { 9, 0, 0, 0, 0xF };
            var encryptedLicense = LicenseEncrypter.EncryptAndSign(testData);
            exception = Assert.Throws<Exception>(() =>
            {
                // Even a Software license is decoded at add time, so this call throws "Unknown
                // License type".
                FeatureLicenseControl.Instance.AddEncryptedLicense("TestLicense", LicenseType.Software, 0, encryptedLicense, LicenseFeatureGroup.AudiometerFeatures);
            });
            Assert.AreEqual("Unknown License type", exception.Message);
        }
    }
}
