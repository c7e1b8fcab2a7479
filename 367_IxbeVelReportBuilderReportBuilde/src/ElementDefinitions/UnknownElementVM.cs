/*
 * A placeholder view model that ReportElementProvider returns when no definition provider matches
 * an element type. It has a fixed 20 by 20 size, cannot be resized and ignores every settings
 * object it is given. Its only state is its instance id and the design mode flag, which starts as
 * true and is toggled by the two switch methods.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilder.ReportElement;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions {
    [RegisterResource("ElementDefinitions/Resources.xaml")]
    [GenerateLangText("Name_Unknown_Element", "Unknown Element")]
    public class UnknownElementVM : ViewModelBase, IReportElement, IHandleDesignModeReportElement, ICannotResize {

        #region IReportElement implementation

        /// <summary>
        /// Each instance gets its own new Guid in the constructor, and it is never changed
        /// afterwards.
        /// </summary>
        public Guid InstanceId { get; private set; }

        public string DisplayName {
            get { return Lang.Name_Unknown_Element(); }
        }

        /// <summary>
        /// Minimum and original sizes are all fixed at 20, matching the ICannotResize marker.
        /// </summary>
        public double MinHeight {
            get { return 20; }
        }

        public double MinWidth {
            get { return 20; }
        }

        public double OriginalHeight {
            get { return 20; }
        }

        public double OriginalWidth {
            get { return 20; }
        }

        public bool IsDesignMode {
            get { return GetValue<bool>("IsDesignMode"); }
            set { SetValue("IsDesignMode", value); }
        }

        public UnknownElementVM() {
            InstanceId = Guid.NewGuid();
            // Starts in design mode, the same state SwitchToDesignMode sets.
            IsDesignMode = true;
        }

        public void SwitchToDesignMode() {
            IsDesignMode = true;
        }

        public void SwitchToPrintMode() {
            IsDesignMode = false;
        }

        /// <summary>
        /// Settings are ignored, so the placeholder keeps none of the stored element's data.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings) {

        }

        public void SettingsUpdated(ReportElementSettingsVO settings) {

        }
        #endregion

        [ExcludeFromCodeCoverage]
        private static class Lang {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.UnknownElementVM", typeof(UnknownElementVM).Assembly);

            public static string Name_Unknown_Element() {
                // A missing key throws instead of returning null, so an absent resource fails when
                // DisplayName is read.
                var text = _rm.GetString("Name_Unknown_Element");
                if (text == null) {
                    throw new InvalidOperationException("Could not find string resource with key: Name_Unknown_Element");
                }
                return text;
            }
        }
    }
}
