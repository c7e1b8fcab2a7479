/*
 * Shows the stored measurement conditions of one evaluation cell inside the popup opened by
 * TinnitusEvaluation and lets the user clear that cell. Update records the ear and field and fills
 * the labels. Delete, Close and moving the mouse off the control all close the parent popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BriteMex.Plugin.Aud.Logic;
using NorsaVel.BinarySerializer;

using WpfCtrlLib = BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.UI
{
    // Inside the namespace: the outer namespace BriteMex.Plugin would be found before a file-level alias.
    using Plugin = BriteMex.Plugin.Aud;

    public partial class TinnitusEvaluationMeasCond : WpfCtrlLib.MeasureControl
    {

        private TinnitusEar ear;
        private TinnitusEvalField field;

        public TinnitusEvaluationMeasCond()
        {
            InitializeComponent();
        }

        public void Update(Plugin.TinnitusMeasCond meascond, TinnitusEar ear, TinnitusEvalField field)
        {
            this.ear = ear;
            this.field = field;

            if (meascond != null)
            {
                transducerLabel.Content = EnumTypeConverter.ConvertToString(meascond.Transducer);
                signalLabel.Content = EnumTypeConverter.ConvertToString(meascond.Signal);
                // The level is shown rounded to whole decibels, for example 42.6 becomes "43 dB
                // HL".
                levelLabel.Content = meascond.Level_dB.ToString("F0") + " dB HL";
                // For a Noise signal, the frequency label is left empty.
                frequencyLabel.Content = meascond.Signal != Signal.Noise ? meascond.Frequency.ToString() + " Hz" : "";
                routingLabel.Content = EnumTypeConverter.ConvertToString(meascond.Routing);
                deleteButton.IsEnabled = true;
            }else{
                // Without a stored condition, delete is enabled only for residual inhibition,
                // which can also be entered by hand in the grid.
                deleteButton.IsEnabled = field == TinnitusEvalField.ResidualInhibition;
            }

        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Writes null for the recorded ear and field, the same call the grid's Delete list
            // item makes.
            TinnitusDataHandler.Instance.NewEvaluationEntry(this.ear, this.field, null);
            close();
        }

        private void close()
        {
            // The control closes only when its parent is a Popup; otherwise these handlers change
            // nothing.
            if (this.Parent is System.Windows.Controls.Primitives.Popup)
                (this.Parent as System.Windows.Controls.Primitives.Popup).IsOpen = false;
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            close();
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            close();
        }

    }
}
