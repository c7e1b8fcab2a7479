using System.ComponentModel;
using System.Windows.Media;
using BriteMex.Plugin.Hit.Common;

namespace BriteMex.Plugin.Hit.HitFreeStyle.ViewModel
{
    /// <summary>
    /// One row of the free-style measurement table: a setup of the ear's free-style list, with
    /// what the row shows and the commands of its buttons. FreestyleModel fills the row and stores
    /// the user's changes of IncludeInSequence, CurveVisible, ShowAsGain, Comment and CouplerType
    /// when PropertyChanged reports them.
    /// </summary>
    public class MeasurementEntry : INotifyPropertyChanged
    {
        private int index;
        private int uniqueId;
        private bool includeInSequence;
        private bool showAsGain;
        private bool showAsGainVisible;
        private string description;
        private string descriptionLong;
        private Brush curveBrush;
        private bool curveVisible;
        private bool curveHasData;
        private bool isPinned;
        private string comment;
        private Coupler couplerType;
        private bool isTestRunning;
        private string derivedValue;
        private bool isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Index { get { return index; } set { Set(ref index, value, "Index"); } }

        public int UniqueId { get { return uniqueId; } set { Set(ref uniqueId, value, "UniqueId"); } }

        public bool IncludeInSequence { get { return includeInSequence; } set { Set(ref includeInSequence, value, "IncludeInSequence"); } }

        public bool ShowAsGain { get { return showAsGain; } set { Set(ref showAsGain, value, "ShowAsGain"); } }

        public bool ShowAsGainVisible { get { return showAsGainVisible; } set { Set(ref showAsGainVisible, value, "ShowAsGainVisible"); } }

        public string Description { get { return description; } set { Set(ref description, value, "Description"); } }

        public string DescriptionLong { get { return descriptionLong; } set { Set(ref descriptionLong, value, "DescriptionLong"); } }

        public Brush CurveBrush { get { return curveBrush; } set { Set(ref curveBrush, value, "CurveBrush"); } }

        public bool CurveVisible { get { return curveVisible; } set { Set(ref curveVisible, value, "CurveVisible"); } }

        public bool CurveHasData { get { return curveHasData; } set { Set(ref curveHasData, value, "CurveHasData"); } }

        public bool IsPinned { get { return isPinned; } set { Set(ref isPinned, value, "IsPinned"); } }

        public string Comment { get { return comment; } set { Set(ref comment, value, "Comment"); } }

        public Coupler CouplerType { get { return couplerType; } set { Set(ref couplerType, value, "CouplerType"); } }

        public bool IsTestRunning { get { return isTestRunning; } set { Set(ref isTestRunning, value, "IsTestRunning"); } }

        public string DerivedValue { get { return derivedValue; } set { Set(ref derivedValue, value, "DerivedValue"); } }

        public bool IsSelected { get { return isSelected; } set { Set(ref isSelected, value, "IsSelected"); } }

        public System.Windows.Input.ICommand StartMeasurement { get; set; }

        public System.Windows.Input.ICommand DeleteCurve { get; set; }

        public System.Windows.Input.ICommand MoveUp { get; set; }

        public System.Windows.Input.ICommand MoveDown { get; set; }

        public System.Windows.Input.ICommand CopyToClipboard { get; set; }

        public System.Windows.Input.ICommand ChangePinning { get; set; }

        public System.Windows.Input.ICommand EditColor { get; set; }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
                return;
            field = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
