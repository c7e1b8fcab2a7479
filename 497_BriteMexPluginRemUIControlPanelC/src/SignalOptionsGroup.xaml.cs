/*
 * Displays the current signal's name, level and elapsed duration as three bound text properties,
 * and adds the units when a value is set. Show fills in all three values or just the duration, and
 * Clear blanks them. GetTimeSpanString turns a TimeSpan into minutes-and-seconds text, which the
 * DurationTime setter then suffixes with the seconds unit. ForeColor recolors the three labels
 * together.
 */
using System;
using BriteMex.MeasureControl;
using System.Windows;
using System.Windows.Media;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
    /// <summary>
    /// Interaction logic for SignalOptionsGroup.xaml
    /// </summary>
    public partial class SignalOptionsGroup : BriteMex.MeasureControl.MeasureControl
    {
        #region Data
        bool visible;
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Each text property is registered with an empty default, so the labels start blank; the
        /// CLR wrappers below add the unit suffix before storing.
        /// </summary>
        public static readonly DependencyProperty LevelProperty = DependencyProperty.Register
            (
                "Level",
                typeof(string),
                typeof(SignalOptionsGroup),
                new UIPropertyMetadata(string.Empty)
            );

        public static readonly DependencyProperty SignalTypeProperty = DependencyProperty.Register
            (
                "SignalType",
                typeof(string),
                typeof(SignalOptionsGroup),
                new UIPropertyMetadata(string.Empty)
            );

        public static readonly DependencyProperty DurationTimeProperty = DependencyProperty.Register
            (
                "DurationTime",
                typeof(string),
                typeof(SignalOptionsGroup),
                new UIPropertyMetadata(string.Empty)
            );
        #endregion

        #region Constructors
        public SignalOptionsGroup()
        {
            InitializeComponent();

            DataContext = this;
        }
		#endregion

		#region Functions
		/// <summary>
		/// Level and duration go through their setters, so pass the bare level and a raw TimeSpan;
		/// for example, level "65" is stored as "65 dB".
		/// </summary>
		public void Show(string SignalName, string Level, TimeSpan duration)
        {
            this.SignalType = SignalName;
            this.Level = Level;
			this.DurationTime = GetTimeSpanString(duration);
        }
        /// <summary>
        /// Updates only the duration, leaving the signal name and level as last shown.
        /// </summary>
        public void Show(TimeSpan duration)
        {
			DurationTime = GetTimeSpanString( duration );
        }
        /// <summary>
        /// Empty strings skip the unit suffixes in the setters, so all three labels become truly
        /// blank.
        /// </summary>
        public void Clear()
        {
            this.SignalType = "";
            this.Level = "";
            this.DurationTime = "";
        }
		/// <summary>
		/// Builds the text as an optional hours part, then mm, then ss, joined by the current
		/// culture's time separator, and rounds half a second or more upward. For example,
		/// 1:05:07.600 rounds to 1:05:08 and gives "1:05:08" with a colon separator, while
		/// 0:03:04.200 gives "03:04" because zero hours are left out.
		/// </summary>
		public string GetTimeSpanString( TimeSpan ts )
		{
			string DurTime = "";
			string TimeSeparator = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;

			// test if measurement stop is Off
			if(ts.Seconds == -1)
			{
				return DurTime; // empty string
			}

			// Round if milliseconds is above 500
			if(ts.Milliseconds >= 500)
			{
				// Adding a whole second through TimeSpan carries into minutes and hours, so
				// 0:00:59.700 becomes 0:01:00 and prints "01:00".
				ts = ts.Add(new TimeSpan(0, 0, 1)); // adds one second
			}

			int hours = ts.Hours;
			int minutes = ts.Minutes;
			int seconds = ts.Seconds;

			if(hours > 0)
			{
				DurTime += hours.ToString() ;
				DurTime += TimeSeparator ;
			}
			if(minutes < 10)
			{
				DurTime += "0";
			}
			DurTime += minutes.ToString();
			DurTime += TimeSeparator;

			if(seconds < 10)
			{
				DurTime += "0";
			}
			DurTime += seconds.ToString();
			return DurTime;
		}
		#endregion

		#region Properties
		public bool Visible
        {
            get
            {
                if (this.Visibility == System.Windows.Visibility.Hidden || this.Visibility == System.Windows.Visibility.Collapsed)
                    return false;

                if (this.Visibility == System.Windows.Visibility.Visible)
                    return true;

                // just to be safe, have a return statement here
                return false;
            }
            set
            {
                // the only reason that visible is an exposed property is so we can test what visibility was last set to
                this.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                visible = value;
            }
        }
        public Brush ForeColor
        {
            get
            {
                // Reads only the signal name label; the setter keeps all three labels on the same
                // brush.
                return lblSignalName.Foreground;
            }
            set
            {
                lblSignalName.Foreground = value;
                lblLevel.Foreground = value;
                lblDuration.Foreground = value;
            }
        }
        public string Level
        {
            get
            {
                return (string)this.GetValue(LevelProperty);
            }
            set
            {
                // The getter returns the suffixed text, so writing a value read from the getter
                // back in would append a second " dB"; an empty value stays empty.
                string str = value != string.Empty ? string.Format("{0} dB", value) : string.Empty;
                this.SetValue(LevelProperty, str);
            }
        }
        public string SignalType
        {
            get
            {
                return (string)this.GetValue(SignalTypeProperty);
            }
            set
            {
                this.SetValue(SignalTypeProperty, value);
            }
        }
        public string DurationTime
        {
            get
            {
                return (string)this.GetValue(DurationTimeProperty);
            }
            set
            {
                // Follows the same pattern as Level with an " s" suffix, so a GetTimeSpanString
                // result of "03:04" is stored as "03:04 s".
                string str = value != string.Empty ? string.Format("{0} s", value) : string.Empty;
                this.SetValue(DurationTimeProperty, str);
            }
        }
        #endregion
    }
}
