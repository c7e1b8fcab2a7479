using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI.Speech.View;

namespace BriteMex.Plugin.Aud.UI.Speech
{
    /// <summary>
    /// Drives the legend of the speech graph (WpfSpeechGraphicalView) as ResultHandler drives the
    /// result table: the rows follow the speech measurements and the predefined rows; selecting a
    /// row shows its measurement, the info can be edited and a curve's settings applied.
    /// </summary>
    public sealed class GraphLegendHandler : SpeechTableHandlerBase
    {
        private readonly GraphLegend _legend;

        // The design mode argument should only be used in the Design mode of Visual Studio.
        public GraphLegendHandler(GraphLegend legend, IAudioDeviceSimple audiometer, ISpeechDataSource speechDataSource, bool isDesignMode = false)
            : base(legend.MyViewModel, audiometer, speechDataSource)
        {
            _legend = legend;
            if (!isDesignMode)
            {
                _legend.MyViewModel.ClearResultList();
            }

            _legend.ApplyMeasurementSettings += ApplyMeasurementSettings;
            _legend.InfoChanged += InfoChanged;
            _legend.RowSelectionChanged += OnRowSelectionChanged;

            SpeechTestHandler.Instance.PlayStarting += (sender, e) => TurnOffApplySettings();
            SpeechTestHandler.Instance.PlayStopped += (sender, e) => TurnOnApplySettings();
        }

        public override void UpdateControl(IConfiguration config)
        {
            _legend.MyViewModel.SetSortOptions(config.SpeechViewOptions.RowSorting);
            FixUpMeasurements(SpeechDataSource.SpeechMeasurements);
            _legend.MyViewModel.MenuEnabled = Audiometer != null && Audiometer.Connected;
            _legend.MyViewModel.IsApplySettingsEnabled = _legend.MyViewModel.MenuEnabled &&
                                                         Audiometer.CanBeControlled &&
                                                         Audiometer.Audiometer != Audiometers.Manual;
        }

        public override void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas)
        {
            // The legend shows stored curves only: the current settings change nothing in it.
        }

        public override void UpdateView(IAudioMeasurement audiogram)
        {
            FixUpMeasurements(audiogram.Speech.SpeechMeasurements);
        }

        internal void UpdateFromKernel(Plugin.NotificationId notification)
        {
            switch (notification)
            {
                case Plugin.NotificationId.UserTestsAreLocked:
                    _legend.MyViewModel.CanPredefinedRowsBeEdited = false;
                    break;

                case Plugin.NotificationId.UserTestsAreUnlocked:
                    _legend.MyViewModel.CanPredefinedRowsBeEdited = true;
                    break;
            }
        }
    }
}
