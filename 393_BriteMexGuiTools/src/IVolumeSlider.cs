using System;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.GuiTools
{
	/// <summary>
	/// Interface for the Volume Slider. 
	/// </summary>
	public interface IVolumeSlider
	{
		/// <summary>
		/// Neutral value. Tick drawn at this value if ShowNeutral is true
		/// </summary>
		double NeutralValue { get; set; }
		/// <summary>
		/// Maximum value
		/// </summary>
		double Maximum { get; set; }
		/// <summary>
		/// Minimum value
		/// </summary>
		double Minimum { get; set; }
		/// <summary>
		/// Current value
		/// </summary>
		double Value { get; set; }

		/// <summary>
		/// Increment the current Value by one step, or to Maximum
		/// </summary>
		void IncrementValue();
		/// <summary>
		/// Decrement the current Value by one step, or to Minimum
		/// </summary>
		void DecrementValue();

		/// <summary>
		/// Set the value to NeutralValue when control is released near it.
		/// </summary>
		bool Sticky { get; set; }
		/// <summary>
		/// Continuous mode increment.
		/// </summary>
		double Increment { get; set; }

		/// <summary>
		/// Whether this slider follows the sliders in its follow list.
		/// </summary>
		bool Follow { get; set; }

		/// <summary>
		/// Step size.
		/// </summary>
		double Step { get; set; }

		/// <summary>
		/// Supplies the sliders this one follows when Follow is true; passing an empty array leaves
		/// it nothing to follow.
		/// </summary>
		void SetFollowList(IVolumeSlider[] list);

		/// <summary>
		/// Set all
		/// </summary>
		/// <param name="minVal">Minimum value</param>
		/// <param name="maxVal">Maximum value</param>
		/// <param name="startVal">Start value</param>
		/// <param name="neutralVal">Neutral value</param>
		/// <param name="stepVal">Step size</param>
		/// <param name="isSticky">Whether the slider is sticky</param>
		/// <returns>True if the values were set</returns>
		bool Set(double minVal, double maxVal, double startVal, double neutralVal, double stepVal, bool isSticky);

		/// <summary>
		/// Raised when the value is changed
		/// </summary>
		event EventHandler PositionChange;

		/// <summary>
		/// When true, a tick is drawn at NeutralValue, which should lie between Minimum and Maximum
		/// to be visible.
		/// </summary>
		bool ShowNeutral { get; set; }
	}
}
