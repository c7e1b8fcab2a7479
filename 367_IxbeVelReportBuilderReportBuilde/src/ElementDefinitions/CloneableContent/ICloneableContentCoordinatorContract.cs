using System.Collections.ObjectModel;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.CloneableContent
{
    /// <summary>
    /// Abstract contract class for ICloneableContentCoordinator. Unlike the implementation, it
    /// gives TailOverflowPages a setter.
    /// </summary>
    internal  abstract class ICloneableContentCoordinatorContract : ICloneableContentCoordinator, ISingletonInScopeDependency
    {
        #region Public Properties

        /// <summary>
        /// Gets the tail overflow pages.
        /// </summary>
        public ReadOnlyObservableCollection<IOverflowPageVM> TailOverflowPages
        {
            get;
            set;
        }

        #endregion Public Properties

        #region Methods

        /// <summary>
        /// Determines whether [is tail element] [the specified IReportElement].
        /// </summary>
        ///<param name="content">The content.</param>
        /// <returns>
        ///   <c>true</c> if [is tail element] [the specified content]; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsTailElement(IReportElement content);

        /// <summary>
        /// Registers the cloneable container.
        /// </summary>
        /// <param name="content">The content.</param>
        public abstract void RegisterCloneableContainer(IContainerElementViewModel content);

        /// <summary>
        /// Unregisters the cloneable container.
        /// </summary>
        public abstract void UnRegisterCloneableContainer(IContainerElementViewModel content);

        /// <summary>
        /// Switches to design mode.
        /// </summary>
        public abstract void SetDesignMode();

        /// <summary>
        /// Switches to print mode.
        /// </summary>
        public abstract void SetPrintMode();

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// Directs the render content.
        /// </summary>
        public abstract void DirectRenderContent();

        #endregion Methods
    }
}
