using System;

using BriteMex.Data.Audiogram.AudCommon;

// All the interfaces and class used for options and configurations saving and loading
namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Display options for the lip-reading test.
	/// </summary>
	public interface ILipReadViewOptions : IBaseViewOptions, IBaseOptions, ICloneable
	{
		bool DisplayVideo { get; set; }
		LipReadTrailer Trailer { get; set; }
	}
}
