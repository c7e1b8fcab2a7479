namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Windows;
    using BriteMex.Plugin.Oae.Common.Types;

    /// <summary>
    /// What the commands read from and ask of the running OAE process (DP-gram, DP-I/O, TE, SE):
    /// its data type, the ear and curve being measured, and the dialogs and selections it shows.
    /// </summary>
    public interface IProcessProperties
    {
        OaeDataType DataType { get; }

        DeviceState DeviceState { get; set; }

        ViewMode ViewMode { get; set; }

        Ear SelectedEar { get; set; }

        Ear SelectedEarForOngoingMeasurement { get; set; }

        int SelectedCurveIdForOngoingMeasurement { get; set; }

        bool IsSequenceRunning { get; set; }

        void PrepareForStartMeasurement(Ear ear, int curveId, bool remeasure = false);

        void SetSelectedCurveAndPoint(PointId pointId, bool setCurveInForeground);

        bool LaunchProbeFitDialog(ProbeFitLaunchContext launchContext);

        void LaunchMeasurementSettingsDialog(object dataContext, Point screenPosition);

        void LaunchAdvancedFrequencySelectionDialog(int idx);

        void SetHistoricalDataDialogVisible();

        void GetCurvesForOneAction(DateTime summaryId);

        void SetHistoricalCurveVisibility(Tuple<HistoricalCurveId, bool?> checkedCurve);

        void SetActionSummaryExpanded(Tuple<DateTime, bool?> expandedSummary);

        void SetSelectedHistoricalCurve(Tuple<HistoricalCurveId, bool?> highlightedCurve);

        void SetOverlaySelection(Tuple<object, bool?> selectedOverlay);

        void SetNormArea(Ear ear, double l1, double l2);

        void SetCurveComments(Tuple<Ear, int, string> comment);

        void ShowAboutDevice();
    }
}
