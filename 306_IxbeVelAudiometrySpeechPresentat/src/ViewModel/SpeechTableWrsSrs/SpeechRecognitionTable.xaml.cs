/*
 * Code-behind for the speech recognition table control; it only loads the XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableWrsSrs
{
	/// <summary>
	/// Interaction logic for SpeechRecognitionTable.xaml
	/// </summary>
	public partial class SpeechRecognitionTable : UserControl
	{
		public SpeechRecognitionTable()
		{
			InitializeComponent();
		}

	}
}
