/*
 * Carries one item from the device: Type says which of the optional fields is filled. The
 * constructor is the only place that sets them. ToDescString turns the item into a short log text
 * such as "FrequencyPoint (1000.0; 60.0; 70.0)".
 */
using System;
using System.Collections.Generic;
using BriteMex.SoundCardIO;

namespace BriteMex.Drivers.AuricalHit;

public class DeviceData
{
	public DeviceData(DeviceDataType type, DeviceStatus? deviceStatus = null, Exception failedException = null, FrequencyPoint frequencyPoint = null, DistortionPoint distortionPoint = null, InputOutputPoint inputOutputPoint = null, double[] values = null, Tuple<double[], double[]> pairOfValues = null, double? value = null, int? valueInt = null, IEnumerable<FrequencyPoint> frequencyPoints = null, FftData fftData = null)
	{
		Type = type;
		DeviceStatus = deviceStatus;
		FailedException = failedException;
		FrequencyPoint = frequencyPoint;
		DistortionPoint = distortionPoint;
		InputOutputPoint = inputOutputPoint;
		Value = value;
		Values = values;
		PairOfValues = pairOfValues;
		ValueInt = valueInt;
		FrequencyPointCollection = frequencyPoints;
		FftData = fftData;
	}

	/// <summary>
	/// Formats the payload with one decimal place, joining numbers with "; "; for FftData it gives
	/// the length of Ch1Fft, and types with no case, such as Values, return just the type name.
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
		// Value and SweepAvgValue both read the single Value field.
		case DeviceDataType.Value:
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

	/// <summary>
	/// Selects which payload property holds the data; properties whose constructor argument was
	/// omitted stay null.
	/// </summary>
	public DeviceDataType Type { get; private set; }

	public DeviceStatus? DeviceStatus { get; private set; }

	public Exception FailedException { get; private set; }

	public FrequencyPoint FrequencyPoint { get; private set; }

	public DistortionPoint DistortionPoint { get; private set; }

	public InputOutputPoint InputOutputPoint { get; private set; }

	public double? Value { get; private set; }

	public int? ValueInt { get; private set; }

	public double[] Values { get; private set; }

	public Tuple<double[], double[]> PairOfValues { get; private set; }

	public IEnumerable<FrequencyPoint> FrequencyPointCollection { get; private set; }

	public FftData FftData { get; private set; }
}
