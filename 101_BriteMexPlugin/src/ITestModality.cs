/*
 * Defines the contract a test modality fulfils: WinForms view, menu, toolbar and control panel,
 * plus ear state, key forwarding and yes/no answers to questions.
 */
using System.Windows.Forms;
namespace BriteMex.Plugin
{
	#region ITestModalityUI
	public interface ITestModalityUI : IPrintable
	{
		/// <summary>Return Noah3TestPage per default. If null the Plugin has no user interface.</summary>
		Control FormView { get; }
		Menu Menu { get; }
		ToolStrip ToolBar { get; }
		Control ControlPanel { get; }
	}
	#endregion

	#region ITestModality
	public interface ITestModality : ITestModalityUI, IPrintable, IConfigurable, IViewOptions, IMeasurementSettings
	{
		ConnectionStates ValidConnectionStates { get; }
		EarStates ValidEarStates { get; }
		EarStates EarState { get; set; }
		/// <summary>
		/// Passed by ref so an implementation can replace the arguments the caller reads
		/// afterwards.
		/// </summary>
		void KeyDown(ref ExtKeyEventArgs e);
		void KeyUp(ref ExtKeyEventArgs e);
		bool Active { get; set; }
		bool IsControlPanelSupported { get; }
		YesNo AnswerQuestion(Question question);
	}
	#endregion
}
