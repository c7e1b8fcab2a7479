/*
 * Holds one legend row: a name plus symbol cells for the left, right and binaural ears and for
 * masked left and right, each stored through SetValue.
 */
using NorsaVel.WpfMvvm;


namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramLegend
{
    public class ToneAudiogramLegendViewModel : ViewModelBase, IToneAudiogramLegendVM
	{
		#region Public Properties

		public string Name
		{
			get { return GetValue<string>( "Name" ); }
			set { SetValue( "Name", value ); }
		}

		/// <summary>
		/// Any cell may be null when no symbol applies, and the view should show that column empty.
		/// </summary>
		public LegendViewModel Left
		{
			get { return GetValue<LegendViewModel>( "Left" ); }
			set { SetValue( "Left", value ); }
		}

		public LegendViewModel Binaural
		{
			get { return GetValue<LegendViewModel>( "Binaural" ); }
			set { SetValue( "Binaural", value ); }
		}

		public LegendViewModel Right
		{
			get { return GetValue<LegendViewModel>( "Right" ); }
			set { SetValue( "Right", value ); }
		}

		/// <summary>
		/// Set to null for rows that have no masked symbol, such as MCL, UCL and NR.
		/// </summary>
		public LegendViewModel MaskedLeft
		{
			get { return GetValue<LegendViewModel>( "MaskedLeft" ); }
			set { SetValue( "MaskedLeft", value ); }
		}

		public LegendViewModel MaskedRight
		{
			get { return GetValue<LegendViewModel>( "MaskedRight" ); }
			set { SetValue( "MaskedRight", value ); }
		}

		#endregion
	}
}
