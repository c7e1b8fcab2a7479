/*
 * Lists every DLI curve point of one ear as frequency, level and delta rows; the ear is chosen by
 * the EarStateKey setting. UpdateData gathers all measurements targeting that ear and flattens
 * their curves into DliTableData in order. It then sends a DynamicSizeElementDataUpdatedEvent,
 * since the row count varies with the data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.DliModel.Interface;
using IxbeVel.Audiometry.DliPresentation.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable
{
    [GenerateLangText("DisplayName", "DLI Table")]
    [RegisterResource(@"ViewModel\DliTable\Resources.xaml")]
    [RegisterType(typeof(IDliTableViewModel))]
    public class DliTableViewModel : DliTableViewModelBase, IDliTableViewModel
    {
        /// <summary>
        /// The messenger is kept to send the size event after each rebuild.
        /// </summary>
        private IGUIMessenger _messenger;
        public const string Ear_State_Key = "EarStateKey";

        public double MinWidth => 150;
        public double MinHeight => 250;

        public double OriginalWidth => 200;
        public double OriginalHeight => double.NaN;
        public string DisplayName => Lang.DisplayName();

        public Ear EarState
        {
            get => GetValue<Ear>();
            set => SetValue(value);
        }

        public ObservableCollection<DliDataType> DliTableData
        {
            get => GetValue<ObservableCollection<DliDataType>>();
            set => SetValue(value);
        }

        public DliTableViewModel(IGUIMessenger messenger, ICurrentDliController currentDliController) : base(messenger, currentDliController)
        {
            _messenger = messenger;
            DliTableData = new ObservableCollection<DliDataType>();
        }
        
        /// <summary>
        /// When there is no data set, the table is emptied and no size event is sent. Otherwise the
        /// rows are rebuilt and the event is sent, even if no measurement matched and the table is
        /// empty.
        /// </summary>
        protected override void UpdateData()
        {
            var measurements = GetCurrentEarMeasurements();
            if (measurements == null)
            {
                DliTableData.Clear();
                return;
            }

            AddMeasurementToTable(measurements);

            _messenger.Send(new DynamicSizeElementDataUpdatedEvent(this));
        }
        
        /// <summary>
        /// this.ParseEnumSetting resolves to the base class method. A missing or unparsable ear
        /// setting leaves EarState at default(Ear).
        /// </summary>
        protected override void ParseSettings()
        {
            base.ParseSettings();
            EarState = this.ParseEnumSetting<Ear>(Ear_State_Key, Settings);
        }

        /// <summary>
        /// In print mode with ShowOnlyIfContent set, the element hides exactly when the table has
        /// no rows; otherwise it always shows.
        /// </summary>
        protected override void EnsureElementVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = DliTableData.Count == 0;
            }
            else
            {
                HideElement = false;
            }
        }
        
        /// <summary>
        /// Rows follow measurement order, then curve order; for example, two matching measurements
        /// with 3 and 4 points give 7 rows.
        /// </summary>
        private void AddMeasurementToTable(IEnumerable<DliMeasurement> measurements)
        {
            DliTableData.Clear();
            foreach (var measurement in measurements)
            {
                foreach (var point in measurement.Curve)
                {
                    DliTableData.Add(new DliDataType(point.Frequency, point.Intensity, point.ModSize));
                }
            }
        }
        
        /// <summary>
        /// Returns null when there is no current data, no data set, or null Measurements. Where is
        /// deferred, so the ear filter runs during AddMeasurementToTable, using EarState at that
        /// moment.
        /// </summary>
        private IEnumerable<DliMeasurement> GetCurrentEarMeasurements()
        {
            if (CurrentDliController.CurrentDliData?.DataSet == null || CurrentDliController.CurrentDliData == null)
                return null;

            return CurrentDliController.CurrentDliData?.DataSet?.Measurements?.Where(x => x.Condition.TargetEar == EarState);
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DisplayName()
            {
                var value = _rm.GetString("DisplayName");
                if (value == null)
                    throw new InvalidOperationException("Could not find string resource with key: DisplayName");
                return value;
            }
            private static readonly System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(@"IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable.DliTableViewModel", typeof(DliTableViewModel).Assembly);
        }
    }
}
