/*
 * Code-behind for a measure control: it loads the XAML layout, then fills fixed captions for six
 * question labels, five column headers numbered 1 to 5 and seven color numbers 0 to 6.
 */
using System.Windows.Controls;
using BriteMex.MeasureControl;

namespace BriteMex.Questionnaires.CTEQuestionnaire.View
{
    /// <summary>
    /// Interaction logic for CTEQuestionnaire.xaml
    /// </summary>
    public partial class CTEQuestionnaire : MeasureControl.MeasureControl {

        public CTEQuestionnaire()
        {
            InitializeComponent();
            // SetTexts must come after InitializeComponent, because the named labels are created
            // only when the XAML is loaded.
            SetTexts(); 
        }

        private void SetTexts()
        {
            Q1Label.Content = @"Q1";
            Q2Label.Content = @"Q2";
            Q3Label.Content = @"Q3";
            Q4Label.Content = @"Q4";
            Q5Label.Content = @"Q5";
            Q6Label.Content = @"Q6";

            Header1.Content = "1";
            Header2.Content = "2";
            Header3.Content = "3";
            Header4.Content = "4";
            Header5.Content = "5";

            ColorNumber0.Content = "0";
            ColorNumber1.Content = "1";
            ColorNumber2.Content = "2";
            ColorNumber3.Content = "3";
            ColorNumber4.Content = "4";
            ColorNumber5.Content = "5";
            ColorNumber6.Content = "6";
        }
    }
}
