/*
 * A lazily created single instance hands out colors from a fixed seven-color palette. It keeps two
 * independent cursors, one for frequency curves and one for I/O curves. Passing the current color
 * moves that cursor to just after the color, and Reset rewinds both cursors.
 */
using System.Windows.Media;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	public class FreeStyleColorStyle
	{
		private static object mutex = new object();

		private static FreeStyleColorStyle instance;
		public static FreeStyleColorStyle Instance
		{
			get
			{
				// The lock makes sure concurrent first accesses create only one instance.
				lock( mutex )
				{
					if( instance == null )
						instance = new FreeStyleColorStyle();
				}
				return instance;
			}
		}

		private FreeStyleColorStyle()
		{
		}

		private Color[] niceColors = new Color[] { Colors.Red, Colors.Blue, Colors.Green, Colors.DarkOrchid, Colors.DarkCyan, Colors.DarkOrange, Colors.Navy };

		public Color GetNextFreqColor( Color colorNow )
		{
			for( int ii = 0; ii < niceColors.Length; ii++ )
			{
				if( colorNow.Equals( niceColors[ii] ) )
				{
					// Example: colorNow is Blue (index 1), so the cursor becomes 2 and the next
					// call returns Green. For Navy (index 6) the cursor becomes 7, and 7 % 7
					// returns Red. A color outside the palette leaves the cursor unchanged.
					freqColorIndex = ii + 1;
					break;
				}
			}

			return GetNextFreqColor();
		}
		public Color GetNextIoColor( Color colorNow )
		{
			for( int ii = 0; ii < niceColors.Length; ii++ )
			{
				if( colorNow.Equals( niceColors[ii] ) )
				{
					ioColorIndex = ii + 1;
					break;
				}
			}

			return GetNextIoColor();
		}

		private int freqColorIndex;
		private int ioColorIndex;

		public Color GetNextFreqColor()
		{
			// The cursor is read and then incremented, and the modulo wraps it around the palette.
			return niceColors[freqColorIndex++ % niceColors.Length];
		}

		public Color GetNextIoColor()
		{
			return niceColors[ioColorIndex++ % niceColors.Length];
		}

		public void Reset()
		{
			freqColorIndex = 0;
			ioColorIndex = 0;
		}
	}
}
