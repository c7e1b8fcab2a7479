using BriteMex.Diagnostics;
using System;
using Excel = Microsoft.Office.Interop.Excel;

namespace BriteMex.Plugin.Rem.Logic.ExcelTargetRule
{
    /// <summary>
    /// Provides access to excel .
    /// </summary>
    public class ExcelAccess
    {
        /// <summary>
        /// Has been reset.
        /// </summary>
        private static bool firstAttempt = false;

        /// <summary>
        /// The application currently open - or null
        /// </summary>
        public static Excel.Application excelApp = null;

        /// <summary>
        /// This is a kind of Excel app. It is used to check which Excel app is top. Dumb but working
        /// </summary>
        public static Excel.Application excelDummy = null;

        /// <summary>
        /// The get excell app.
        /// </summary>
        /// <returns>
        /// The <see cref="Excel.Application"/>.
        /// </returns>
        public static Excel.Application GetExcellApp()
        {
            // The second instance is always created first and is kept apart from the one handed
            // out.
            if (excelDummy == null)
            {
                excelDummy = InstanitializeExcellApp();
            }

            // Creation is tried once per Dispose cycle; after a failed attempt this returns null
            // until Dispose resets the flag.
            if (excelApp == null && !firstAttempt)
            {
                firstAttempt = true;
                excelApp = InstanitializeExcellApp();
            }

            return excelApp; 
        }

        /// <summary>
        /// Instantiate excel app
        /// </summary>
        /// <returns>the excel app</returns>
        private static Excel.Application InstanitializeExcellApp()
        {
            try
            {
                // The Excel application is created through COM from its class id; failures are
                // logged and give null.
                Type type = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")); // get a type of excel classd;
                return (Excel.Application)Activator.CreateInstance(type);
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteError(string.Format("Unable to open Excel application. Exception = {0}", 
                    e.Message));
            }

            return null;
        }

        /// <summary>
        /// Dispose excel app
        /// </summary>
        public static void Dispose()
        {
            // An instance that still has open workbooks is left running and kept referenced.
            if (excelApp != null && excelApp.Workbooks.Count == 0)
            {
                excelApp.Quit();
                excelApp = null;
            }

            if (excelDummy != null && excelDummy.Workbooks.Count == 0)
            {
                excelDummy.Quit();
                excelDummy = null;
            }

            firstAttempt = false;
        } // Dispose()
    }
}
