/*
 * Declares the scoped coordinator of cloneable content: it tracks registered container view models
 * and the overflow pages at the tail, switches between design and print mode, resets, and renders
 * content directly.
 */
using System.Collections.ObjectModel;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.CloneableContent
{
    public interface ICloneableContentCoordinator : ISingletonInScopeDependency
    {
        ReadOnlyObservableCollection<IOverflowPageVM> TailOverflowPages { get; }
        bool IsTailElement(IReportElement content);
        /// <summary>
        /// Registration and unregistration come in pairs for each container.
        /// </summary>
        void RegisterCloneableContainer(IContainerElementViewModel content);
        void UnRegisterCloneableContainer(IContainerElementViewModel content);
        void SetDesignMode();
        void SetPrintMode();
        void Reset();
        void DirectRenderContent();
    }
}
