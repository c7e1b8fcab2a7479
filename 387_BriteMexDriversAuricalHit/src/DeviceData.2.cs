/*
 * Carries one item from the device handler to its listeners. DeviceDataType tells which optional
 * fields the producer filled, and the rest stay null. For example, an FftData item holds the raw
 * FftData, both channel spectra in Values2 and the IsoR series as an int in DeviIsoR. ToDescString
 * turns an item into short text.
 */
using System;
using System.Collections.Generic;
using BriteMex.SoundCardIO;

namespace BriteMex.Drivers.AuricalHit
{
	/// <summary>
	/// Device data types.
	/// </summary>
	public enum DeviceDataType
	{
		DeviceStatus, InputOutputPoint, FrequencyPoint, FrequencyPointCollection, DistortionPoint, 
		Value, SweepAvgValue, FftData, Values,
		// names the HIT logic (442) uses
		HitInputOutputResponse = InputOutputPoint, HarmonicDistortions = DistortionPoint, SingleValue = Value,
		/// <summary>
		/// Aliased names share values, so Enum.ToString on such a value may print either name; .NET
		/// does not define which.
		/// </summary>
		FrequencyResponse = Values, MeasurementDone = SweepAvgValue, FftSpectrum = FftData, FrequencyCurve = FrequencyPointCollection
	};

	[Serializable]
	public class DeviceData
	{
		// Ctor
		public DeviceData(DeviceDataType dataType, DeviceStatus? status = null, 
            Exception failedException = null, 
			FrequencyPoint frequencyPoint = null, 
			DistortionPoint distortionPoint = null, 
			InputOutputPoint inputOutputPoint = null,
			double[] values = null,
			Tuple<double[],double[]> value2 = null,
			double? value = null,
			int? devieIsoR = null,
			IEnumerable<FrequencyPoint> frequencyPointCollection = null,
			FftData fftData = null)
		{
			DeviceDataType = dataType;
			DeviceStatus = status;
			FailedException = failedException;
			FrequencyPoint = frequencyPoint;
			FrequencyPointCollection = frequencyPointCollection;
			DistortionPoint = distortionPoint;
			InputOutputPoint = inputOutputPoint;
			Values = values;
			Values2 = value2;
			Value = value;
			DeviIsoR = devieIsoR;
			FftData = fftData;
		}

		/// <summary>
		/// Gives "Type (details)" for the handled types; FrequencyPointCollection and Values have
		/// no case and return only the type name. E.g. input 60.04 and output 80.96 give
		/// "InputOutputPoint (60.0; 81.0)" when '.' is the decimal separator.
		/// </summary>
		public string ToDescString()
		{
			string text = null;
			switch (Type)
			{
			case DeviceDataType.DeviceStatus:
				text = DeviceStatus.ToString();
				break;
			case DeviceDataType.InputOutputPoint:
				text = InputOutputPoint.Input.ToString("F1") + "; " + InputOutputPoint.Output.ToString("F1");
				break;
			case DeviceDataType.FrequencyPoint:
				text = FrequencyPoint.Freq.ToString("F1") + "; " + FrequencyPoint.Input.ToString("F1") + "; " + FrequencyPoint.Output.ToString("F1");
				break;
			case DeviceDataType.DistortionPoint:
				text = DistortionPoint.Freq.ToString("F1") + "; " + DistortionPoint.DistortionPct.ToString("F1");
				break;
			case DeviceDataType.Value:
				// Value.Value throws InvalidOperationException if the item was built without a
				// value.
				text = Value.Value.ToString("F1");
				break;
			case DeviceDataType.SweepAvgValue:
				text = Value.Value.ToString("F1");
				break;
			case DeviceDataType.FftData:
				text = FftData.Ch1Fft.Length.ToString();
				break;
			}
			if (text != null)
			{
				return $"{Type} ({text})";
			}
			return Type.ToString();
		}

		public DeviceDataType DeviceDataType { get; private set; }
		public DeviceDataType Type { get { return DeviceDataType; } }
		/// <summary>
		/// Same tuple as Values2, under another name.
		/// </summary>
		public Tuple<double[], double[]> PairOfValues { get { return Values2; } }
		public DeviceStatus? DeviceStatus { get; private set; }
        /// <summary>
        /// Unlike the other properties, this one can be set after construction.
        /// </summary>
        public Exception FailedException { get; set; }
        public FrequencyPoint FrequencyPoint { get; private set; }
		public IEnumerable<FrequencyPoint> FrequencyPointCollection { get; private set; }
        public DistortionPoint DistortionPoint { get; private set; }
        public InputOutputPoint InputOutputPoint { get; private set; }
		public double[] Values { get; private set; }
		public Tuple<double[], double[]> Values2 { get; private set; }
		public double? Value { get; private set; }
		public int? DeviIsoR { get; private set; }

		/// <summary>
		/// The IsoRSeries of an FftData item (name the HIT logic, 442, reads).
		/// </summary>
		public int? ValueInt { get { return DeviIsoR; } }
		public FftData FftData { get; private set; }
	}
}
