/*
 * Loads named normative data sets once, at construction, from the DpGramNormData configuration and
 * serves them to the graph. Callers can look a set up by name, ask whether it has an area matching
 * the measurement's L1 and L2 levels, and get that area's points as symbols. Area point
 * frequencies are read as F2 values and moved onto the chosen plot axis: F1, 2·F1−F2 or the
 * geometric mean. The same file holds a one-way binding converter that turns strings such as "2k"
 * into 2000.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using System.Windows.Data;
using IxbeVel.Oae.DpPresentation.Interface;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph
{
    [RegisterType(typeof(INormativeDataProvider))]
    public class DpOaeNormativeProvider : INormativeDataProvider, IGlobalSingletonDependency
    {
        /// <summary>
        /// One key serves both to list the option names and to fetch each option's data.
        /// </summary>
        private const string CONFIGRUATION_NAME = "DpGramNormData";

        /// <summary>
        /// Created before any configuration call, so after construction it is never null, only
        /// empty when nothing loads.
        /// </summary>
        private List<NormativeData> _normativeDataList;
        private string[] _normDataOptions;
        private IApplicationDataConfiguration _configuration;
        private ILogger _logger;

        public DpOaeNormativeProvider(IApplicationDataConfiguration configuration, ILogger logger)
        {
            _logger = logger;
            _configuration = configuration;
            // Loading happens only here, so configuration changes made later are not seen by this
            // instance.
            LoadNormativeData();
        }

        public List<NormativeData> GetNormDataOptions()
        {
            return this._normativeDataList;
        }

        public NormativeData GetNormativeDataByName(string name)
        {
            NormativeData data = null;
            if (_normativeDataList != null && _normativeDataList.Count > 0)
            {
                // Returns null when no set has the name and throws InvalidOperationException if
                // two sets share it; names compare case-sensitively.
                data = _normativeDataList.SingleOrDefault(f => f.Name == name);
            }
            return data;
        }

        public bool IsNormativeOverlayValidForMeasurement(NormativeData normative, DpGramMeasurementSetup dpGramMeasurementSetup)
        {

            NormArea area = null;
            if (normative != null)
            {
                // Both levels must match; a null normative gives false.
                area = normative.NormAreas.FirstOrDefault(f => f.Level1.Equals(dpGramMeasurementSetup.L1) && f.Level2.Equals(dpGramMeasurementSetup.L2));
            }

            if (area != null)
                return true;
            else
                return false;
        }

        public IEnumerable<ISymbol> GetNormativeDataOverlay(NormativeData normative, DpGramMeasurementSetup dpGramMeasurementSetup, DpPlotPosition? plotPosition)
        {
            // The result is never null: a null normative, no matching area or an area without
            // points all give an empty list.
            List<ISymbol> normativePoints = new List<ISymbol>();

            if (normative != null)
            {
                var area = normative.NormAreas.FirstOrDefault(f => f.Level1.Equals(dpGramMeasurementSetup.L1) && f.Level2.Equals(dpGramMeasurementSetup.L2));
                if (area != null && area.Points != null && area.Points.Count > 0)
                {
                    area.Points.ForEach(x => normativePoints.Add(new DpSymbol(x.Freq, x.Level)));
                }

                // Runs even on an empty list and returns a new list of the same length with X
                // moved to the plot position and Y kept.
                normativePoints = PlotPositionCorrection(normativePoints, plotPosition, dpGramMeasurementSetup.F2F1Ratio);
            }

            return normativePoints;
        }

        private List<ISymbol> PlotPositionCorrection(List<ISymbol> f2BasedArea, DpPlotPosition? plotPosition, double f2F1Ratio)
        {
            if (f2BasedArea == null)
            {
                return null;
            }
            var dpSymbols = new List<ISymbol>(f2BasedArea.Count);
            for (var index = 0; index < f2BasedArea.Count; index++)
            {
                var dpSymbol = new DpSymbol(this.frequencyFromF2(f2BasedArea[index].X, plotPosition, f2F1Ratio), f2BasedArea[index].Y);
                dpSymbols.Add(dpSymbol);
            }
            return dpSymbols;
        }

        private double frequencyFromF2(double f2, DpPlotPosition? plotPosition, double f2F1Ratio)
        {
            // Example with f2 = 2000 and ratio 1.22: f1 ≈ 1639.3, F2F1Diff gives 2·1639.3 − 2000 ≈
            // 1278.7, GeoMean gives √(1639.3·2000) ≈ 1810.7.
            var f1 = f2 / f2F1Ratio;

            // No position means the F2 axis.
            if (!plotPosition.HasValue)
                return f2;

            switch (plotPosition)
            {
                case DpPlotPosition.F1:
                    return f1;
                case DpPlotPosition.F2:
                    return f2;
                case DpPlotPosition.F2F1Diff:
                    return (2 * f1) - f2;
                case DpPlotPosition.GeoMean:
                    return Math.Sqrt(f1 * f2);
            }

            // Reached by any position value the switch does not list.
            return f2;
        }

        private void LoadNormativeData()
        {
            try
            {
                _normativeDataList = new List<NormativeData>();

                var options = _configuration.GetConfigurationOptions(CONFIGRUATION_NAME);

                // With no options the list stays empty but not null.
                if (options == null || options.Length == 0)
                    return;

                _normDataOptions = new string[options.Length];

                var index = 0;
                foreach (var option in options)
                {
                    NormativeData normData = _configuration.GetConfiguration<NormativeData>(CONFIGRUATION_NAME, option);

                    // Options that resolve to null are skipped.
                    if (normData != null)
                    {
                        _normativeDataList.Add(normData);
                        _normDataOptions[index] = normData.Name;
                        index++;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception stops loading; sets added before it stay available and
                // construction still completes.
                _logger.WriteError("Unable to load Normative data Details : " + ex);
            }
        }
    }

    /// <summary>
    /// Converts kilo strings to numbers for one-way bindings.
    /// </summary>
    public class KiloStringToDoubleConverter : IValueConverter
    {
          public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var dbl = 0.0;
            // Doubles pass through unchanged; other numeric types such as int fall through to 0.
            if( value is double)
                return value;
            var strValue = value as string;
            // Only strings containing 'k' are parsed, with the current culture: "2k" gives 2000,
            // "1.5k" gives 1500 where '.' is the decimal separator. "500", null, or "1k5" (Trim
            // keeps the inner k, so parsing fails) give 0.
            if (!string.IsNullOrEmpty(strValue) && strValue.Contains("k"))
            {
                strValue = strValue.Trim('k');
                if (double.TryParse(strValue, out dbl))
                {
                    dbl *= 1000;
                }
            }
            return dbl;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new NotSupportedException();
        }
    }
}
