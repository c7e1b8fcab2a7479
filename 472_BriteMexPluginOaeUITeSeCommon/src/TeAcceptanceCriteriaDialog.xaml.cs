using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using BriteMex.MeasureControl;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// Interaction logic for TeAcceptanceCriteriaDialog.xaml
    /// The Dialog itself is mainly a container for the TeAcceptanceCriteriaControl. It is important to display the right header string. The remaining size is
    /// controlled by the TeAcceptanceCriteriaControl
    /// </summary>
    public partial class TeAcceptanceCriteriaDialog : MeasureWindow
    {
        /// <summary>
        /// Current Index ( TE-3Hz Band 1 )
        /// </summary>
        private int index;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TeAcceptanceCriteriaDialog()
        {
            InitializeComponent();
            this.DataContext = this;

            // For Exiting with ESC
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, CloseDialogExecuted));
            this.InputBindings.Add(new KeyBinding(ApplicationCommands.Close, new KeyGesture(Key.Escape)));
        }

        /// <summary>
        /// Initilaize the view with initiail values
        /// </summary>
        /// <param name="index">Index position</param>
        /// <param name="acceptanceCriteria">Acceptance Criteria</param>
        public void Initialize(int index, TeAcceptanceCriteria acceptanceCriteria)
        {
            // The stored index is one-based: a caller passing 0 gets Index 1. The Index setter
            // stores its value without this shift.
            this.index = index + 1;
            // The control edits a clone, so the caller's criteria stay unchanged until it reads
            // TeAcceptanceCriteria after OK.
            this.teAcceptanceControl.Initialize(acceptanceCriteria);
        }

        /// <summary>
        /// Index of criteria to display. Currently not used but for future designs
        /// </summary>
        public int Index
        { 
            get { return this.index; }
            set { this.index = value; }
        }

        /// <summary>
        /// The Resulting AcceptanceCriteria object
        /// </summary>
        public TeAcceptanceCriteria TeAcceptanceCriteria
        {
            // This returns the edited clone whatever the DialogResult; callers should check for
            // true before using it.
            get { return this.teAcceptanceControl.AcceptanceCriteria; }
        }

        /// <summary>
        /// Ok button click handler
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog already closes it; the
            // following Close is redundant there.
            this.DialogResult = true;
           this.Close();
        }

        /// <summary>
        /// Cancel button click handler
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Support for Close with Escape
        /// </summary>
        /// <param name="sender">unused</param>
        /// <param name="e">unused</param>
        public void CloseDialogExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            // Escape is handled as Cancel, so the edited clone is not meant to be applied.
            this.DialogResult = false;
            this.Close();
        }
    }
}
