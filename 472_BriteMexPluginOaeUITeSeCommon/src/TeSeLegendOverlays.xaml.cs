namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    using System;
    using System.Windows;
    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;

    /// <summary>
    /// Interaction logic for TeSeLegendOverlays.xaml: the overlay tab of the TE/SE legend, with the one
    /// overlay these screens have (shaded spectral response curves).
    /// </summary>
    public partial class TeSeLegendOverlays : MeasureControl
    {
        public static readonly DependencyProperty ShadedSpectralResponseCurvesCheckedProperty = DependencyProperty.Register(
            "ShadedSpectralResponseCurvesChecked", typeof(bool), typeof(TeSeLegendOverlays), new UIPropertyMetadata(false));

        /// <summary>
        /// TEOAE or SOAE; TeSeLegendPanel sets it with its own Id.
        /// </summary>
        public static readonly DependencyProperty IdProperty = DependencyProperty.Register(
            "Id", typeof(OaeDataType), typeof(TeSeLegendOverlays), new UIPropertyMetadata(OaeDataType.TEOAE));

        private Commands commands;

        private Ear ear;

        /// <summary>
        /// Initialize must be called before the check box is clicked, or there are no Commands to run.
        /// </summary>
        public TeSeLegendOverlays()
        {
            this.InitializeComponent();
            this.chkShadedSpectralResponseCurves.Content = StringResources.strShadedSpectralResponse;
        }

        public void Initialize(Ear ear, Commands commands)
        {
            this.commands = commands;
            this.ear = ear;
        }

        /// <summary>
        /// Sends the overlay choice to the process (OverlaySelectionCommand -> SetOverlaySelection) as
        /// the overlay and the box's new state.
        /// </summary>
        private void ShadedSpectralResponseCurvesClick(object sender, RoutedEventArgs e)
        {
            this.commands.Execute(new CommandDescriptor(CommandId.OverlaySelectionCommand,
                Tuple.Create((object)TeSeOverlays.ShadedSpectralResponseCurves, this.chkShadedSpectralResponseCurves.IsChecked)));
        }

        public bool ShadedSpectralResponseCurvesChecked
        {
            get { return (bool)this.GetValue(ShadedSpectralResponseCurvesCheckedProperty); }
            set { this.SetValue(ShadedSpectralResponseCurvesCheckedProperty, value); }
        }

        public OaeDataType Id
        {
            get { return (OaeDataType)this.GetValue(IdProperty); }
            set { this.SetValue(IdProperty, value); }
        }
    }
}
