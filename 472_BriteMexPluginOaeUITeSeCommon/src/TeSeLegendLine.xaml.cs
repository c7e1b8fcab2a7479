using System;
using System.Windows.Input;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// Interaction logic for TeSeLegendLine.xaml: one line of the TE/SE legend (as the DP legend line),
    /// showing a TeSeLegendLineProperties.
    /// </summary>
    public partial class TeSeLegendLine : BriteMex.MeasureControl.MeasureControl
    {
        /// <summary>
        /// Raised on a left click with the line's CurveId and true.
        /// </summary>
        public event EventHandler<EventArgs<int, bool>> CheckedChanged;

        /// <summary>
        /// Raised on a left click with the line's CurveId.
        /// </summary>
        public event EventHandler<EventArgs<int>> CurveSelected;

        /// <summary>
        /// Raised by the line's context menu with the command and this line's curve id.
        /// </summary>
        public event EventHandler<EventArgs<CommandDescriptor>> CurveCommandChangedEvent;

        private Ear ear;

        private int curveId;

        public TeSeLegendLine()
        {
            InitializeComponent();
            this.CommandBindings.Add(new CommandBinding(this.deleteCurveMenuItem.Command, this.ExecuteLegendCommands, (s, e) => e.CanExecute = true));
        }

        /// <summary>
        /// Saves the ear and curve id that the line's commands carry.
        /// </summary>
        public void Initialize(Ear ear, int curveId)
        {
            this.ear = ear;
            this.curveId = curveId;
        }

        private void gridLegendLine_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button selects, so a right click opens the menu without selecting.
            if (e.ChangedButton != MouseButton.Left)
                return;

            var properties = this.DataContext as TeSeLegendLineProperties;
            if (properties == null)
                return;

            if (CheckedChanged != null)
            {
                CheckedChanged(this, new EventArgs<int, bool>(properties.CurveId, true));
                e.Handled = true;
            }
            if (CurveSelected != null)
            {
                CurveSelected(this, new EventArgs<int>(properties.CurveId));
                e.Handled = true;
            }
        }

        private void ExecuteLegendCommands(object sender, ExecutedRoutedEventArgs e)
        {
            if (CurveCommandChangedEvent != null)
                CurveCommandChangedEvent(this, new EventArgs<CommandDescriptor>(new CommandDescriptor((CommandId)e.Parameter, curveId)));
        }
    }

    /// <summary>
    /// The routed command every TE/SE legend menu item uses; the CommandId parameter tells them apart.
    /// </summary>
    public class TeSeLegendCommands
    {
        public static RoutedUICommand LegendCommand { get; private set; }

        static TeSeLegendCommands()
        {
            LegendCommand = new RoutedUICommand(String.Empty, "LegendCommand", typeof(TeSeLegendCommands));
        }
    }
}
