/*
 * Reads normative-data sets from the application configuration as XML-shaped objects and converts
 * them into IDpIoNormativeData objects. It then turns the area that matches a measurement's test
 * frequency into a list of DpSymbol points for an overlay. The provider's constructor loads every
 * configured option once through DpIoNormativeDataAdapter, and afterwards the lookup, validity and
 * overlay methods only read that list. The adapter keeps only areas whose Level1 equals Level2 and
 * regroups their points by the value stored in the Freq element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpPresentation.Interface;
using NorsaVel.GraphLibrary.Layers.Series;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Common.ApplicationConfiguration.Interface;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpIoGraph
{
    /// <summary>
    /// XmlSerializer maps this to a NormativeData root with a Name element and a NormAreas element
    /// that wraps NormArea items.
    /// </summary>
    [Serializable]
    [XmlRoot("NormativeData")]
    public class DpIoNormativeData
    {
        [XmlElement("Name")]
        public string Name { get; set; }

        public List<DpIoNormArea> NormAreas { get; set; }
    }

    [XmlType("NormArea")]
    public class DpIoNormArea
    {
        [XmlElement("Level1")]
        public double Level1 { get; set; }

        [XmlElement("Level2")]
        public double Level2 { get; set; }

        public List<DpIoFrequencyPoint> Points { get; set; }
    }

    [XmlType("FrequencyPoint")]
    public class DpIoFrequencyPoint
    {
        /// <summary>
        /// Serialized as Freq; the adapter groups points by this value and uses it as the area
        /// frequency.
        /// </summary>
        [XmlElement("Freq")]
        public double InputLevel { get; set; }

        [XmlElement("Level")]
        public double Level { get; set; }
    }

    [RegisterType(typeof(IDpIoNormativeDataProvider))]
    public class DpIoNormativeProvider : IDpIoNormativeDataProvider, IGlobalSingletonDependency
    {
        private const string CONFIGRUATION_NAME = "DpIoNormData";

        /// <summary>
        /// Created at the start of loading, so it is empty rather than null when no options exist
        /// or loading fails early. GetNormDataOptions hands out this same list instance.
        /// </summary>
        private List<IDpIoNormativeData> _normativeDataList;
        private string[] _normDataOptions; 
         
        private readonly IApplicationDataConfiguration _configuration;
        private readonly ILogger _logger; 
         
        public DpIoNormativeProvider(IApplicationDataConfiguration configuration, ILogger logger)
        {
            _logger = logger;
            _configuration = configuration;
            LoadNormativeData();
        }         
       
        public List<IDpIoNormativeData> GetNormDataOptions()
        {
            return _normativeDataList;
        }
         
        public IDpIoNormativeData GetNormativeDataByName(string name)
        {
            IDpIoNormativeData normDataObj = null;
            if (_normativeDataList != null && _normativeDataList.Count > 0)
            {
                // SingleOrDefault throws when two entries share the name and returns null when
                // none match.
                normDataObj = _normativeDataList.SingleOrDefault(f => f.Name == name);
            }
            return normDataObj;
        }

        public bool IsNormativeOverlayValidForMeasurement(IDpIoNormativeData normative, DpIoMeasurementSetup dpIoMeasurementSetup)
        {
            INormArea matchingfrequency = null;
            if(null != normative)
            {
                // Uses exact double equality: the overlay is valid only if some area's frequency
                // equals TestFrequency exactly. A null normative gives false.
                matchingfrequency = normative.NormAreas.FirstOrDefault(f => f.Frequency == dpIoMeasurementSetup.TestFrequency);
            }

            if(null != matchingfrequency)
            {
                return true;
            }
            return false;
        }


        public IEnumerable<ISymbol> GetNormativeDataOverlay(IDpIoNormativeData normative, DpIoMeasurementSetup dpIoMeasurementSetup)
        {
                List<ISymbol> normativePoints = new List<ISymbol>();
                if(null!=normative)
                {
                    GetDpIoNormData(normative.NormAreas, dpIoMeasurementSetup.TestFrequency).ToList().ForEach(x =>
                    {
                        // The LevelPoint constructor takes (stimulus, dp). The adapter stores the
                        // stimulus level in DpLevel and the two DP bounds in L1 and L2, so the helper
                        // passes DpLevel first and StimulusLevel holds the stimulus level here.
                        normativePoints.Add(new DpSymbol(x.StimulusLevel, x.DpLevel, null));
                    });
                }
                return normativePoints;
        }

        public IEnumerable<ISymbol> GetNormativeDataOverlayWithWYSIWYG(IDpIoNormativeData normative, DpIoMeasurementSetup dpIoMeasurementSetup)
        {
            List<ISymbol> normativePoints = new List<ISymbol>();
            if (null != normative)
            {
                var selectedNormArea = normative.NormAreas.FirstOrDefault(f => f.Frequency.Equals(dpIoMeasurementSetup.TestFrequency));
                if (null != selectedNormArea)
                {
                    // Only points whose two levels are equal take part. They are dealt alternately
                    // into two lists, and the second list is reversed and appended. Example:
                    // p0..p4 becomes p0, p2, p4, p3, p1, so the outline runs out through the even
                    // points and back through the odd ones.
                    var points = selectedNormArea.Points.Where(x => x.L1.Equals(x.L2));
                    var normativedata1 = new List<ILevelPoint>();
                    var normativedata2 = new List<ILevelPoint>();

                    bool flag = true;
                    foreach (var point in points)
                    {
                        if (flag)
                        {
                            normativedata1.Add(point);
                        }
                        else
                        {
                            normativedata2.Add(point);
                        }

                        flag = !flag;
                    }

                    normativedata2.Reverse();

                    normativedata1.AddRange(normativedata2);

                    normativedata1.ToList().ForEach(x =>
                    {
                        // Passes L1 and DpLevel as the first two arguments of each symbol.
                        normativePoints.Add(new DpSymbol(x.L1, x.DpLevel, null));
                    });
                }
            }

            return normativePoints;

        }
        /// <summary>
        /// Builds a closed band for the first area whose frequency equals freq: each point's higher
        /// level in order, then its lower level in reverse. Example: points (40; 5,10) and (50;
        /// 8,15) give (40,10), (50,15), (50,8), (40,5). Returns null when no area matches.
        /// </summary>
        private IEnumerable<LevelPoint> GetDpIoNormData(IEnumerable<INormArea> normArea, double freq)
        {
            foreach (var f in normArea)
            {
                if (f.Frequency == freq)
                {
                    var finalList = f.Points.Select(x => new LevelPoint(x.DpLevel, Math.Max(x.L1, x.L2))).ToList();
                    var lowerLevelData = f.Points.Select(x => new LevelPoint(x.DpLevel, Math.Min(x.L1, x.L2)));
                    lowerLevelData = lowerLevelData.Reverse();
                    finalList.AddRange(lowerLevelData);
                    return finalList;
                }
            }
            return null;
        }

        private void LoadNormativeData()
        {
            try
            { 
                _normativeDataList = new List<IDpIoNormativeData>();
                var configurationOptions = _configuration.GetConfigurationOptions(CONFIGRUATION_NAME);

                if (null == configurationOptions || configurationOptions.Length == 0)
                {
                    return;
                }
                // counter advances only for converted entries, so slots at the end stay null when
                // the adapter returns null.
                _normDataOptions = new string[configurationOptions.Length];
                int counter = 0;
                foreach (var configurationOption in configurationOptions)
                {
                    // Any exception here stops the loop; entries added before it stay in the list
                    // and the error is logged.
                    var normativeData = _configuration.GetConfiguration<DpIoNormativeData>(CONFIGRUATION_NAME, configurationOption);
                    var modelNormativeData = DpIoNormativeDataAdapter.GetNormativeData(normativeData);
                    if (null != modelNormativeData)
                    {
                        _normativeDataList.Add(modelNormativeData);
                        _normDataOptions[counter] = modelNormativeData.Name;
                        counter++;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.WriteError("Unable to load Normative data Details : " + ex);
                return;
            }
           
        }
    }

    class DpIoNormativeDataAdapter
    {
        public static IDpIoNormativeData GetNormativeData(DpIoNormativeData normativeData)
        {
            List<NormArea> normAreas = new List<NormArea>();
            // Areas whose Level1 and Level2 differ are dropped before frequencies are collected.
            IEnumerable<DpIoNormArea> newNormAreas = normativeData.NormAreas.Where(x => x.Level1.Equals(x.Level2));
            IEnumerable<double> frequencies = GetAllFrequencies(newNormAreas);

            foreach (double frequency in frequencies)
            {
                List<LevelPoints> elements = new List<LevelPoints>();
                foreach (DpIoNormArea area in newNormAreas)
                {
                    // An area contributes at a frequency only when exactly two of its points carry
                    // that value. The first point's Level and the second's, in point order, are
                    // passed with the area's Level1. Example: points (1000, 60) and (1000, 45) in
                    // an area with Level1 65 give LevelPoints(60, 45, 65).
                    var points = area.Points.Where(x => x.InputLevel.Equals(frequency)).ToArray();
                    if(points.Count() == 2)
                    elements.Add(new LevelPoints(points[0].Level, points[1].Level, area.Level1));
                }
                // A NormArea is added for every frequency even when no area contributed, which
                // leaves its element list empty.
                normAreas.Add(new NormArea(frequency, elements));
            }
            return new NormativeData(normativeData.Name, normAreas);
        }

        /// <summary>
        /// Takes frequencies only from the first equal-level area, so frequencies present only in
        /// later areas are ignored. If no area has Level1 equal to Level2, no frequencies are
        /// returned.
        /// </summary>
        static IEnumerable<double> GetAllFrequencies(IEnumerable<DpIoNormArea> normAreas)
        {
            return normAreas.Take(1).SelectMany(area => area.Points).Select(point => point.InputLevel).Distinct();
        }

    }

    /// <summary>
    /// An immutable pair: both values are set once by the constructor and have private setters.
    /// </summary>
    public class LevelPoint
    {
        public double StimulusLevel { get; private set; }
        public double DpLevel { get; private set; }
        public LevelPoint(double stimulusLevel, double dpLevel)
        {
            StimulusLevel = stimulusLevel;
            DpLevel = dpLevel;
        }
    }

}
