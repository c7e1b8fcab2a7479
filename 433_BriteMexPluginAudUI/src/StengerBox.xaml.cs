/*
 * Code-behind for a WPF control that shows a Stenger speech result. UpdateView copies the
 * measurement's StengerSpeech into the Value dependency property, and pressing any mouse button on
 * the value label raises Command with the Stenger command name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Interaction logic for StengerBox.xaml
    /// </summary>
    public partial class StengerBox
    {
        /// <summary>
        /// Starts with an empty handler, so FireCommand can invoke Command with no subscribers
        /// without a null check.
        /// </summary>
        public event CommandEventHandler Command = (a, b) => { };
        
        public StengerBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public StengerResult Value
        {
            get => (StengerResult)GetValue(ValueProperty); 
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Registered without metadata, so Value defaults to null until UpdateView or a binding
        /// sets it.
        /// </summary>
        private static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(StengerResult), typeof(StengerBox));

        private void FireCommand()
        {
            var args = new CommandEventArgs(ReflectedCommandNames.StengerCommand);
            Command(this, args);
        }

        /// <summary>
        /// Fires for any mouse button, not just the left one.
        /// </summary>
        private void ValueLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FireCommand();
        }

        internal void UpdateView(Logic.IAudioMeasurement audiogram)
        {
            Value = audiogram.StengerSpeech;
        }
    }
}
