using System;
using System.Windows;
using System.Windows.Controls;
using BriteMex.GuiTools.WpfControls;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;


namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// Interaction logic for FrequencyUserControl.xaml
    /// </summary>
    public partial class FrequencyUserControl : MeasureControl.MeasureControl
    {

        #region Constants (2) 

        /// <summary>
        /// Start and end frequencies must lie within 500 to 10000 inclusive, with the start
        /// strictly below the end.
        /// </summary>
        const int minimumFrequency = 500;
        const int maximumFrequency = 10000;

        #endregion Constants 

        #region Dependency Properties (6) 

        public static readonly DependencyProperty RegularExpressionProperty = DependencyProperty.Register("RegularExpression", typeof(string),
            typeof(FrequencyUserControl), new UIPropertyMetadata(null));

        public static readonly DependencyProperty StartFrequencyProperty = DependencyProperty.Register("StartFrequency", typeof(double), typeof(FrequencyUserControl),
            new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty StartFrequencyAcceptedProperty = DependencyProperty.Register("StartFrequencyAccepted", typeof(bool), typeof(FrequencyUserControl),
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty EndFrequencyProperty = DependencyProperty.Register("EndFrequency", typeof(double), typeof(FrequencyUserControl),
            new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty EndFrequencyAcceptedProperty = DependencyProperty.Register("EndFrequencyAccepted", typeof(bool), typeof(FrequencyUserControl),
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty PointPerOctaveProperty = DependencyProperty.Register("PointPerOctave", typeof(PointsPerOctave), typeof(FrequencyUserControl),
            new UIPropertyMetadata(PointsPerOctave.Fr_3));

        public static readonly DependencyProperty F2F1RatioProperty = DependencyProperty.Register("F2F1Ratio", typeof(Double), typeof(FrequencyUserControl),
            new UIPropertyMetadata(0.0));

        #endregion DependencyProeprties

        #region Constructors (1) 

        public FrequencyUserControl()
        {
            InitializeComponent();

            // Accepts only digits and minus signs; the TextChanged checks still parse the text
            // separately.
            RegularExpression = "^[0-9\\-]+$";
            Init();
        }

        #endregion Constructors 

        #region Properties (20) 

        /// <summary>
        /// Refreshes the Start and End Frequency displayed in the popup when user selects a point on the Dp-Gram
        /// </summary>
        /// <param name="startFreq"></param>
        /// <param name="endFreq"></param>
        public void RefreshValues(double startFreq, double endFreq)
        {
           StartFrequency=startFreq ;
           EndFrequency=endFreq ;
           // Pushes the new values into the text boxes at once, which raises TextChanged and
           // re-runs the accept checks.
           startFrequencyTextbox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
           endFrequencyTextbox.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
        }

        /// <summary>
        /// RegularExpression property - Regular Expression for allowed string input or textbox.
        /// </summary>
        public string RegularExpression
        {
            get { return (string)GetValue(RegularExpressionProperty); }
            set { SetValue(RegularExpressionProperty, value); }
        }

        /// <summary>
        /// StartFrequency property - Holds the value for the Start Frequency of a measurement. 
        /// </summary>
        public double StartFrequency
        {
            get { return (double)GetValue(StartFrequencyProperty); }
            set { SetValue(StartFrequencyProperty, value); }
        }

        /// <summary>
        /// StartFrequencyAccepted property - Checks if the startfrequency is in the allowed range.
        /// </summary>
        public bool StartFrequencyAccepted
        {
            get { return (bool)GetValue(StartFrequencyAcceptedProperty); }
            set { SetValue(StartFrequencyAcceptedProperty, value); }
        }

        /// <summary>
        /// EndFrequency property - Holds the value for the End Frequency of a measurement. 
        /// </summary>
        public double EndFrequency
        {
            get { return (double)GetValue(EndFrequencyProperty); }
            set { SetValue(EndFrequencyProperty, value); }
        }

        /// <summary>
        /// EndFrequencyAccepted property - Checks if the Endfrequency is in the allowed range.
        /// </summary>
        public bool EndFrequencyAccepted
        {
            get { return (bool)GetValue(EndFrequencyAcceptedProperty); }
            set { SetValue(EndFrequencyAcceptedProperty, value); }
        }

        /// <summary>
        /// Pointperoctave property - Holds the value for Point per octave.
        /// </summary>
        public PointsPerOctave PointPerOctave
        {
            get { return (PointsPerOctave)GetValue(PointPerOctaveProperty); }
            set { SetValue(PointPerOctaveProperty, value); }
        }

        /// <summary>
        /// F2F1Ratio property - Holds the value for F2/F1 Ratio.
        /// </summary>
        public Double F2F1Ratio
        {
            get { return (Double)GetValue(F2F1RatioProperty); }
            set { SetValue(F2F1RatioProperty, value); }
        }

        /// <summary>
        /// Returns true if the user has entered good values for the Start and End frequency.
        /// </summary>
        public bool Validated { get { return EndFrequencyAccepted && StartFrequencyAccepted; } }

        #endregion Properties 

        #region Methods (3) 

        // Private Methods (3) 

        private void Init()
        {
            //Databinding
            this.DataContext = this;

            InitPointsPerOctaveComboBox();

        }

        private void InitPointsPerOctaveComboBox()
        {
            // Fills the items in enum declaration order, leaving out Unknown.
            foreach (object type in System.Enum.GetValues(typeof(PointsPerOctave)))
            {
                if ((PointsPerOctave)type != PointsPerOctave.Unknown)//Don't add item presenting 'PointsPerOctave.Unknown'.
                    pointsPerOctaveComboBox.Items.Add(type);
            }
        }

        /// <summary>
        /// Non-integer or empty text rejects the start; it is compared to the bound EndFrequency,
        /// so changing the end does not re-check an already accepted start.
        /// </summary>
        private void startFrequencyTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
                int startFrequency;
                if (int.TryParse(((WatermarkTextBox)sender).Text, out startFrequency))
                {
                    if (startFrequency >= minimumFrequency && startFrequency <= maximumFrequency && startFrequency < EndFrequency)
                    {
                        StartFrequencyAccepted = true;
                    }
                    else
                    {
                        StartFrequencyAccepted = false;
                    }
                }
                else
                {
                    StartFrequencyAccepted = false;
                }
        }

        /// <summary>
        /// Same rule for the end: 500 to 10000 and above StartFrequency, for example start 1000
        /// accepts any end from 1001 to 10000.
        /// </summary>
        private void endFrequencyTextbox_TextChanged(object sender, TextChangedEventArgs e)
        {
                int endFrequency ;
                if (int.TryParse(((WatermarkTextBox)sender).Text, out endFrequency))
                {
                    if (endFrequency >= minimumFrequency && endFrequency <= maximumFrequency && endFrequency > StartFrequency)
                    {
                        EndFrequencyAccepted = true;
                    }
                    else
                    {
                        EndFrequencyAccepted = false;
                    }
                }
                else
                {
                    EndFrequencyAccepted = false;
                }
        }
        #endregion Methods 

    }
}
