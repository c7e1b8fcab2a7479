/*
 * Legend panel for DP curves that relays what its child legend controls report. Initialize should
 * run before the child lines load; otherwise they are initialized with a null ear, and curve
 * commands meet a null Commands reference. As each DpLegendLine or LegendNo raises Loaded, its
 * curve number picks a slot in one of two six-entry tables. Its selection, check and command
 * events are then wired once, and either re-raised from this panel or sent to Commands. The
 * setters push the presented DP, plot position, overlay states and data type Id into child labels
 * and the DpLegendOverlays control.
 */
namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    using NorsaVel.BinarySerializer;
    using BriteMex.MeasureControl;
    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;

    /// <summary>
    /// Interaction logic for DpLegendPanel.xaml
    /// </summary>
    public partial class DpLegendPanel : MeasureControl
    {
        /// <summary>
        /// Registered without metadata, so it reads 0 until something sets it.
        /// </summary>
        public static readonly DependencyProperty SelectedDpPointProperty =
            DependencyProperty.Register("SelectedDpPoint", typeof(int), typeof(DpLegendPanel));

        /// <summary>
        /// A reference to the Commands system
        /// </summary>
        private Commands commands;

        /// <summary>
        /// Ear
        /// </summary>
        private Ear ear;

        /// <summary>
        /// The measured presented Dp
        /// </summary>
        private DpType presentedDp;

        /// <summary>
        /// The Dp plot position.
        /// </summary>
        private DpPlotPosition dpPlotPosition;

        /// <summary>
        /// Keyed by curve index 0 to 5; an entry turns true once that DpLegendLine's handlers are
        /// attached, so a repeated Loaded event does not subscribe them twice.
        /// </summary>
        private Dictionary<int, bool> handleLegendLineVisibiltyChangedEvent = new Dictionary<int, bool>();
        /// <summary>
        /// Same once-only guard, kept separately for LegendNo controls.
        /// </summary>
        private Dictionary<int, bool> handleLegendNoVisibiltyChangedEvent = new Dictionary<int, bool>();

        /// <summary>
        /// Id
        /// </summary>
        private OaeDataType id;

        public event EventHandler<EventArgs<int>> DpCurveSelected;

        public event EventHandler<EventArgs<int, bool>> CheckedChanged;

        public DpLegendPanel()
        {
            this.InitializeComponent();
            // Copies the declared Width and Height right after InitializeComponent, so these are
            // the XAML values (NaN if left unset), not measured sizes.
            this.dockLegendOverlays.Width = this.tabDPanelLegend.Width;
            this.dockLegendOverlays.Height = this.tbILegend.Height;

            // Only six slots are seeded, so the Loaded handlers can only ever wire curve numbers 1
            // to 6.
            for (int i = 0; i < 6; i++)
            {
                this.handleLegendLineVisibiltyChangedEvent.Add(i, false);
                this.handleLegendNoVisibiltyChangedEvent.Add(i, false);
            }
        }

        public void Initialize(Ear ear, Commands commands)
        {
            this.ear = ear;
            this.commands = commands;
            // The overlays control gets the same ear and Commands so its check box command can
            // reach the Commands system.
            this.dpLegendOverlays.Initialize(ear, commands);
        }

        public int SelectedDpPoint
        {
            get { return (int)this.GetValue(SelectedDpPointProperty); }
            set { this.SetValue(SelectedDpPointProperty, value); }
        }

        public DpType PresentedDp
        {
            get
            {
                return this.presentedDp;
            }

            set
            {
                this.presentedDp = value;
                this.dpData.LabelPresentedDp.Content = EnumTypeConverter.ConvertToString(value);
            }
        }

        public DpPlotPosition DpPlotPosition
        {
            get
            {
                return this.dpPlotPosition;
            }

            set
            {
                this.dpPlotPosition = value;

                // Only the two F1F2 positions are shown as they are. Every other value displays as
                // F1, while the stored field keeps the real value.
                switch (this.dpPlotPosition)
                {
                    case DpPlotPosition.F1:
                    case DpPlotPosition.F2:
                        {
                            this.dpData.LabelDpPlotPositionF1F2.Content = EnumTypeConverter.ConvertToString(value);
                            break;
                        }

                    case DpPlotPosition.DP:
                    case DpPlotPosition.GM:
                    default:
                        {
                            this.dpData.LabelDpPlotPositionF1F2.Content = EnumTypeConverter.ConvertToString(DpPlotPosition.F1);
                            break;
                        }
                }
            }
        }

        private void legendList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DpLegendLine_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.handleLegendLineVisibiltyChangedEvent.Count; i++)
            {
                // The curve number in the text box is one-based: text "3" matches slot 2. A number
                // outside 1 to 6 matches no slot and leaves the line unwired, and text that is not
                // a whole number makes Convert.ToInt32 throw.
                if (i == Convert.ToInt32(((DpLegendLine)sender).dpLegendNo.TextBoxCurveId.Text) - 1 && this.handleLegendLineVisibiltyChangedEvent[i] == false)
                {
                    ((DpLegendLine)e.Source).dpLegendNo.CheckedChanged += this.dpLegendLine_CheckedChanged;
                    ((DpLegendLine)e.Source).dpLegendNo.CurveSelected += this.dpLegendLine_DpCurveSelected;
                    ((DpLegendLine)e.Source).DpCurveSelected += this.dpLegendLine_DpCurveSelected;
                    ((DpLegendLine)e.Source).CheckedChanged += this.dpLegendLine_CheckedChanged;
                    ((DpLegendLine)e.Source).CurveCommandChangedEvent += this.DpLegendPanel_CurveCommandChangedEvent;
                    ((DpLegendLine)e.Source).Initialize(this.ear, i);
                    // Set after wiring, so later Loaded events for this curve skip the block.
                    this.handleLegendLineVisibiltyChangedEvent[i] = true;
                }
            }
        }

        private void DpLegendPanel_CurveCommandChangedEvent(object sender, EventArgs<CommandDescriptor> e)
        {
            // The line reports only a command id and a boxed int curve number; this adds the
            // panel's Id and ear to build the CurveId that Commands receives. An argument that is
            // not an int makes the cast throw.
            CommandDescriptor commandDescriptor = new CommandDescriptor(e.Value.CommandID, new CurveId(this.Id, this.ear, (int)e.Value.Argument));
            this.commands.Execute(commandDescriptor);
        }

        internal void dpLegendLine_DpCurveSelected(object sender, EventArgs<int> e)
        {
            if (this.DpCurveSelected != null)
            {
                // Re-raised with this panel as sender, so listeners subscribe once here instead of
                // to each line.
                this.DpCurveSelected(this, new EventArgs<int>(e.Value));
            }
        }

        internal void dpLegendLine_CheckedChanged(object sender, EventArgs<int, bool> e)
        {
            if (this.CheckedChanged != null)
            {
                // Passes the same args (curve index and new checked state) on unchanged; only the
                // sender becomes this panel.
                this.CheckedChanged(this, e);
            }
        }

        private void LegendNo_Loaded(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.handleLegendNoVisibiltyChangedEvent.Count; i++)
            {
                if (i == Convert.ToInt32(((LegendNo)sender).TextBoxCurveId.Text) - 1 && this.handleLegendNoVisibiltyChangedEvent[i] == false)
                {
                    ((LegendNo)e.Source).CheckedChanged += this.dpLegendLine_CheckedChanged;
                    ((LegendNo)e.Source).CurveSelected += this.dpLegendLine_DpCurveSelected;
                    this.handleLegendNoVisibiltyChangedEvent[i] = true;
                }
            }
        }

        public DpLegendOverlays DpLegendOverlays
        {
            get
            {
                return this.dpLegendOverlays;
            }
        }

        /// <summary>
        /// The overlay setters are write-only and just set the matching dependency property on the
        /// child overlays control.
        /// </summary>
        public bool InternalNoiseLevelOverlay
        {
            set
            {
                this.dpLegendOverlays.InternalNoiseLevelChecked = value;
            }
        }

        public bool NormativeDataOverlay
        {
            set
            {
                this.dpLegendOverlays.NormativeDataChecked = value;
            }
        }

        public bool L1L2Overlay
        {
            set
            {
                this.dpLegendOverlays.L1L2LevelChecked = value;
            }
        }

        public bool NoiseFloorOverlay
        {
            set
            {
                this.dpLegendOverlays.NoiseFloorChecked = value;
            }
        }

        public bool OneStandardDeviationOverlay
        {
            set
            {
                this.dpLegendOverlays.OneStandardDeviationChecked = value;
            }
        }

        public bool TwoStandardDeviationOverlay
        {
            set
            {
                this.dpLegendOverlays.TwoStandardDeviationChecked = value;
            }
        }

        public OaeDataType Id
        {
            get
            {
                return this.id;
            }

            set
            {
                // The field is what CurveId construction uses; the overlays control gets the same
                // value as its own Id.
                this.id = value;
                this.dpLegendOverlays.Id = this.id;
            }
        }
    }
}
