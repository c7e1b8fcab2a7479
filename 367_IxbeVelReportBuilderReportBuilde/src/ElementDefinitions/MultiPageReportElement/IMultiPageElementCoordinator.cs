/*
 * GetElements turns a parent id, an element type and settings into a list of child ids.
 * GetElementHeight measures a child by id alone or with a saved size. IsMultipageElement decides
 * by element type whether this coordinator applies at all.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System;
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.MultiPageReportElement
{
    /// <summary>
    /// Splits multipage elements into their page children and measures them.
    /// </summary>
    public interface IMultiPageElementCoordinator : ISingletonInScopeDependency
    {
        IList<ReportElementId> GetElements(ReportElementId parentId, string elementType, ReportElementSettingsVO settings);
        double GetElementHeight(ReportElementId elementId);
        /// <summary>
        /// savedWidth and savedHeight are nullable, so either may be left out.
        /// </summary>
        double GetElementHeight(ReportElementId elementId, double? savedWidth, double? savedHeight);
        IReportElement GetReportElementById(ReportElementId elementId);
        double SendChildCreatedOnNewPageMessage(ReportElementId elementId, bool showHeader);
        bool IsMultipageElement(string elementType);
        Guid RemoveElement(ReportElementId parentElementId);
    }
}
