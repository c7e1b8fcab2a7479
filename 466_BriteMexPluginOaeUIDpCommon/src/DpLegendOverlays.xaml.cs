namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;

    /// <summary>
    /// Interaction logic for DpLegendOverlays.xaml
    /// </summary>
    public partial class DpLegendOverlays : MeasureControl
    {
        /// <summary>
        /// Backs the internal noise level check box, which binds to it through the control's own
        /// name. The other overlay flags follow the same pattern.
        /// </summary>
        public static readonly DependencyProperty InternalNoiseLevelCheckedProperty = DependencyProperty.Register(
            "InternalNoiseLevelChecked", typeof(bool), typeof(DpLegendOverlays), new UIPropertyMetadata(false));

        public static readonly DependencyProperty L1L2LevelCheckedProperty = DependencyProperty.Register(
            "L1L2LevelChecked", typeof(bool), typeof(DpLegendOverlays), new UIPropertyMetadata(false));

        public static readonly DependencyProperty NoiseFloorCheckedProperty = DependencyProperty.Register(
            "NoiseFloorChecked", typeof(bool), typeof(DpLegendOverlays), new UIPropertyMetadata(false));

        public static readonly DependencyProperty OneStandardDeviationCheckedProperty = DependencyProperty.Register(
            "OneStandardDeviationChecked", typeof(bool), typeof(DpLegendOverlays), new UIPropertyMetadata(false));

        public static readonly DependencyProperty TwoStandardDeviationCheckedProperty = DependencyProperty.Register(
            "TwoStandardDeviationChecked", typeof(bool), typeof(DpLegendOverlays), new UIPropertyMetadata(false));

        public static readonly DependencyProperty NormativeDataCheckedProperty = DependencyProperty.Register(
            "NormativeDataChecked", typeof(bool), typeof(DpLegendOverlays), new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to DPGram. DpLegendPanel overwrites it whenever its own Id is set.
        /// </summary>
        public static readonly DependencyProperty IdProperty = DependencyProperty.Register(
            "Id", typeof(OaeDataType), typeof(DpLegendOverlays), new UIPropertyMetadata(OaeDataType.DPGram));

        /// <summary>
        /// A reference to the Commands system
        /// </summary>
        private Commands commands;

        /// <summary>
        /// Ear
        /// </summary>
        private Ear ear;

        /// <summary>
        /// Initialize must be called before any check box is clicked, or the command handler has no
        /// Commands to run.
        /// </summary>
        public DpLegendOverlays()
        {
            this.InitializeComponent();
        }

        public void Initialize(Ear ear, Commands commands)
        {
            this.commands = commands;
            this.ear = ear;
        }

        /// <summary>
        /// Sends LegendOverlayChanged with a tuple of the check box's CommandParameter (its
        /// DpOverlays value, as SetOverlaySelection reads it) and its new IsChecked state. The cast assumes the command always
        /// comes from one of the check boxes in this control.
        /// </summary>
        private void ExcecuteOverlayCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the tuple carries bool? rather than bool.
            this.commands.Execute(new CommandDescriptor(CommandId.LegendOverlayChanged, Tuple.Create(e.Parameter, ((CheckBox)e.OriginalSource).IsChecked)));
        }

        /// <summary>
        /// gets or sets the internal noise level checked
        /// </summary>
        public bool InternalNoiseLevelChecked
        {
            get { return (bool)this.GetValue(InternalNoiseLevelCheckedProperty); }
            set { this.SetValue(InternalNoiseLevelCheckedProperty, value); }
        }

        /// <summary>
        /// gets or sets the L1 L2 Overlay
        /// </summary>
        public bool L1L2LevelChecked
        {
            get { return (bool)this.GetValue(L1L2LevelCheckedProperty); }
            set { this.SetValue(L1L2LevelCheckedProperty, value); }
        }

        /// <summary>
        /// gets or sets the Noisefloor checked
        /// </summary>
        public bool NoiseFloorChecked
        {
            get { return (bool)this.GetValue(NoiseFloorCheckedProperty); }
            set { this.SetValue(NoiseFloorCheckedProperty, value); }
        }

        /// <summary>
        /// gets or sets the one stanard deviation above noisefloor checked
        /// </summary>
        public bool OneStandardDeviationChecked
        {
            get { return (bool)this.GetValue(OneStandardDeviationCheckedProperty); }
            set { this.SetValue(OneStandardDeviationCheckedProperty, value); }
        }

        /// <summary>
        /// gets or sets the two stanard deviation above noisefloor checked
        /// </summary>
        public bool TwoStandardDeviationChecked
        {
            get { return (bool)this.GetValue(TwoStandardDeviationCheckedProperty); }
            set { this.SetValue(TwoStandardDeviationCheckedProperty, value); }
        }

        /// <summary>
        /// gets or sets the normative Data checked
        /// </summary>
        public bool NormativeDataChecked
        {
            get { return (bool)this.GetValue(NormativeDataCheckedProperty); }
            set { this.SetValue(NormativeDataCheckedProperty, value); }
        }

        public OaeDataType Id
        {
            get { return (OaeDataType)this.GetValue(IdProperty); }
            set { this.SetValue(IdProperty, value); }
        }
    }
}
