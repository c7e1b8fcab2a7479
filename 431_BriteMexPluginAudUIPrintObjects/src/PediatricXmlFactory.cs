/*
 * Builds the serializable pediatric print model: two audiogram images, one titled pair of right
 * and left response graphs per test condition, and a legend of response symbols.
 * CreatePediatricXml collects every distinct condition from the pediatric responses and from the
 * tone and speech measurements of AudService.Instance.Audiogram. It splits binaural conditions
 * into a left and a right one, sorts them with ConditionComparer and pairs each side with its
 * mirror. Every graph and symbol is rendered to a string by the drawing helpers and stored on
 * PediatricXml, PediatricMeasurementXml and PediatricLegendXml, whose XmlSerialization attributes
 * shape the output.
 */
using BriteMex.GuiTools.WpfGraphs;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UILibrary.Graph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class PediatricXmlFactory
    {
        /// <summary>
        /// Audiograms are drawn first, then one measurement entry per left/right pair in sorted
        /// condition order, then the legend; both widths are stored on the result and passed on to
        /// the renderers.
        /// </summary>
        public static PediatricXml CreatePediatricXml(double responseGraphWidth, double audiogramGraphWidth)
        {
            var conditions = PediatricXmlFactory.GetUniqueConditions();

            var xml = new PediatricXml();
            AddAudiograms(ref xml, audiogramGraphWidth);

            xml.ResponseGraphWidth = responseGraphWidth;
            var pairs = PediatricXmlFactory.PairLR(conditions);
            foreach (var pair in pairs)
            {
                xml.Measurements.Add(GetXmlMeasurement(pair, responseGraphWidth));
            }

            xml.Legend = GetXmlLegend();

            return xml;
        }

        private static PediatricMeasurementXml GetXmlMeasurement(ConditionSidePair pair, double responseGraphWidth)
        {
            // The title is built from the right-side condition only, from its transducer and aided
            // condition.
            return new PediatricMeasurementXml()
            {
                Title = CreateTitleText(pair.Right),
                RightGraph = DrawResponseGraph(pair.Right, responseGraphWidth),
                LeftGraph = DrawResponseGraph(pair.Left, responseGraphWidth)
            };
        }

        private static PediatricLegendXml GetXmlLegend()
        {
            // Six symbols, one per response type (response, no response, questionable), all drawn
            // in black; the masked entries differ only in the third argument being true.
            return new PediatricLegendXml()
            {
                RespondingSymbol = Resp2PNGBase64(PediatricResponseShape.CreateUIElement(UiPediatricResponse.ResponseType.Response, Brushes.Black, false, false,1)),
                NotRespondingSymbol = Resp2PNGBase64(PediatricResponseShape.CreateUIElement(UiPediatricResponse.ResponseType.NoResponse, Brushes.Black, false, false,1)),
                Questionable = Resp2PNGBase64(PediatricResponseShape.CreateUIElement(UiPediatricResponse.ResponseType.Questionable, Brushes.Black, false, false,1)),

                MaskedRespondingSymbol = Resp2PNGBase64(PediatricResponseShape.CreateUIElement(UiPediatricResponse.ResponseType.Response, Brushes.Black, true, false,1)),
                MaskedNotRespondingSymbol = Resp2PNGBase64(PediatricResponseShape.CreateUIElement(UiPediatricResponse.ResponseType.NoResponse, Brushes.Black, true, false, 1)),
                MaskedQuestionable = Resp2PNGBase64(PediatricResponseShape.CreateUIElement(UiPediatricResponse.ResponseType.Questionable, Brushes.Black, true, false, 1))
            };
        }

        private static string Resp2PNGBase64(FrameworkElement ele)
        {
            // The element is created outside any window, so it is measured and arranged at its own
            // Width and Height to get a laid-out size before Utility.Element2PNGBase64 renders it;
            // the result is prefixed to form a PNG data URI.
            ele.Measure(new Size(ele.Width, ele.Height));
            ele.Arrange(new Rect(ele.DesiredSize));
            return "data:image/png;base64," + Utility.Element2PNGBase64(ele, 300);
        }

        /// <summary>
        /// Walks the sorted conditions and emits one pair per condition, filling the missing side
        /// with a mirrored copy. A Right condition remembers its mirror, so an equal Left condition
        /// that comes immediately next is skipped and the pair appears once; any other order yields
        /// two pairs. Example: [Right A, Left A, Left B] gives (Right A, mirrored Left A) and
        /// (mirrored Right B, Left B).
        /// </summary>
        private static IEnumerable<ConditionSidePair> PairLR(IEnumerable<PediatricCondition> conditions)
        {
            var pairs = new List<ConditionSidePair>();
            PediatricCondition lastCondition = null;
            foreach (var condition in conditions)
            {
                if (lastCondition != null && new ConditionComparer().Equals(lastCondition, condition))
                {
                    lastCondition = null;
                    continue;
                }

                if (condition.Routing == RoutingSelection.Right)
                {
                    lastCondition = OpositeSideCondition(condition);
                    pairs.Add(new ConditionSidePair(){Right = condition, Left = lastCondition});
                }
                else
                {
                    lastCondition = null;
                    pairs.Add(new ConditionSidePair() { Right = OpositeSideCondition(condition), Left = condition });
                }
            }

            return pairs;
        }

        /// <summary>
        /// Decides whether response data a belongs on the graph for condition b: the aided
        /// conditions must match, the transducers must fall in the same group, and the routings
        /// must match unless either one is binaural, so binaural data shows on both the left and
        /// the right graph. Null on either side gives false.
        /// </summary>
        private static bool DoesAShowB(PediatricCondition a, PediatricCondition b)
        {
            if (a == null || b == null)
            {
                return false;
            }

            var isSameAidedCondition = a.AidedCondition == b.AidedCondition;
            var isSameRouting = (a.Routing == b.Routing) || b.Routing == RoutingSelection.Binaural || a.Routing == RoutingSelection.Binaural;
            var isSameTransducer = a.Transducer.GetTransducerGroupFrom() == b.Transducer.GetTransducerGroupFrom();
            return isSameAidedCondition && isSameTransducer && isSameRouting;
        }

        /// <summary>
        /// Returns a copy with Right and Left swapped; any other routing, such as binaural, is kept
        /// as it is.
        /// </summary>
        private static PediatricCondition OpositeSideCondition(PediatricCondition condition)
        {
            var result = new PediatricCondition(condition);

            if (condition.Routing == RoutingSelection.Right)
            {
                result.Routing = RoutingSelection.Left;
            }
            else if (condition.Routing == RoutingSelection.Left)
            {
                result.Routing = RoutingSelection.Right;
            }

            return result;
        }

        private static string DrawResponseGraph(PediatricCondition condition, double responseGraphWidth)
        {
            // The Y limit passed to the renderer is 7000 when the 6 kHz option is enabled, else
            // 4800; DrawAudiogramGraph makes the same choice.
            var max6000 = BriteMex.Plugin.Aud.Data.Configuration.PluginConfiguration.Instance.PediatricConfiguration.Enable6kHz;
            var maxY = max6000 ? 7000 : 4800;

            // Response graphs carry only the pediatric clusters that DoesAShowB matches; the tone
            // and speech measurement lists are passed empty.
            var notAnAudiogram = new List<IToneAudiogram>();
            var pediatricAudiogramResponseClusters = AudMeasurements.PediatricResponseData.GetSortedAudiogramClusters(r => DoesAShowB(r, condition));

            var notASpeechMeasurement = new ISpeechMeasurement[0];
            var pediatricSpeechResponseClusters = AudMeasurements.PediatricResponseData.GetSortedSpeechResponses(r => DoesAShowB(r, condition));

            return PediatricGraphsPrint.DrawGraphBase64(notAnAudiogram, pediatricAudiogramResponseClusters,
                    notASpeechMeasurement, pediatricSpeechResponseClusters, responseGraphWidth,
                    maxY);
        }

        private static void AddAudiograms(ref PediatricXml xml, double audiogramGraphWidth)
        {
            xml.AudiogramGraphWidth = audiogramGraphWidth;
            // Each image excludes the opposite routing, so the right graph shows every routing
            // except Left, binaural included, and the left graph the reverse.
            xml.RightAudiogramGraph = DrawAudiogramGraph(RoutingSelection.Left, audiogramGraphWidth);
            xml.LeftAudiogramGraph = DrawAudiogramGraph(RoutingSelection.Right, audiogramGraphWidth);
        }

        private static string DrawAudiogramGraph(RoutingSelection excludeSide, double width)
        {
            var max6000 = BriteMex.Plugin.Aud.Data.Configuration.PluginConfiguration.Instance.PediatricConfiguration.Enable6kHz;
            var maxY = max6000 ? 7000 : 4800;

            // These LINQ filters are deferred and are only evaluated by the renderer; pediatric
            // clusters are passed empty, the reverse of DrawResponseGraph.
            var toneAudiograms = AudMeasurements.Tone.AudiogramList.Where((toneAudiogram) =>
            {
                return PediatricConditionFrom(toneAudiogram.MeasCond).Routing != excludeSide;
            });

            var emptyPediatrics = new PediatricAudiogramResponseCluster[] { };

            var speechMeasurements = AudMeasurements.Speech.SpeechMeasurements.Where((speechMeas) =>
            {
                return PediatricConditionFrom(speechMeas.MeasCond).Routing != excludeSide;
            });

            var emptySpeechPediatrics = new PediatricSpeechResponseCluster[] { };

            return PediatricGraphsPrint.DrawGraphBase64(toneAudiograms, emptyPediatrics,
                speechMeasurements, emptySpeechPediatrics, width,
                maxY);
        }

        private static BriteMex.Plugin.Aud.Logic.IAudioMeasurement AudMeasurements
        {
            get
            {
                // Read again on every access, so each step of one CreatePediatricXml call queries
                // the current service state.
                return AudService.Instance.Audiogram;
            }
        }

        private static IEnumerable<PediatricCondition> GetUniqueConditions()
        {
            var pediatricResponseData = AudMeasurements.PediatricResponseData;
            // Union here uses default equality, so the final Distinct with ConditionComparer is
            // what merges conditions equal in aided condition, transducer and routing across the
            // four sources.
            var allConditions = pediatricResponseData.AudiogramResponses.Distinct(new ConditionComparer())
                .Union(pediatricResponseData.SpeechResponses.Distinct(new ConditionComparer()))
                .Union(AudMeasurements.Tone.AudiogramList.Select((a) => PediatricConditionFrom((IMeasCond)a.MeasCond)).Distinct(new ConditionComparer()))
                .Union(AudMeasurements.Speech.SpeechMeasurements.Select((a) => PediatricConditionFrom((IMeasCond)a.MeasCond)).Distinct(new ConditionComparer()))
                .Distinct(new ConditionComparer());

            var withoutBinauralConditions = new List<PediatricCondition>();
            foreach (var condition in allConditions)
            {
                if (condition.Routing == RoutingSelection.Binaural)
                {
                    // Add a left and a right version of a binaural condition
                    withoutBinauralConditions.Add(new PediatricCondition(condition) { Routing = RoutingSelection.Left });
                    withoutBinauralConditions.Add(new PediatricCondition(condition) { Routing = RoutingSelection.Right });
                }
                else
                {
                    withoutBinauralConditions.Add(condition);
                }
            }

            // Sorting groups conditions by aided condition, then transducer, then routing weight,
            // which puts a condition's two sides next to each other for PairLR. The second
            // Distinct drops duplicates made when a split binaural side equals an existing
            // one-sided condition.
            withoutBinauralConditions.Sort(new ConditionComparer().Compare);
            return withoutBinauralConditions.Distinct(new ConditionComparer());
        }

        private static PediatricCondition PediatricConditionFrom(BriteMex.Plugin.Aud.IMeasCond measCond)
        {
            return new PediatricCondition()
            {
                Routing = measCond.GetRoutingSelection(),
                AidedCondition = measCond.Condition1.AidedConditionFromTHICondition(),
                Transducer = measCond.GetStimulusOutput().GetTransducer(),
            };
        }

        private static string CreateTitleText(PediatricCondition condition)
        {
            // Title text is the transducer name, the resource separator and the aided condition
            // name.
            return condition.Transducer.TransducerSelectionToString() + AudStringResources.SpaceHyphenSpace + EnumUtil.ToString(condition.AidedCondition);
        }
    }

    public class PediatricXml
    {
        public PediatricXml()
        {
            // Initialized here so the factory can add measurements directly.
            this.Measurements = new List<PediatricMeasurementXml>();
        }

        /// <summary>
        /// The image width in Pixel (charts are quadratic, thus: with = height)
        /// </summary>
        [XmlAttribute]
        public double AudiogramGraphWidth { get; set; }

        /// <summary>
        /// The image width in Pixel (charts are quadratic, thus: with = height)
        /// </summary>
        [XmlAttribute]
        public double ResponseGraphWidth { get; set; }

        /// <summary>
        /// The audiogram and graph strings hold what PediatricGraphsPrint.DrawGraphBase64 returns.
        /// </summary>
        [XmlElement]
        public string LeftAudiogramGraph { get; set; }

        [XmlElement]
        public string RightAudiogramGraph { get; set; }

        [XmlElement]
        public PediatricLegendXml Legend { get; set; }

        [XmlArray]
        public List<PediatricMeasurementXml> Measurements { get; set; }
    }

    public class PediatricMeasurementXml
    {
        [XmlAttribute]
        public string Title { get; set; }

        [XmlElement]
        public string LeftGraph { get; set; }

        [XmlElement]
        public string RightGraph { get; set; }
    }

    public class PediatricLegendXml
    {
        public string RespondingSymbol { get; set; }
        public string NotRespondingSymbol { get; set; }
        public string Questionable { get; set; }

        public string MaskedRespondingSymbol { get; set; }
        public string MaskedNotRespondingSymbol { get; set; }
        public string MaskedQuestionable { get; set; }
    }
    
    /// <summary>
    /// Holds the right and left conditions whose graphs are printed under one title.
    /// </summary>
    class ConditionSidePair
    {
        public PediatricCondition Left { get; set; }
        public PediatricCondition Right { get; set; }
    }

    /// <summary>
    /// Orders and equates conditions by aided condition, then transducer, then routing; Equals is
    /// true exactly when Compare returns 0.
    /// </summary>
    class ConditionComparer : IEqualityComparer<PediatricCondition>
    {
        public bool Equals(PediatricCondition x, PediatricCondition y)
        {
            if (Compare(x, y) != 0)
            {
                return false;
            }

            return true;
        }

        public int Compare(PediatricCondition x, PediatricCondition y)
        {
            // Nulls sort first; two nulls, or the same instance, compare equal.
            if (ReferenceEquals(x, y))
            {
                return 0;
            }

            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            
            int aidedConditionCompare = x.AidedCondition.CompareTo(y.AidedCondition);
            if (aidedConditionCompare != 0)
            {
                return aidedConditionCompare;
            }

            int transducerCompare = x.Transducer.CompareTo(y.Transducer);
            if (transducerCompare != 0)
            {
                return transducerCompare;
            }
            
            int routingCompare = RoutingToInt(x.Routing).CompareTo(RoutingToInt(y.Routing));
            if (routingCompare != 0)
            {
                return routingCompare;
            }

            return 0;
        }

        private int RoutingToInt(RoutingSelection routing)
        {
            // Maps a routing's underlying integer 0, 1 or 2 to the sort weight 1, 0 or 2, so the
            // value 1 sorts first; any routing outside 0..2 throws IndexOutOfRangeException.
            int[] weights = { 1, 0, 2 };
            return weights[(int)routing];
        }

        public int GetHashCode(PediatricCondition condition)
        {
            if (ReferenceEquals(condition, null))
            {
                return 0;
            }
            // Shifts and ORs the three part hashes; for example, aided 1, transducer 2 and routing
            // 1 give ((8|2)<<2)|1 = 41. Equal conditions share all three parts, so they hash
            // alike.
            return (((condition.AidedCondition.GetHashCode() << 3) | condition.Transducer.GetHashCode()) << 2) | (condition.Routing.GetHashCode());
        }
    }
}
