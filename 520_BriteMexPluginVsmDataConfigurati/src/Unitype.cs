using System;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{				
	/// <summary>
	/// Summary description for FftAverageConverter.
	/// </summary>
	internal class FftAverageConverter : EnumTypeConverter
	{
        public FftAverageConverter()
            : base(typeof(OdsResourceManager))
		{
		}
	}

	/// <summary>
	/// Summary description for FftRateConverter.
	/// </summary>
	internal class FftRateConverter : EnumTypeConverter
	{
        /// <summary>
		/// Default constructor.
		/// </summary>
		public FftRateConverter() : base(typeof (OdsResourceManager))
		{
		}
	}

	internal class OutputSelectionConverter : EnumTypeConverter
	{
        /// <summary>
		/// Default constructor.
		/// </summary>
		public OutputSelectionConverter() : base(typeof (OdsResourceManager))
		{
			// His- and HlsMeasurement does not use OutputSelection.File
			Hide(OutputSelection.File);
		}
	}

	/// <summary>
	/// Summary description for MilliSecondConverter.
	/// </summary>
	public class MilliSecondConverter : UnitTypeConverter
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public MilliSecondConverter() : base (OdsResourceManager.Instance.GetString ("strMilliSecond"))
		{
			// The unit text is read from resources each time a converter is built, which
			// initializes OdsResourceManager on first use.
			Add (OdsResourceManager.Instance.GetString ("strMilliSecond"), 1);
		}
	}

	/// <summary>
	/// Summary description for DecibelConverter.
	/// </summary>
	public class DecibelConverter : UnitTypeConverter
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public DecibelConverter() : base(OdsResourceManager.Instance.GetString ("strDecibel"))
		{
			Add (OdsResourceManager.Instance.GetString ("strDecibel"), 1);
		}
	}

	/// <summary>
	/// Summary description for HertzConverter.
	/// </summary>
	public class HertzConverter : UnitTypeConverter
    {
        public HertzConverter()
            : base(OdsResourceManager.Instance.GetString("strHertz"))
        {
            Add(OdsResourceManager.Instance.GetString("strHertz"), 1);
        }
    }

    /// <summary>
    /// Carries the new view mode and cannot be changed once built.
    /// </summary>
    public class ViewModeChangedEventArgs : EventArgs
    {
        private readonly ViewMode viewMode;

        public ViewModeChangedEventArgs(ViewMode viewMode)
        {
            this.viewMode = viewMode;
        }

        public ViewMode ViewMode
        {
            get { return this.viewMode; }
        }
    }
}
