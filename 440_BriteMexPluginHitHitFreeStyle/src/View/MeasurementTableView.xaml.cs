namespace BriteMex.Plugin.Hit.HitFreeStyle.View
{
    using System.Windows.Controls;
    using BriteMex.Plugin.Hit.HitFreeStyle.ViewModel;

    /// <summary>
    /// The free-style measurement table; HitFreeStyleTm hands its ViewModel to FreestyleModel,
    /// which fills the rows and their commands.
    /// </summary>
    public partial class MeasurementTableView : UserControl
    {
        public MeasurementTableView()
        {
            InitializeComponent();
            ViewModel = new MeasurementTableVM();
            DataContext = ViewModel;
        }

        public MeasurementTableVM ViewModel { get; private set; }
    }
}
