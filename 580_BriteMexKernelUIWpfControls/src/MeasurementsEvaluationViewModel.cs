using System.Collections.Generic;
using System.Windows.Controls;

namespace BriteMex.Kernel.UI.WpfControls
{
    /// <summary>
    /// The plug-ins' evaluation of the measurements being saved, and the comment the user adds.
    /// </summary>
    public class MeasurementsEvaluationViewModel : DialogViewModelBase
    {
        private string comments;
        private string headerText = string.Empty;

        public List<UserControl> Controls { get; set; }

        public string HeaderText
        {
            get { return headerText; }
            set { headerText = value; OnPropertyChanged("HeaderText"); }
        }

        public string Comments
        {
            get { return comments; }
            set { comments = value; OnPropertyChanged("Comments"); }
        }
    }
}
