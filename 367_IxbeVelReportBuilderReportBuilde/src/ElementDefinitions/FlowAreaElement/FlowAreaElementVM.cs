/*
 * View model for a report element that hosts a flow area of container element view models. It
 * keeps them in a private observable list, exposes that list read-only, and updates it through
 * SetElements. Initialize and SettingsUpdated both read a flow direction and an area order from
 * the element's settings object. A new instance gets a fresh InstanceId and starts in design mode,
 * and SwitchToPrintMode and SwitchToDesignMode toggle IsDesignMode. Minimum and original sizes and
 * the element margin are fixed constants, and the display name is read from a resource string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.ViewModel;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement
{
    [GenerateLangText("Name", "Flow area")]
    [RegisterResource(@"ElementDefinitions/FlowAreaElement/Resources.xaml")]
    public class FlowAreaElementVM : ViewModelBase,
        IFlowLayoutReportElement
    {
        /// <summary>
        /// Only this class changes the backing list. FlowElements wraps it, so consumers see its
        /// changes but cannot edit it.
        /// </summary>
        private readonly ObservableCollection<IContainerElementViewModel> _flowElements;

        public ReadOnlyObservableCollection<IContainerElementViewModel> FlowElements { get; private set; }

        public Thickness DefaultFlowElementMargin { get { return new Thickness(5); } }

        public double MinHeight { get { return 50d; } }

        public double MinWidth { get { return 50d; } }
                
        public double OriginalHeight { get { return 500.0d; } }

        public double OriginalWidth { get { return 300.0d; } }

        /// <summary>
        /// Stays 0 until a settings object supplies an AreaOrder value.
        /// </summary>
        public int AreaOrder { get; private set; }

        public string DisplayName { get { return Lang.Name(); } }

        public FlowDirection FlowDirection
        {
            get { return GetValue<FlowDirection>(); }
            private set { SetValue(value); }
        }

        public bool IsDesignMode
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public FlowAreaElementVM()
        {
            _flowElements = new ObservableCollection<IContainerElementViewModel>();
            FlowElements = new ReadOnlyObservableCollection<IContainerElementViewModel>(_flowElements);

            AreaOrder = 0;

            InstanceId = Guid.NewGuid();
            // A new instance is in design mode, so print mode needs an explicit SwitchToPrintMode
            // call.
            SwitchToDesignMode();

        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // Initial settings go through the same path as later updates, so both apply identical
            // fallbacks.
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            FlowDirection flowDirection;
            // A missing or unrecognized string makes TryParse fail, and the direction falls back
            // to LeftToRight. For example, "RightToLeft" parses to that value, while an empty or
            // misspelled value gives LeftToRight.
            if (!Enum.TryParse(settings.GetStringSetting("FlowDirection"), out flowDirection))
            {
                flowDirection = FlowDirection.LeftToRight;
            }
            FlowDirection = flowDirection;

            // A null AreaOrder leaves the earlier value in place. A fresh instance therefore keeps
            // 0, and a later update without the key keeps whatever was set before.
            var areaOrder = settings.GetIntSetting("AreaOrder");
            if (areaOrder != null)
            {
                AreaOrder = (int)areaOrder;
            }
        }

        public Guid InstanceId { get; private set; }

        public void SetElements(IEnumerable<IContainerElementViewModel> elements)
        {
            // The list is merged in place rather than replaced, so the FlowElements wrapper
            // created in the constructor stays attached to the same instance.
            CollectionMerger.Merge(elements, _flowElements);
        }

        public void SwitchToDesignMode()
        {
            IsDesignMode = true;
        }

        public void SwitchToPrintMode()
        {
            IsDesignMode = false;
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Name()
            {
                // A missing resource key throws instead of returning null, so DisplayName never
                // yields null.
                return _rm.GetString("Name") ?? throw new InvalidOperationException("Could not find string resource with key: Name");
            }

            private static System.Resources.ResourceManager _rm =
                new System.Resources.ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.FlowAreaElement.FlowAreaElementVM", typeof(FlowAreaElementVM).Assembly);
        }
    }
}
