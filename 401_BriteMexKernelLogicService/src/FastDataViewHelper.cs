/*
 * Renders quick-look PDF reports for measurement data types and returns them as byte arrays.
 * ReportTemplate maps a data type to a template file in a FastDataView folder next to the
 * executing assembly. The external reporting provider then renders that template.
 * CreateFastDataView handles one type through a temporary file. SetFastDataViews handles a batch
 * of actions through in-memory streams. Both return null, or a null entry, instead of throwing
 * when there is no template or rendering fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BriteMex.Plugin;
using NorsaVel.NoahDataTypeCodes;

namespace BriteMex.Kernel.Logic.Service
{
    internal static class FastDataViewHelper
    {
        /// <summary>
        /// Returns null when the type has no template or when any step throws; callers never see an
        /// exception from here.
        /// </summary>
        public static byte[] CreateFastDataView(DataType dataType)
        {
            byte[] result = null;
            // The path is fixed, so every call writes, reads and deletes the same output.pdf under
            // the user's local application data folder.
            string outputFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "output.pdf");
            string reportTemplate = ReportTemplate(dataType);
            if (!String.IsNullOrEmpty(reportTemplate))
            {
                try
                {
                    // The provider writes the PDF to disk, then the bytes are read back into
                    // memory before the file is removed.
                    ServiceInterface.Instance.ExternalReportingProvider.PrintToPdf(reportTemplate, outputFile);
                    result = File.ReadAllBytes(outputFile);
                    // result is already assigned when Delete runs, so if Delete throws, the catch
                    // still leaves the read bytes to be returned, and only the file stays behind.
                    File.Delete(outputFile);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one PDF per action, in action order, from the in-memory stream the provider
        /// returns. A type without a template adds a null entry to keep positions aligned. A failed
        /// render also adds a null entry, so the list always matches the input in length and order.
        /// </summary>
        public static List<byte[]> SetFastDataViews(NoahAction[] editingActions)
        {
            List<byte[]> result = new List<byte[]>();
            // Declared once and overwritten by each successful render; entries added to the list
            // are the individual arrays, not this variable.
            byte[] reportData = null;
            string reportTemplate;
            foreach (NoahAction currentAction in editingActions)
            {
                // The template is chosen from the data type carried in the action's identifier.
                reportTemplate = ReportTemplate(currentAction.ActionData.ActionId.DataType);
                if (!String.IsNullOrEmpty(reportTemplate))
                {
                    try
                    {
                        // The cast assumes the provider returns a MemoryStream. Any other stream
                        // type makes the cast null, the ToArray call throws, and the catch adds
                        // a null entry.
                        reportData = (ServiceInterface.Instance.ExternalReportingProvider.PrintToPdfStream(reportTemplate) as MemoryStream).ToArray();
                        result.Add(reportData);
                    }
                    catch (Exception)
                    {
                        result.Add(null);
                    }
                }
                else
                {
                    result.Add(null);
                }
            }
            return result;
        }

        /// <summary>
        /// Recomputed on every access. CodeBase is a file URI, so its path is URI-escaped.
        /// UnescapeDataString restores characters such as spaces encoded as %20 before the
        /// directory name is taken and "FastDataView" is appended.
        /// </summary>
        private static string FastDataViewDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.Combine(Path.GetDirectoryName(System.Uri.UnescapeDataString(uri.Path)), "FastDataView");
            }
        }

        /// <summary>
        /// Returns the full template path for a supported type and an empty string for any other
        /// type; both callers treat empty as "no report". The file's existence is not checked here,
        /// so a missing template only shows up as a provider failure, which the callers catch.
        /// </summary>
        private static string ReportTemplate(DataType dataType)
        {
            string reportPath;
            // Matching is done on the type with its instance removed, so only base values need to
            // be listed in the cases.
            dataType = DataTypeHelper.DataTypeWithoutInstance(dataType);
            switch (dataType)
            {
                case DataType.Audiometry:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "Audiometry.otodot");
                    break;
                // All three immittance values share one template. The loudness scaling and video
                // otoscopy pairs below likewise share one template per pair.
                case DataType.Immittance:
                case DataType.ImmittanceLeft:
                case DataType.ImmittanceRight:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "Immittance.otodot");
                    break;
                case DataType.DPGramLeft:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "OAE_DPGramLeft.otodot");
                    break;
                case DataType.DPGramRight:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "OAE_DPGramRight.otodot");
                    break;
                case DataType.TransientSOAELeft:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "OAE_SOAELeft.otodot");
                    break;
                case DataType.TransientSOAERight:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "OAE_SOAERight.otodot");
                    break;
                case DataType.TransientOAELeft:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "OAE_TELeft.otodot");
                    break;
                case DataType.TransientOAERight:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "OAE_TERight.otodot");
                    break;
                case DataType.DPIOLeft:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "OAE_DPIOLeft.otodot");
                    break;
                case DataType.DPIORight:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "OAE_DPIORight.otodot");
                    break;
                case DataType.CO_LoudnessScaling:
                case DataType.CR_LoudnessScaling:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "LoudnessScaling.otodot");
                    break;
                case DataType.CO_VideoOtoscopy:
                case DataType.CR_VideoOtoscopy:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "VideoOtoscopy.otodot");
                    break;
                case DataType.HIT_Left:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "HitLeft.otodot");
                    break;
                case DataType.HIT_Right:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "HitRight.otodot");
                    break;
                case DataType.PMM_Left:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "PMMLeft.otodot");
                    break;
                case DataType.PMM_Right:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "PMMRight.otodot");
                    break;
                case DataType.SpeechMappingLeft:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "SpeechMappingLeft.otodot");
                    break;
                case DataType.SpeechMappingRight:
                    reportPath = FastDataViewDirectory;
                    reportPath = Path.Combine(reportPath, "SpeechMappingRight.otodot");
                    break;
                // Unlisted types get an empty string rather than null, which String.IsNullOrEmpty
                // in both callers treats the same way.
                default:
                    reportPath = "";
                    break;
            }
            return reportPath;
        }
    }
}
