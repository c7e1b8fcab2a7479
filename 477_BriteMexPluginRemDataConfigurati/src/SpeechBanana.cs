namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// BaseCurve used in the Speech Banana calculations are used when determining the location of a Point On Screen.
	/// Since the speech banana and audiometry is positioned on the same location, 
	/// the basecurve is based on the point's frequencies and levels in an upside down fashion.
	/// </summary>
	public class SpeechBanana : BaseCurve
	{
		#region Construct

		/// <summary>
		/// Pass true to fill the default outline. The parameterless constructor leaves it empty for
		/// deserialisation.
		/// </summary>
		public SpeechBanana(bool useDefault)
		{
			Construct(useDefault);
		}

		public SpeechBanana()
		{
			// required for Xml Serialization
			Construct(false);
		}

		private void Construct(bool useDefault)
		{
			if (useDefault)
			{
				// Order matters: the points trace the upper edge from 250 to 6000 Hz, then return
				// along the lower edge, closing the shape.
				List.Add(new Point(250, 100));
				List.Add(new Point(500, 200));
				List.Add(new Point(4000, 175));
				List.Add(new Point(6000, 100));
				List.Add(new Point(6000, 400));
				List.Add(new Point(4000, 475));
				List.Add(new Point(500, 500));
				List.Add(new Point(250, 400));
			}
		}
		#endregion
	}
}
