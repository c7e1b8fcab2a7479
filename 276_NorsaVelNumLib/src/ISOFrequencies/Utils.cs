/*
 * Converts narrowband FFT magnitude spectra into band values and back. Each FFT bin above 0 is
 * spread over nearby frequencies, and a weight table records what share of that bin falls in each
 * band. Band power is the weighted sum of squared magnitudes, returned as dB or as amplitude. ISO
 * R-series tables are built from Lists and cached in isoRConvertCache by resolution, size and
 * series; custom-frequency tables are rebuilt on each call. ConvertToLinear spreads band levels
 * back onto linear bins, and the gain methods divide by the response of an all-ones spectrum.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Collections.ObjectModel;
using NorsaVel.NumLib.FFT;
namespace NorsaVel.NumLib.ISOFrequencies
{
    public static class Utils
    {
        /// <summary>
        /// Cache of per-bin band weight tables, keyed by resolution, FFT size and series. It is a
        /// plain Dictionary, so every access to it is made under a lock on the dictionary itself.
        /// </summary>
        private static Dictionary<CIsoRConvertId, FrequencyConvertValues[]> isoRConvertCache = new Dictionary<CIsoRConvertId, FrequencyConvertValues[]>(new CIsoRConvertIdComparer());

        /// <summary>
        /// Cache key. ToString gives text such as "(…; 10.00Hz; 1024)", with the series first; the
        /// resolution is rounded to two decimals only for display.
        /// </summary>
        private class CIsoRConvertId
        {
            public CIsoRConvertId(double frequencyResolution, int fftSize, IsoRSeries isoR)
            {
                this.FrequencyResolution = frequencyResolution;
                this.FftSize = fftSize;
                this.IsoR = isoR;
            }

            public double FrequencyResolution { get; private set; }

            public int FftSize { get; private set; }

            public IsoRSeries IsoR { get; private set; }

            public override string ToString()
            {
                return "(" + IsoR.ToString() + "; " + FrequencyResolution.ToString("F2") + "Hz; " + FftSize.ToString() + ")";
            }
        }

        /// <summary>
        /// Resolution is compared with exact double equality, so 10.0 and 10.0000001 make separate
        /// entries. The hash XORs the three field hashes, which keeps it consistent with Equals.
        /// </summary>
        private class CIsoRConvertIdComparer : IEqualityComparer<CIsoRConvertId>
        {
            public bool Equals(CIsoRConvertId x, CIsoRConvertId y)
            {
                return x.FrequencyResolution == y.FrequencyResolution &&
                    x.FftSize == y.FftSize &&
                    x.IsoR == y.IsoR;
            }

            public int GetHashCode(CIsoRConvertId x)
            {
                return x.FrequencyResolution.GetHashCode() ^
                    x.FftSize.GetHashCode() ^
                    x.IsoR.GetHashCode();
            }
        }

        /// <summary>
        /// One sparse row of the weight table. values[k] is the weight of one FFT bin in band index
        /// + k, over a run of consecutive bands.
        /// </summary>
        private struct FrequencyConvertValues
        {
            public int index;
            public double[] values;
        }

        /// <summary>
        /// Gives the area under a unit-height slope from its foot to d resolution-widths in, with d
        /// from 0 to 1. Half a bin's triangle has area 0.5, so d = 1 gives 0.5 and d = 0.5 gives
        /// 0.125.
        /// </summary>
        private static double areaOfOverlap(double d)
        {
            return 0.5 * d * d;
        }

        /// <summary>
        /// Builds the weight table for key unless it is already cached. The check and the insert
        /// take separate locks with the build between them, so two threads may build the same
        /// table. The first to insert keeps its entry, and the other result is dropped; both come
        /// from the same key.
        /// </summary>
        private static void ensureKeyInIsoRConvertCache(CIsoRConvertId key)
        {
            lock (isoRConvertCache)
            {
                if (isoRConvertCache.ContainsKey(key)) return;
            }
            int localFftSize = key.FftSize;
            double localFrequencyResolution = key.FrequencyResolution;
            double localFrequencyEdgeFactor = Lists.BandEdgeFactor(key.IsoR);
            ReadOnlyCollection<double> localIsoRFMFrequencies = Lists.IsoRFmFrequencies(key.IsoR);
            int localIsoRCount = localIsoRFMFrequencies.Count;

            // Holds one row per FFT bin. Row 0 is never filled, so its values array stays null;
            // every reader of the table also starts at bin 1.
            FrequencyConvertValues[] aValue = new FrequencyConvertValues[localFftSize];
            // Scratch weights per band, reused from bin to bin. Only the slice between startIndex
            // and endIndex is copied out.
            double[] areaValues = new double[localIsoRCount];

            // we will loop from i == 1 because there will be a problem when i == 0
            for (int i = 1; i < localFftSize; i++)
            {
                int? startIndex = null, endIndex = null;

                // Bin i is treated as a triangle that peaks at i·df and falls to zero at (i−1)·df
                // and (i+1)·df, with a total area of 1.
                double iValue = i * localFrequencyResolution;
                double startFrequency = iValue - localFrequencyResolution;
                double endFrequency = iValue + localFrequencyResolution;
                for (int j = 0; j < localIsoRCount; j++)
                {
                    double jvalue = localIsoRFMFrequencies[j];
                    // Band j runs from its centre divided by the edge factor to its centre
                    // multiplied by it.
                    double j1value = jvalue / localFrequencyEdgeFactor;
                    double j2value = jvalue * localFrequencyEdgeFactor;
                    // The band covers the whole triangle, so it takes all of the bin.
                    if (j1value <= startFrequency && j2value >= endFrequency)
                    {
                        if (startIndex == null) startIndex = j;
                        areaValues[j] = 1;
                    }
                    else if (j2value > startFrequency && j1value < endFrequency)
                    {
                        // For a partial overlap, the left half (startFrequency to iValue) and the
                        // right half (iValue to endFrequency) each add up to 0.5. Example: df = 10
                        // and bin 10 spans 90–110. A band of 95–200 gives a left share of 0.5 −
                        // areaOfOverlap(0.5) = 0.375 and a right share of 0.5, so the weight is
                        // 0.875.
                        double currentArea = 0;
                        // Left-half cases, in order: the band covers it, the band ends inside it,
                        // the band starts inside it and passes the peak, or the band lies wholly
                        // inside it.
                        if (j1value <= startFrequency && j2value >= iValue)
                        {
                            currentArea += 0.5;
                        }
                        else if (j1value <= startFrequency && j2value > startFrequency)
                        {
                            double area = j2value - startFrequency;
                            currentArea += areaOfOverlap(area / localFrequencyResolution);
                        }
                        else if (j1value < iValue && j2value >= iValue)
                        {
                            double area = j1value - startFrequency;
                            currentArea += 0.5 - areaOfOverlap(area / localFrequencyResolution);
                        }
                        else if (j1value >= startFrequency && j2value <= iValue)
                        {
                            double area1 = j2value - startFrequency;
                            double area2 = j1value - startFrequency;
                            currentArea += areaOfOverlap(area1 / localFrequencyResolution) - areaOfOverlap(area2 / localFrequencyResolution);
                        }
                        // Right half, mirrored: distances are measured back from endFrequency, the
                        // foot of the falling slope.
                        if (j1value <= iValue && j2value >= endFrequency)
                        {
                            currentArea += 0.5;
                        }
                        else if (j1value < endFrequency && j2value >= endFrequency)
                        {
                            double area = endFrequency - j1value;
                            currentArea += areaOfOverlap(area / localFrequencyResolution);
                        }
                        else if (j1value <= iValue && j2value > iValue)
                        {
                            double area = endFrequency - j2value;
                            currentArea += 0.5 - areaOfOverlap(area / localFrequencyResolution);
                        }
                        else if (j1value >= iValue && j2value <= endFrequency)
                        {
                            double area1 = endFrequency - j1value;
                            double area2 = endFrequency - j2value;
                            currentArea += areaOfOverlap(area1 / localFrequencyResolution) - areaOfOverlap(area2 / localFrequencyResolution);
                        }
                        areaValues[j] = currentArea;
                        if (startIndex == null) startIndex = j;
                    }
                    else if (startIndex != null && endIndex == null)
                    {
                        // The first band after the run that no longer overlaps closes the run.
                        // Bands after it can no longer change the stored slice.
                        endIndex = j;
                    }
                }
                // A run that reaches the last band never sets endIndex, so it is taken to end at
                // the last band.
                if (startIndex != null && endIndex == null) endIndex = localIsoRCount - 1;
                if (startIndex != null && endIndex != null)
                {
                    // Copies the weights for bands startIndex through endIndex, both included,
                    // into the row.
                    double[] values = new double[endIndex.Value - startIndex.Value + 1];
                    for (int j = 0; j < values.Length; j++)
                    {
                        values[j] = areaValues[j + startIndex.Value];
                    }
                    aValue[i] = new FrequencyConvertValues()
                    {
                        index = startIndex.Value,
                        values = values,
                    };
                }
                else
                {
                    // A bin that touches no band gets an empty row, so readers add nothing for it.
                    aValue[i] = new FrequencyConvertValues()
                    {
                        index = 0,
                        values = new double[0],
                    };
                }
            }

            // Checks again under the lock, because another thread may have inserted the key during
            // the build; an existing entry is kept.
            lock (isoRConvertCache)
            {
                if (!isoRConvertCache.ContainsKey(key)) isoRConvertCache.Add(key, aValue);
            }
        }

        /// <summary>
        /// Returns the band levels of fftValues in dB minus the levels of an all-ones spectrum of
        /// the same length and resolution. Each band is thus given relative to what a flat unit
        /// input yields for it.
        /// </summary>
        public static double[] ConvertToIsoRGain(IEnumerable<double> fftValues, double frequencyResolution, IsoRSeries isoRSeries)
        {
            double[] data = ConvertToIsoR(fftValues, frequencyResolution, isoRSeries, true);
            // Count() enumerates fftValues again, so the sequence must yield the same items on
            // each pass.
            double[] data1 = new double[fftValues.Count()];
            for (int i = 0; i < data1.Length; ++i)
            {
                data1[i] = 1;
            }

            double[] dataoffset = ConvertToIsoR(data1, frequencyResolution, isoRSeries, true);
            for (int i = 0; i < data.Length; ++i)
            {
                // Bands at negative infinity are left as they are rather than offset.
                if (!(double.IsNegativeInfinity(data[i])))
                {
                    data[i] -= dataoffset[i];
                }
            }

            return data;
        }

        /// <summary>
        /// Returns band amplitudes for an ISO R series. Squared bin magnitudes are spread into
        /// bands through the cached weight table and summed. The sums are returned in dB through
        /// Functions.AmpSqTo_dB, or as the square root of the band power. Bin 0 adds nothing, and
        /// the result has one entry per band of the series.
        /// </summary>
        public static double[] ConvertToIsoR(IEnumerable<double> fftValues, double frequencyResolution, IsoRSeries isoRSeries, bool getValuesIn_dB)
        {
            ReadOnlyCollection<double> isoRFMFrequencies = Lists.IsoRFmFrequencies(isoRSeries);
            double[] aValue = new double[isoRFMFrequencies.Count];
            // Magnitudes are squared so that the band sums are sums of power.
            double[] fftValuesSq = fftValues.Select(d => d * d).ToArray();
            int localIsoRCount = isoRFMFrequencies.Count;
            int localFftSize = fftValuesSq.Length;

            // The table depends on the input length, so spectra of different sizes get separate
            // cache entries even at the same resolution.
            CIsoRConvertId cacheKey = new CIsoRConvertId(frequencyResolution, localFftSize, isoRSeries);
            ensureKeyInIsoRConvertCache(cacheKey);
            FrequencyConvertValues[] freqconvertvalues;
            // Only the lookup is locked. The array is read afterwards without a lock, and this
            // class does not change a table once it is stored.
            lock (isoRConvertCache) freqconvertvalues = isoRConvertCache[cacheKey];

            // we will loop from i == 1 because there will be a problem when i == 0
            for (int i = 1; i < localFftSize; i++)
            {
                FrequencyConvertValues f = freqconvertvalues[i];
                int index = f.index;
                int endindex = f.index + f.values.Length;
                // Adds the power of bin i to each band in its row, weighted by the bin's share of
                // that band.
                for (int j = index; j < endindex; ++j)
                {
                    aValue[j] += f.values[j - index] * fftValuesSq[i];
                }
            }

            // getValuesIn_dB selects dB output; otherwise the summed power is turned into an
            // amplitude by its square root.
            if (getValuesIn_dB)
            {
                for (int i = 0; i < aValue.Length; i++)
                {
                    aValue[i] = Functions.AmpSqTo_dB(aValue[i], -1e100);
                }
            }
            else
            {
                for (int i = 0; i < aValue.Length; i++)
                {
                    aValue[i] = Math.Sqrt(aValue[i]);
                }
            }

            return aValue;
        }

        /// <summary>
        /// Spreads band levels given at frequencies onto fftL linear bins, the reverse of the band
        /// conversion. Each bin is the same triangle as in the forward table, and bands run between
        /// geometric means of neighbouring centres. A bin takes each band's power times the share
        /// of its triangle inside that band, and the output is the square root of the summed power.
        /// </summary>
        public static double[] ConvertToLinear(double frequencyResolution, int fftL, IList<double> frequencies, IEnumerable<double> values, bool inputValuesIn_dB)
        {
            // Band values become power, either from dB through Functions.dBToAmpSq or by squaring
            // amplitudes.
            double[] spectrumValues = inputValuesIn_dB ? values.Select(d => Functions.dBToAmpSq(d)).ToArray() : values.Select(d => d * d).ToArray();

            // spectrum with size fftL
            double[] spectrum = new double[fftL];

            // Square roots are taken once, so each band edge sqrt(f[j]·f[j±1]) is a product of two
            // of them. For centres 100 and 200 the shared edge is about 141.4.
            double[] sqrtFrequencies = frequencies.Select(d => Math.Sqrt(d)).ToArray();

            // The last band's upper edge sits past the highest bin, at (fftL + 1)·df, so it covers
            // the top of the spectrum; the first band starts at 0.
            double fmax = frequencyResolution * (fftL + 1);
            for (int i = 0; i < fftL; i++)
            {
                double k = i * frequencyResolution;
                // Bin 0 has no slope below 0 Hz, so kmin is clamped to 0 and its left half has
                // zero width.
                double kmin = i > 0 ? k - frequencyResolution : 0;
                double kmax = k + frequencyResolution;

                double area = 0;
                for (int j = 0; j < frequencies.Count; j++)
                {
                    double currentsqrtvalue = sqrtFrequencies[j];
                    double sqrtj1value = j > 0 ? currentsqrtvalue * sqrtFrequencies[j - 1] : 0;
                    double sqrtj2value = j < frequencies.Count - 1 ? currentsqrtvalue * sqrtFrequencies[j + 1] : fmax;
                    // A bin lying wholly inside a band takes that band's full power, so a flat
                    // band level maps to the same level in every bin it covers.
                    if (sqrtj1value <= kmin && sqrtj2value >= kmax)
                    {
                        area += spectrumValues[j];

                    }
                    else if (sqrtj2value > kmin && sqrtj1value < kmax)
                    {
                        // A partial overlap uses the same half-triangle cases as the forward
                        // table, and the resulting share scales the band's power.
                        double currentArea = 0;
                        if (sqrtj1value <= kmin && sqrtj2value >= k)
                        {
                            currentArea += 0.5;
                        }
                        else if (sqrtj1value <= kmin && sqrtj2value > kmin)
                        {
                            double currentareaequation = sqrtj2value - kmin;
                            currentArea += areaOfOverlap(currentareaequation / frequencyResolution);

                        }
                        else if (sqrtj1value < k && sqrtj2value >= k)
                        {
                            double currentareaequation = sqrtj1value - kmin;
                            currentArea += 0.5 - areaOfOverlap(currentareaequation / frequencyResolution);
                        }
                        else if (sqrtj1value >= kmin && sqrtj2value <= k)
                        {
                            double currentareaequation1 = sqrtj2value - kmin;
                            double currentareaequation2 = sqrtj1value - kmin;
                            currentArea += areaOfOverlap(currentareaequation1 / frequencyResolution) - areaOfOverlap(currentareaequation2 / frequencyResolution);
                        }
                        if (sqrtj1value <= k && sqrtj2value >= kmax)
                        {
                            currentArea += 0.5;
                        }
                        else if (sqrtj1value < kmax && sqrtj2value >= kmax)
                        {
                            double currentareaequation = kmax - sqrtj1value;
                            currentArea += areaOfOverlap(currentareaequation / frequencyResolution);
                        }
                        else if (sqrtj1value <= k && sqrtj2value > k)
                        {
                            double currentareaequation = kmax - sqrtj2value;
                            currentArea += 0.5 - areaOfOverlap(currentareaequation / frequencyResolution);
                        }
                        else if (sqrtj1value >= k && sqrtj2value <= kmax)
                        {
                            double currentareaequation1 = kmax - sqrtj1value;
                            double currentareaequation2 = kmax - sqrtj2value;
                            currentArea += areaOfOverlap(currentareaequation1 / frequencyResolution) - areaOfOverlap(currentareaequation2 / frequencyResolution);
                        }

                        area += currentArea * spectrumValues[j];
                    }
                }
                // Power from all overlapping bands is summed before the square root, so a bin on a
                // band edge mixes both bands.
                spectrum[i] = Math.Sqrt(area);
            }

            return spectrum;
        }

        /// <summary>
        /// Returns the complex band response for an ISO R series. The magnitude is the square root
        /// of the weighted band power, divided by the root of the weight sum an all-ones input
        /// gives that band. The phase is the angle of the weighted sum of the complex bins.
        /// indexOffset shifts the spectrum up by that many bins before the table is applied.
        /// </summary>
        public static Complex[] ConvertToIsoRGain(IList<Complex> fftValues, double frequencyResolution, IsoRSeries isoRSeries, int indexOffset)
        {
            ReadOnlyCollection<double> isoRFMFrequencies = Lists.IsoRFmFrequencies(isoRSeries);
            double[] phaseValues = new double[isoRFMFrequencies.Count];
            Complex[] aValue = new Complex[isoRFMFrequencies.Count];
            for (int j = 0; j < phaseValues.Length; j++)
            {
                aValue[j] = Complex.Zero;
            }

            // Prepends indexOffset copies of the first value to a new list, so the caller's list
            // is left unchanged and each original bin moves up by indexOffset. The cache key then
            // uses the longer length.
            if (indexOffset > 0)
            {
                Complex cval0 = fftValues[0];
                fftValues = new List<Complex>(fftValues);
                for (int i = 0; i < indexOffset; i++)
                {
                    fftValues.Insert(0, cval0);
                }
            }
            // The Functions.MagnitudeSq values supply the power of each bin for the band
            // magnitude.
            double[] gainValues = fftValues.Select(d => Functions.MagnitudeSq(d)).ToArray();
            int localFftSize = gainValues.Length;

            CIsoRConvertId cacheKey = new CIsoRConvertId(frequencyResolution, localFftSize, isoRSeries);
            ensureKeyInIsoRConvertCache(cacheKey);
            FrequencyConvertValues[] freqconvertvalues;
            lock (isoRConvertCache) freqconvertvalues = isoRConvertCache[cacheKey];

            // we will loop from i == 1 because there will be a problem when i == 0
            for (int i = 1; i < localFftSize; i++)
            {
                FrequencyConvertValues f = freqconvertvalues[i];
                int index = f.index;
                int endindex = f.index + f.values.Length;
                for (int j = index; j < endindex; ++j)
                {
                    // phaseValues sums weighted power for the magnitude, while aValue sums
                    // weighted complex values whose angle becomes the band phase.
                    phaseValues[j] += f.values[j - index] * gainValues[i];
                    aValue[j] += f.values[j - index] * fftValues[i];
                }
            }

            double[] localArray = new double[fftValues.Count()];
            for (int i = 0; i < localArray.Length; i++) localArray[i] = 1;
            // Takes the amplitude result of an all-ones spectrum of the padded length, which is
            // the square root of each band's summed weights.
            double[] normalization = ConvertToIsoR(localArray, frequencyResolution, isoRSeries, false);

            for (int i = 0; i < phaseValues.Length; i++)
            {
                double value = phaseValues[i];
                // Bands with zero summed power become zero; the others get magnitude
                // sqrt(power)/normalization and the summed phase. Example: a lone bin of value 2
                // with weight 1 gives power 4, normalization 1 and magnitude 2.
                aValue[i] = value != 0 ? Complex.FromPolarCoordinates(Math.Sqrt(value) / normalization[i], aValue[i].Phase) : value;
            }

            return aValue;
        }

        /// <summary>
        /// Returns band amplitudes at arbitrary centre frequencies, where band j spans from the
        /// previous centre to the next. The weighted power is divided by the band's summed weights,
        /// which gives a weighted mean power per band. The table is rebuilt on every call and is
        /// not cached.
        /// </summary>
        public static double[] ConvertToCustomFrequencies(IList<double> customFrequencies, double[] fftValues, double frequencyResolution, bool getValuesIn_dB)
        {
            double[] aValue = new double[customFrequencies.Count];
            double[] areaValues = new double[customFrequencies.Count];
            double[] fftValuesSq = fftValues.Select(d => d * d).ToArray();
            int localCustomCount = customFrequencies.Count;
            int localFftSize = fftValues.Length;

            // At least two custom frequencies are needed, since each end band reads a neighbouring
            // centre to extrapolate its outer edge.
            FrequencyConvertValues[] freqconvertvalues = makeCustomFrequenciesTable(customFrequencies, localFftSize, frequencyResolution);

            // we will loop from i == 1 because there will be a problem when i == 0
            for (int i = 1; i < localFftSize; i++)
            {
                FrequencyConvertValues f = freqconvertvalues[i];
                int index = f.index;
                int endindex = f.index + f.values.Length;
                for (int j = index; j < endindex; ++j)
                {
                    aValue[j] += f.values[j - index] * fftValuesSq[i];
                    // areaValues sums each band's weights for the averaging below.
                    areaValues[j] += f.values[j - index];
                }
            }

            if (getValuesIn_dB)
            {
                for (int i = 0; i < aValue.Length; i++)
                {
                    aValue[i] = Functions.AmpSqTo_dB(aValue[i] / areaValues[i], -1e100);
                }
            }
            else
            {
                for (int i = 0; i < aValue.Length; i++)
                {
                    // Dividing by the summed weights makes this a weighted mean, so a flat input
                    // of amplitude a gives a in each band that has weight.
                    aValue[i] = Math.Sqrt(aValue[i] / areaValues[i]);
                }
            }

            return aValue;

        }

        /// <summary>
        /// Builds the weight table for custom centres with the same triangle bin model and
        /// half-triangle cases as the ISO table. The band edges come from the neighbouring centres.
        /// </summary>
        private static FrequencyConvertValues[] makeCustomFrequenciesTable(IList<double> customFrequencies, int fftL, double frequencyResolution)
        {
            int localCustomCount = customFrequencies.Count;
            FrequencyConvertValues[] aValue = new FrequencyConvertValues[fftL];
            double[] areaValues = new double[localCustomCount];

            // we will loop from i == 1 because there will be a problem when i == 0
            for (int i = 1; i < fftL; i++)
            {
                int? startIndex = null, endIndex = null;

                double iValue = i * frequencyResolution;
                double startFrequency = iValue - frequencyResolution;
                double endFrequency = iValue + frequencyResolution;
                for (int j = 0; j < localCustomCount; j++)
                {
                    // Band j spans customFrequencies[j−1] to customFrequencies[j+1], so
                    // neighbouring bands overlap, and each end band mirrors its one neighbour.
                    // Example: centres 100, 200, 400 give bands 0–200, 100–400 and 200–600.
                    double j1value = j > 0 ? customFrequencies[j - 1] : 2 * customFrequencies[0] - customFrequencies[1];
                    double j2value = j < localCustomCount - 1 ? customFrequencies[j + 1] : 2 * customFrequencies[j] - customFrequencies[j - 1];
                    if (j1value <= startFrequency && j2value >= endFrequency)
                    {
                        if (startIndex == null) startIndex = j;
                        areaValues[j] = 1;
                    }
                    else if (j2value > startFrequency && j1value < endFrequency)
                    {
                        double currentArea = 0;
                        if (j1value <= startFrequency && j2value >= iValue)
                        {
                            currentArea += 0.5;
                        }
                        else if (j1value <= startFrequency && j2value > startFrequency)
                        {
                            double area = j2value - startFrequency;
                            currentArea += areaOfOverlap(area / frequencyResolution);
                        }
                        else if (j1value < iValue && j2value >= iValue)
                        {
                            double area = j1value - startFrequency;
                            currentArea += 0.5 - areaOfOverlap(area / frequencyResolution);
                        }
                        else if (j1value >= startFrequency && j2value <= iValue)
                        {
                            double area1 = j2value - startFrequency;
                            double area2 = j1value - startFrequency;
                            currentArea += areaOfOverlap(area1 / frequencyResolution) - areaOfOverlap(area2 / frequencyResolution);
                        }
                        if (j1value <= iValue && j2value >= endFrequency)
                        {
                            currentArea += 0.5;
                        }
                        else if (j1value < endFrequency && j2value >= endFrequency)
                        {
                            double area = endFrequency - j1value;
                            currentArea += areaOfOverlap(area / frequencyResolution);
                        }
                        else if (j1value <= iValue && j2value > iValue)
                        {
                            double area = endFrequency - j2value;
                            currentArea += 0.5 - areaOfOverlap(area / frequencyResolution);
                        }
                        else if (j1value >= iValue && j2value <= endFrequency)
                        {
                            double area1 = endFrequency - j1value;
                            double area2 = endFrequency - j2value;
                            currentArea += areaOfOverlap(area1 / frequencyResolution) - areaOfOverlap(area2 / frequencyResolution);
                        }
                        areaValues[j] = currentArea;
                        if (startIndex == null) startIndex = j;
                    }
                    else if (startIndex != null && endIndex == null)
                    {
                        endIndex = j;
                    }
                }
                // Stores the weights for bands startIndex through endIndex, both included, as the
                // row for bin i.
                if (startIndex != null)
                {
                    if (endIndex == null) endIndex = startIndex;
                    double[] values = new double[endIndex.Value - startIndex.Value + 1];
                    for (int j = 0; j < values.Length; j++)
                    {
                        values[j] = areaValues[j + startIndex.Value];
                    }
                    aValue[i] = new FrequencyConvertValues()
                    {
                        index = startIndex.Value,
                        values = values,
                    };
                }
                else
                {
                    aValue[i] = new FrequencyConvertValues()
                    {
                        index = 0,
                        values = new double[0],
                    };
                }
            }

            return aValue;
        }

        /// <summary>
        /// Averages in the same way as ConvertToCustomFrequencies, but through
        /// makeCustomFrequenciesTablePercent: each band is its centre ±
        /// percentFromCenterfrequencies percent, and bins are rectangles.
        /// </summary>
        public static double[] ConvertToCustomFrequenciesPercent(IList<double> customFrequencies, double[] fftValues, double frequencyResolution, bool getValuesIn_dB, double percentFromCenterfrequencies)
        {
            double[] aValue = new double[customFrequencies.Count];
            double[] areaValues = new double[customFrequencies.Count];
            double[] fftValuesSq = fftValues.Select(d => d * d).ToArray();
            int localCustomCount = customFrequencies.Count;
            int localFftSize = fftValues.Length;

            FrequencyConvertValues[] freqconvertvalues = makeCustomFrequenciesTablePercent(customFrequencies, localFftSize, frequencyResolution, percentFromCenterfrequencies);

            // we will loop from i == 1 because there will be a problem when i == 0
            for (int i = 1; i < localFftSize; i++)
            {
                FrequencyConvertValues f = freqconvertvalues[i];
                int index = f.index;
                int endindex = f.index + f.values.Length;
                for (int j = index; j < endindex; ++j)
                {
                    aValue[j] += f.values[j - index] * fftValuesSq[i];
                    areaValues[j] += f.values[j - index];
                }
            }

            if (getValuesIn_dB)
            {
                for (int i = 0; i < aValue.Length; i++)
                {
                    aValue[i] = Functions.AmpSqTo_dB(aValue[i] / areaValues[i], -1e100);
                }
            }
            else
            {
                for (int i = 0; i < aValue.Length; i++)
                {
                    aValue[i] = Math.Sqrt(aValue[i] / areaValues[i]);
                }
            }

            return aValue;

        }

        /// <summary>
        /// Builds the weight table for percentage-width bands. Each bin is a rectangle one
        /// resolution wide, centred on i·df. Its weight in a band is the share of that rectangle
        /// the band covers, from 0 to 1.
        /// </summary>
        private static FrequencyConvertValues[] makeCustomFrequenciesTablePercent(IList<double> customFrequencies, int fftL, double frequencyResolution, double percentFromCenterfrequencies)
        {
            int localCustomCount = customFrequencies.Count;
            FrequencyConvertValues[] aValue = new FrequencyConvertValues[fftL];
            double[] areaValues = new double[localCustomCount];

            // we will loop from i == 1 because there will be a problem when i == 0
            for (int i = 1; i < fftL; i++)
            {
                int? startIndex = null, endIndex = null;

                double iValue = i * frequencyResolution;
                // The rectangle edges lie half a resolution either side of the bin centre, so
                // adjacent bins do not overlap.
                double startFrequency = iValue - frequencyResolution / 2;
                double endFrequency = iValue + frequencyResolution / 2;
                for (int j = 0; j < localCustomCount; j++)
                {
                    double jvalue = customFrequencies[j];
                    // Band edges scale with the centre: a percent of 3 puts a 100 Hz band at
                    // 97–103.
                    double j1value = jvalue * (1 - 0.01 * percentFromCenterfrequencies);
                    double j2value = jvalue * (1 + 0.01 * percentFromCenterfrequencies);
                    if ((j1value <= endFrequency) && (j2value >= startFrequency))
                    {
                        if (startIndex == null) startIndex = j;
                        // The weight is the overlap length over df. Example: with df = 10, bin 10
                        // spans 95–105 and band 97–103, so the weight is 6/10 = 0.6. A band that
                        // only touches an edge gets weight 0 but still starts the run.
                        areaValues[j] = (Math.Min(j2value, endFrequency) - Math.Max(j1value, startFrequency)) / frequencyResolution;
                    }
                    else
                    {
                        // Non-overlapping bands get weight 0, and the first of them after the run
                        // ends it.
                        areaValues[j] = 0;
                        if ((startIndex != null) && (endIndex == null))
                        {
                            endIndex = j;
                        }
                    }

                }
                if (startIndex != null)
                {
                    if (endIndex == null) endIndex = startIndex;
                    double[] values = new double[endIndex.Value - startIndex.Value + 1];
                    for (int j = 0; j < values.Length; j++)
                    {
                        values[j] = areaValues[j + startIndex.Value];
                    }
                    aValue[i] = new FrequencyConvertValues()
                    {
                        index = startIndex.Value,
                        values = values,
                    };
                }
                else
                {
                    aValue[i] = new FrequencyConvertValues()
                    {
                        index = 0,
                        values = new double[0],
                    };
                }
            }

            return aValue;
        }

    }
}
