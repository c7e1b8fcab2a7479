/*
 * Temporarily puts a unit-test workbook in place of the single workbook in the installed
 * CustomTargetRules directory, then undoes the swap. SetupTest records in setupState what it
 * changed, and Restore reverses exactly that, so SetupTest must run first on the same instance.
 * The fields keep the hidden workbook's names between the two calls.
 */
using System.IO;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Logic
{
    class CustomTargetUnitTestHandler
    {
        private string orgWorkbookFilename; 
        private string tmpWorkbookFilename;
        private const string unitTestFilename = "UnitTest.OTOtargetCalc.xls";
        private enum SetupState { Failed, Renamed, Copied };
        /// <summary>
        /// Starts as Failed, the enum's first member, so calling Restore before a successful
        /// SetupTest changes nothing.
        /// </summary>
        private SetupState setupState;

        public string GetUnitTestFilenName()
        {
            return unitTestFilename;
        }

        public void SetupTest(byte[] stream)
        {
            string customTargetRulesDir = Path.Combine(InstalledInfo.BaseDirectory, "CustomTargetRules");
            string[] filenames = Directory.GetFiles(customTargetRulesDir, "*.xls");
            // With several workbooks, nothing is moved or written, and Restore later does nothing.
            if (filenames.Length > 1)
            {
                setupState = SetupState.Failed;
                return;
            }
            else if (filenames.Length == 1)
            {
                orgWorkbookFilename = filenames[0];
                // For example, Rules.xls becomes Rules.xls.temp, which leaves the test workbook as
                // the only .xls file.
                tmpWorkbookFilename = orgWorkbookFilename + ".temp";
                File.Move(filenames[0], tmpWorkbookFilename);
                File.WriteAllBytes(Path.Combine(customTargetRulesDir, unitTestFilename), stream);
                setupState = SetupState.Renamed;
            }
            else
            {
                File.WriteAllBytes(Path.Combine(customTargetRulesDir, unitTestFilename), stream);
                setupState = SetupState.Copied;
            }
        }
        public void Restore()
        {
            switch (setupState)
            {
                case SetupState.Renamed:
                    File.Delete(Path.Combine(Path.Combine(InstalledInfo.BaseDirectory, "CustomTargetRules"), unitTestFilename));
                    File.Move(tmpWorkbookFilename, orgWorkbookFilename);
                    break;
                case SetupState.Copied:
                    File.Delete(Path.Combine(Path.Combine(InstalledInfo.BaseDirectory, "CustomTargetRules"), unitTestFilename));
                    break;
            }
        }
    }
}
