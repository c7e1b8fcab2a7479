/*
 * Implements IReporting by forwarding every member (extension list, last error, debug string,
 * title, description, both Print overloads and PDF streaming) to the injected IReportingGenerator,
 * viewed as IReportingCommon. It keeps no state besides that reference, so results, errors and the
 * debug string all come from the generator.
 */
using System.Collections.Generic;
using System.IO;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder
{
    [RegisterType(typeof(IReporting))]
    public class Reporting : IReporting
    {
        /// <summary>
        /// Each member casts this field to IReportingCommon with an explicit cast. A generator that
        /// does not implement that interface fails with InvalidCastException on first use, not at
        /// construction.
        /// </summary>
        private IReportingGenerator _reportingGenerator;

        public Reporting(IReportingGenerator reportingGenerator)
        {
            _reportingGenerator = reportingGenerator;
        }
        public IEnumerable<string> SupportedReportTemplateExtensions => ((IReportingCommon)_reportingGenerator).SupportedReportTemplateExtensions;
        public System.Exception GetLastError => ((IReportingCommon)_reportingGenerator).GetLastError;

        /// <summary>
        /// Both the getter and the setter go straight to the generator, so a value set here is what
        /// the generator reads when it builds its own debug strings.
        /// </summary>
        public string DebugString { get => ((IReportingCommon)_reportingGenerator).DebugString; set => ((IReportingCommon)_reportingGenerator).DebugString = value; }

        public string GetDescription(string reportTemplateName)
        {
            return ((IReportingCommon)_reportingGenerator).GetDescription(reportTemplateName);
        }

        public string GetTitle(string reportTemplateName)
        {
            return ((IReportingCommon)_reportingGenerator).GetTitle(reportTemplateName);
        }

        public bool Print(string reportTemplateName, PrintConditions printConditions)
        {
            return ((IReportingCommon)_reportingGenerator).Print(reportTemplateName, printConditions);
        }

        public bool Print(byte[] reportTemplateContent, PrintConditions printConditions)
        {
            return ((IReportingCommon)_reportingGenerator).Print(reportTemplateContent, printConditions);
        }

        public Stream PrintToPdfStream(string reportTemplateName, PrintConditions printConditions)
        {
            return ((IReportingCommon)_reportingGenerator).PrintToPdfStream(reportTemplateName, printConditions);
        }
    }
}
