/*
 * A probe fit dialog that shows live measurements on a frequency graph and a time graph.
 * Initialize passes the ear and colors to both graphs and sets the guidance text and buttons for
 * the launch context. Initialize must run before Update. Each Update then draws the live curve on
 * both graphs and shows the probe status and ear canal volume. Close returns false and Restart
 * returns true as the dialog result.
 */
namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using BriteMex.LowLevelUtility;
    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Utility;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for ProbeFitDialog.xaml
    /// </summary>
    public partial class ProbeFitDialog : MeasureWindow
    {
        private Commands commands;
        private Dictionary<int, SerializableColor> localColorCollection;

        public ProbeFitDialog()
        {
            // SourceInitialized fires once the window handle exists, which the minimize and
            // maximize buttons depend on.
            this.SourceInitialized += (x, y) => this.HideMinimizeAndMaximizeButtons();
            this.InitializeComponent();

            // F1 raises the Help command, and ShowHelp opens the probe fit help topic.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, ShowHelp));
            this.InputBindings.Add(new KeyBinding(ApplicationCommands.Help, new KeyGesture(Key.F1)));

            this.Background = System.Windows.SystemColors.ControlBrush;
        }

        private ProbeFitLaunchContext launchContext;

        public void Initialize(Commands commands, Ear ear, ProbeFitLaunchContext launchContext, Dictionary<int, SerializableColor> localColorCollection)
        {
            this.commands = commands;
            this.launchContext = launchContext;
            this.localColorCollection = localColorCollection;

            this.meatalResponseFrequencyGraph.Initialize(ear, localColorCollection);
            this.meatalResponseTimeGraph.Initialize(ear, localColorCollection);

            // StandAlone hides Restart, and SingleMeasurement shows the start-failed text in red.
            // Both end contexts show the end-failed text in the default color. Sequence sets red
            // start-failed text without changing visibility. Other values keep the defaults.
            switch (launchContext)
            {
                case ProbeFitLaunchContext.StandAlone:
                    this.buttonRestart.Visibility = Visibility.Hidden;
                    break;
                case ProbeFitLaunchContext.SingleMeasurement:
                    this.GuidanceText.Visibility = Visibility.Visible;
                    this.GuidanceText.Text = StringResources.strProbeFitFailedStartMeasurement;
                    this.GuidanceText.Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0));

                    break;
                case ProbeFitLaunchContext.SingleMeasurementEnd:
                    this.GuidanceText.Visibility = Visibility.Visible;
                    this.GuidanceText.Text = StringResources.strProbeFitFailedEndMeasurement;
                    break;
                case ProbeFitLaunchContext.SequenceMeasurementEnd:
                    this.GuidanceText.Visibility = Visibility.Visible;
                    this.GuidanceText.Text = StringResources.strProbeFitFailedEndMeasurement;
                    break;
                case ProbeFitLaunchContext.Sequence:
                    this.GuidanceText.Text = StringResources.strProbeFitFailedStartMeasurement;
                    this.GuidanceText.Foreground = new SolidColorBrush(Color.FromRgb(255, 0, 0));
                    break;
            }
        }
        /// <summary>
        /// Setting DialogResult closes a window opened with ShowDialog; false reports a plain
        /// close.
        /// </summary>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        private void ShowHelp(object sender, ExecutedRoutedEventArgs e)
        {
            HelpLogger.ShowHelp(this.ToString(), HelpNamespaceProvider.HelpNamespace, HelpInfo.strHelpKeywordProbeFit, null);
            e.Handled = true;
        }

        /// <summary>
        /// Draws the response as a live curve on both graphs; each Refresh redraws only if that
        /// graph is visible and dirty.
        /// </summary>
        public void Update(int curveId, MeatalResponse meatalResponse)
        {
            this.meatalResponseFrequencyGraph.DrawCurve(curveId, meatalResponse, true);
            this.meatalResponseFrequencyGraph.Refresh();

            this.meatalResponseTimeGraph.DrawCurve(curveId, meatalResponse, true);
            this.meatalResponseTimeGraph.Refresh();

            // Set status
            this.ProbeFitStatusText.Text = this.GetProbeStatusText(meatalResponse.ProbeFitStatus);
            // One decimal, so 1.24 shows as "1.2" followed by the unit.
            this.ProbeFitEarCanalVolume.Text = meatalResponse.EarCanalVolume.ToString("f1") + " " + StringResources.cm3;
            // Guidance follows the status only in these two contexts: Ok hides it and any other
            // status shows the start-failed text. Other contexts keep the text set in Initialize.
            if (this.launchContext == ProbeFitLaunchContext.StandAlone || this.launchContext == ProbeFitLaunchContext.Sequence)     // StandAlone or Sequence
            {
                if (meatalResponse.ProbeFitStatus == ProbeFitStatus.Ok)
                {
                    this.GuidanceText.Visibility = Visibility.Hidden;
                }
                else if (meatalResponse.ProbeFitStatus == ProbeFitStatus.ProbeOutsideEarCanal)
                {
                    this.GuidanceText.Text = StringResources.strProbeFitFailedStartMeasurement;
                    this.GuidanceText.Visibility = Visibility.Visible;
                }
                else
                {
                    this.GuidanceText.Text = StringResources.strProbeFitFailedStartMeasurement;
                    this.GuidanceText.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Any status other than the three listed shows the unknown text.
        /// </summary>
        private string GetProbeStatusText(ProbeFitStatus meatalResponseStatus)
        {
            switch (meatalResponseStatus)
            {
                case ProbeFitStatus.Ok:
                    return StringResources.strOk;
                case ProbeFitStatus.ProbeOccluded:
                    return StringResources.strProbeOccluded;
                case ProbeFitStatus.ProbeOutsideEarCanal:
                    return StringResources.strProbeOutsideEarCanal;
                default:
                    return StringResources.strUnknown;
            }
        }

        /// <summary>
        /// A true result reports that the user asked to restart.
        /// </summary>
        private void buttonRestart_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
