/*
 * Stores a frequency and level pair that SpeechBanana uses for its curve points. The XML
 * attributes put Frequency and Level in the empty namespace and leave out Deletable and Visible.
 */
using System;
using System.Xml.Serialization;

using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Point class for Speech Banana.
	/// </summary>
	[XmlType(Namespace = "BriteMex.Plugin.Rem.Data.Configuration.ReadOnly")]
	public class Point : ITonePoint
	{
		/// <summary>
		/// Both values default to -32767 when the parameterless constructor is used. The
		/// two-argument constructor or the setters replace them.
		/// </summary>
		private int frequency = -32767;
		private int level = -32767;

		public Point()
		{
		}

		public Point(int frequency, int level)
		{
			this.frequency = frequency;
			this.level = level;
		}

		#region ITonePoint Members
		[XmlElement(Namespace="")]
		public int Frequency
		{
			get
			{
				return frequency;
			}
			set
			{
				frequency = value;
			}
		}
		[XmlElement(Namespace = "")]
		public int Level
		{
			get
			{
				return level;
			}
			set
			{
				level = value;
			}
		}
		/// <summary>
		/// This always returns false and ignores writes. Visible below works the same way, so
		/// BaseCurve's AnyVisiblePoints is false for any curve made only of these points.
		/// </summary>
		[XmlIgnore]
		public bool Deletable
		{
			get
			{
				return false;
			}
			set
			{
				// do Nothing
			}
		}
		[XmlIgnore]
		public bool Visible
		{
			get
			{
				return false;
			}
			set
			{
				// do Nothing
			}
		}

		/// <summary>
		/// Both explicit interface members throw NotImplementedException when read through
		/// ITonePoint.
		/// </summary>
		int ITonePoint.MaskingLevel
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		bool ITonePoint.NoResponse
		{
			get
			{
				throw new NotImplementedException();
			}
		}
		#endregion
	}
}
