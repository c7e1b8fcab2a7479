/*
 * Keeps the registry of container view models for the open document, with one instance per DI
 * scope. Entries are keyed by element id, and each can be mapped to and from an instance Guid. It
 * also switches all elements between design and print mode and passes print-condition changes on.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System;
using IxbeVel.ReportBuilder.ReportBuilder.DomainModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel
{
    /// <summary>
    /// The container view models of the open document, by element id.
    /// </summary>
    public interface IContainerElementState : ISingletonInScopeDependency
    {
        IContainerElementViewModel AddElement(string elementType, ReportElementId elementId);
        /// <summary>
        /// Works like AddElement, but for an element that spans pages; inheritedWidth may be null.
        /// </summary>
        IContainerElementViewModel AddMultiPageElement(string elementType, ReportElementId elementId, double? inheritedWidth);
        ReportElementSettingsVO GetElementSettingsVo(ReportElementId elementId);
        void RemoveElement(ReportElementId elementId);
        bool TryGetElement(ReportElementId elementId, out IContainerElementViewModel containerElement);
        /// <summary>
        /// This method and TryGetElementInstanceId map in opposite directions between element ids
        /// and instance Guids, following the Try pattern.
        /// </summary>
        bool TryGetInstanceIdFromElementId(ReportElementId id, out Guid instanceId);
        bool TryGetChildElement(ReportElementId elementId, out IContainerElementViewModel containerElement);
        bool TryGetElementInstanceId(Guid instanceId, out ReportElementId elementId);
        void Reset();
        void SetDesignMode();
        void SetPrintMode();
        void DirectRenderFlowArea();
        void PrintConditionChanged(IReportPrintCondition condition);
    }
}
