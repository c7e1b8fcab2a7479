using System;
using System.Windows;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.GuiTools;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.Data.Configuration;
using Microsoft.Win32;
using BriteMex.LowLevelUtility;


namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Holds the outcome of reading the QuickSIN configuration: a result code, plus a folder path,
    /// file path or exception where relevant. ToString turns it into a localized message naming the
    /// registry location, folder or file involved. IsSuccessful and GotException check the result
    /// code.
    /// </summary>
    internal class QuickSINConfigReadingInfo
    {
        private const string HkeyLocalMachine = @"HKEY_LOCAL_MACHINE\";
        /// <summary>
        /// The key path is relative to HKEY_LOCAL_MACHINE, and MaterialPath is the value name under
        /// it. The HKLM prefix is added only in the messages.
        /// </summary>
        internal static readonly string RegistryKey = @"Software\GN Jaltatec\ZalriVio\QuickSIN Configuration";
        internal static readonly string MaterialPath = @"Material Path";

        private readonly QuickSINConfigReadingResult result;
        private readonly string folderPath;
        private readonly string filePath;
        internal readonly Exception Exception;

        /// <summary>
        /// Callers pass only what their result needs: folderPath for PathNotFound, filePath for
        /// FileNotFound, exception for ExceptionEncountered. Missing arguments stay null, and
        /// string.Format turns a null into empty text.
        /// </summary>
        internal QuickSINConfigReadingInfo( QuickSINConfigReadingResult result, string folderPath = null, string filePath = null, Exception exception = null )
        {
            this.result = result;
            this.folderPath = folderPath;
            this.filePath = filePath;
            this.Exception = exception;
        }

        internal bool IsSuccessful
        {
            get { return this.result == QuickSINConfigReadingResult.Success; }
        }

        internal bool GotException
        {
            get { return this.result == QuickSINConfigReadingResult.ExceptionEncountered; }
        }

        public override string ToString()
        {
            switch( this.result )
            {
                case QuickSINConfigReadingResult.Success:
                    return "Success";

                case QuickSINConfigReadingResult.RegistryKeyNotFound:
                    return AudStringResources.QuickSINLoadConfigurationFailure + 
                        string.Format( AudStringResources.QuickSINRegistryKeyFailure, HkeyLocalMachine + RegistryKey );

                // The message names the full value location, which is the key path with a
                // backslash and the value name appended.
                case QuickSINConfigReadingResult.PathIsNull:
                    return AudStringResources.QuickSINLoadConfigurationFailure + 
                        string.Format( AudStringResources.QuickSINPathIsNull, HkeyLocalMachine + RegistryKey + @"\" + MaterialPath );

                case QuickSINConfigReadingResult.PathNotFound:
                    return AudStringResources.QuickSINLoadConfigurationFailure + 
                        string.Format( AudStringResources.FolderNotFound, folderPath );

                case QuickSINConfigReadingResult.FileNotFound:
                    return AudStringResources.QuickSINLoadConfigurationFailure + 
                        string.Format( AudStringResources.FileNotFound, filePath );

                // The exception's own text is not included in the message, so callers read it from
                // the Exception field.
                case QuickSINConfigReadingResult.ExceptionEncountered:
                    return AudStringResources.QuickSINLoadConfigurationFailure + AudStringResources.SeeInnerException;

                // Any result value without a case above throws, so each new result value needs its
                // own case here.
                default:
                    throw new ArgumentOutOfRangeException( "QuickSINConfigReadingInfo.ToString() says: Unknown result - " + this.result );
            }
        }
    }
}
