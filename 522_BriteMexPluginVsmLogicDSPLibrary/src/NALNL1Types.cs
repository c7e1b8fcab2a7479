using System;

using BriteMex.Diagnostics;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;


namespace BriteMex.Plugin.Vsm.Logic.DSPLibrary
{


	/// <summary>
	/// Event handler for changes to the crossover frequency.
	/// </summary>
	public delegate void CrossoverFrequencyChangedEventHandler(object sender, System.EventArgs e);

	/// <summary>
	/// Event handler for changes to the compression threshold.
	/// </summary>
	public delegate void CompressionThresholdChangedEventHandler(object sender, System.EventArgs e);

	/// <summary>
	/// Event handler for changes to the target gain and compression reats.
	/// </summary>
	public delegate void CompressionRatioAndTargetGainChangedEventHandler(object sender, System.EventArgs e);

	/// <summary>
	/// Event handler for changes to the test frequency.
	/// </summary>
	public delegate void TestFrequencyChangedEventHandler(object sender, System.EventArgs e);



	/// <summary>
	/// The numeric values are passed to the native library, so they must stay fixed.
	/// </summary>
	enum BandWidth 
	{ 	
		BroadBand = 0,	
		NarrowBand = 1
	};

	/// <summary>
	/// These integers are the native selection codes; reordering them changes the type of gain
	/// computed.
	/// </summary>
	enum Selection 
	{ 
		RealEarInsertionGain = 0,
		RealEarAidedGain = 1,
		Coupler2cc = 2,
		EarSimulator = 3
	};

	/// <summary>
	/// Values map onto the native RECD measurement type parameter.
	/// </summary>
	enum RECDType 
	{ 
		Predicted = 0,	
		HA1 = 1,
		HA2 = 2
	};
}
