using System.Windows.Input;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// <summary>
    /// Tympanometry graph specfically designed for manual tests view model.
    /// </summary>
    public class ManualTympGraphVM : TympGraphVm
    {
        /// <summary>
        /// Constructor for the manual tympanometry graph view model.
        /// </summary>
        public ManualTympGraphVM() : base(false, true, false, true, "ManualTymp")
        {
            //We don't want to require an update to the marker position after combining a
            // matrix, we want the marker to expand with the graph
            XMin = -601.0;
            // Both limits sit one unit past the outer ticks of -600 and 400, which lets a marker
            // reach those ticks without leaving the range that Thumb_DragDelta allows.
            XMax = 401.0;
            // The tick values are copied into a new DoubleCollection for the axis.
            XAxisTicks = new System.Windows.Media.DoubleCollection(defaultXAxis);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this array is already filled when
        /// the constructor reads it.
        /// </summary>
        private double[] defaultXAxis = new double[] { -600, -400, -200, 0, 200, 400 };

        /// <summary>
        /// notify the Demo ViewModel about the change.
        /// </summary>
        public ICommand ChangePressureCommand
        {
            get { return GetValue<ICommand>("ChangePressureCommand"); }
            set { SetValue("ChangePressureCommand", value); }
        }

        /// <summary>
        /// Manual tymp change button text.  Use the range
        /// </summary>
        public double Pressure
        {
            get { return GetValue<double>("Pressure"); }
            set { SetValue("Pressure", value); }
        }

        /// <summary>
        /// The manual view keeps its fixed ticks and range, so a request to change the pressure
        /// scale does nothing.
        /// </summary>
        public override void SetPressureScale(bool useDefaultPressureScale)
        {

        }
    }
}
