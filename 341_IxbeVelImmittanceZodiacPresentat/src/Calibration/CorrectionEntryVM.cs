/*
 * Holds one row of the correction table as a Frequency and Correction pair, where NaN means a cell
 * is unset. Setting either value reports the row to the owning LevelMicrophoneCorrectionsVM
 * through EntryChanged. Pressing Enter in a text box first pushes the typed text into the bound
 * property and then calls EntryEnterKeyPressed.
 */
using System.Windows.Controls;
using System.Windows.Input;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration
{
	/// <summary>
	/// View model for level corrections properties
	/// </summary>
    class CorrectionEntryVM:  ViewModelBase
    {

        private readonly LevelMicrophoneCorrectionsVM _parentVM;
        public int Index {get; set;}

		public CorrectionEntryVM(double f, double c, LevelMicrophoneCorrectionsVM parentVM, int index)
		{
			// Both values are set before _parentVM is assigned, so the ?. calls in their setters
			// skip EntryChanged while the row is being built.
			Frequency = f;
			Correction = c;
			_parentVM = parentVM;
            Index = index;

			TextBoxKeyEnterCommand = new DelegateCommand<object>(TextBoxKeyEnterCommandExecute);
		}

		//commands
		public ICommand TextBoxKeyEnterCommand
		{
			get { return GetValue<ICommand>(); }
			private set { SetValue(value); }
		}

		public void TextBoxKeyEnterCommandExecute(object parameter)
		{
			// If user hit return in text box -> method will update binding
			// Get TextBox control and update the binding
			var textBox = parameter as TextBox;

			if (textBox != null)
			{
				var expression = textBox.GetBindingExpression(TextBox.TextProperty);
				if (expression != null)
				{
					// Commits the text to the source now, so the parent sees the new value before
					// it decides whether to add a row.
					expression.UpdateSource();
				}

                // send info to main model
                _parentVM?.EntryEnterKeyPressed(this);
			}	
		}


		public double Frequency
		{
			get { return GetValue<double>(); }
			set { SetValue(value); _parentVM?.EntryChanged(this); }
		}

		public double Correction
		{
			get { return GetValue<double>(); }
			set { SetValue(value); _parentVM?.EntryChanged(this); }
		}

		public bool IsValid
		{
			// A row with exactly one NaN is neither valid nor empty.
			get { return !(double.IsNaN(Frequency) || double.IsNaN(Correction)); }
		}

		public bool IsEmpty
		{
			get { return double.IsNaN(Frequency)  && double.IsNaN(Correction); }
		}

    }
}
