/*
 * Builds the speech symbol table from an XML resource embedded in the assembly. Each Appearance
 * element's Symbols attribute is a tag string. Entries tagged Unsupported, Arrow or BSA, or
 * lacking Speech, are skipped. The rest are parsed into a SpeechSymbolCondition key (ear,
 * transducer, test type, response, aid, masking, SNR) paired with a SymbolAppearance (image, dash
 * style, offsets, ear color). All tag checks are ordinal, case-sensitive substring tests, so a tag
 * matches anywhere in the string, and several parsers throw InvalidDataException on tag
 * combinations they treat as conflicting.
 */
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Xml.Linq;
using Response = IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.Response;

namespace IxbeVel.Audiometry.SpeechConfigurationModel.Symbol
{
    public class SymbolXmlReader
    {
        /// <summary>
        /// Manifest resource name of the embedded symbol XML; it has to match the resource name
        /// compiled into this assembly.
        /// </summary>
        private const string DefaultXmlResPath = "IxbeVel.Audiometry.SpeechConfigurationModel.Symbol.ANSI.xml";

        public SpeechSymbolDefinitions Read()
        {
            return ConstructAndGetSymbolDictionary();
        }

        private SpeechSymbolDefinitions ConstructAndGetSymbolDictionary()
        {
            SpeechSymbolDefinitions speechSymbols = null;

            // If no resource has this name the stream is null and the StreamReader constructor
            // throws ArgumentNullException.
            using (Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DefaultXmlResPath))
            {
                using (StreamReader sReader = new StreamReader(resStream))
                {
                    speechSymbols = new SpeechSymbolDefinitions();
                    // Matches on LocalName, so Appearance elements are found at any depth and
                    // under any XML namespace.
                    var appearances = XDocument.Load(sReader).Descendants().Where(p => p.Name.LocalName == ("Appearance"));

                    if (appearances != null)
                    {
                        foreach (XElement appear in appearances)
                        {
                            // Elements without an ImageFile attribute are skipped entirely.
                            if (appear.Attribute("ImageFile") != null
                                && appear.Attribute("ImageFile").Value != null)
                            {
                                string imageFile = appear.Attribute("ImageFile").Value;

                                //Retreive of symbol tags
                                string tags = appear.Attribute("Symbols").Value;

                                //Unsupported symbols are skipped
                                if (tags.Contains("Unsupported")) continue;

                                //As of now Speech Symbols are only considered
                                if (tags.Contains("Speech") == false) continue;

                                //ignoring arrows
                                if(tags.Contains("Arrow")) continue;

                                //Ignoring BSA Symbol as well
                                if(tags.Contains("BSA")) continue;

                                //parse of symbol tags
                                TransducerType symbolType = GetTransducerTypeFromTags(tags);

                                SpeechTestType testType = GetSpeechTestTypeFromTags(tags);

                                Response response = GetResponseFromTags(tags);

                                Aided aided = GetAidFromTags(tags);

                                bool masked = tags.Contains("Masked");

                                bool snr = tags.Contains("SNR");

                                Ears ear = GetEarFromTags(tags);

                                // Stays null when the element has no DashStyle attribute or when
                                // GetLineStyle recognises none of its names.
                                DashStyle lineStyle = null;

                                if (appear.Attribute("DashStyle") != null)
                                {
                                    lineStyle = GetLineStyle(appear.Attribute("DashStyle").Value);
                                }

                                // Missing or unparsable offsets become 0.
                                double offsetX = GetOffsetValue(appear, "VertOffset");
                                double offsetY = GetOffsetValue(appear, "HorOffset");

                                SymbolAppearance symbolAppearance = new SymbolAppearance(imageFile, lineStyle, offsetX, offsetY, GetColor(ear));
                                SpeechSymbolCondition symbol = new SpeechSymbolCondition(ear, symbolType, testType, response, aided, masked, snr);

                                speechSymbols.Add(symbol, symbolAppearance);
                            }
                        }
                    }
                }
            }

            return speechSymbols;
        }

        /// <summary>
        /// Defaults to Headphone; FreeField sets Freefield and BoneConduction then overrides it, so
        /// a tag string with both yields Bone. The final check throws InvalidDataException when
        /// BoneConduction appears together with the text Freefield.
        /// </summary>
        private TransducerType GetTransducerTypeFromTags(string tags)
        {
            var transducerType = TransducerType.Headphone;
            if (tags.Contains("FreeField"))
            {
                transducerType = TransducerType.Freefield;
            }
            if (tags.Contains("BoneConduction"))
            {
                transducerType = TransducerType.Bone;
            }
            if (tags.Contains("BoneConduction") && tags.Contains("Freefield"))
            {
                throw new InvalidDataException();
            }
            return transducerType;
        }

        /// <summary>
        /// Later checks win: for "SRT SDT" the result is SDT, and with none of the four tags it
        /// stays Other. MCL together with UCL throws InvalidDataException instead of picking one.
        /// </summary>
        private SpeechTestType GetSpeechTestTypeFromTags(string tags)
        {
            var testType = SpeechTestType.Other;
            if (tags.Contains("SRT"))
            {
                testType = SpeechTestType.SRT;
            }
            if (tags.Contains("SDT"))
            {
                testType = SpeechTestType.SDT;
            }
            if (tags.Contains("MCL"))
            {
                testType = SpeechTestType.MCL;
            }
            if (tags.Contains("UCL"))
            {
                testType = SpeechTestType.UCL;
            }
            if (tags.Contains("MCL") && tags.Contains("UCL"))
            {
                throw new InvalidDataException();
            }
            return testType;
        }

        /// <summary>
        /// Same last-match rule: DidNotTest beats CouldNotTest, which beats AlwaysResponse, which
        /// beats NoResponse, and with none of them the result stays Undefined. NoResponse together
        /// with AlwaysResponse throws InvalidDataException.
        /// </summary>
        private Response GetResponseFromTags(string tags)
        {
            var response = Response.Undefined;
            if (tags.Contains("NoResponse"))
            {
                response = Response.NoResponse;
            }
            if (tags.Contains("AlwaysResponse"))
            {
                response = Response.AlwaysResponse;
            }
            if (tags.Contains("CouldNotTest"))
            {
                response = Response.CouldNotTest;
            }
            if (tags.Contains("DidNotTest"))
            {
                response = Response.DidNotTest;
            }
            if (tags.Contains("NoResponse") && tags.Contains("AlwaysResponse"))
            {
                throw new InvalidDataException();
            }
            return response;
        }

        /// <summary>
        /// Returns on the first match, so Aided1 takes precedence over Aided2; with neither tag the
        /// symbol is Unaided.
        /// </summary>
        private Aided GetAidFromTags(string tags)
        {
            if (tags.Contains("Aided1"))
            {
                return Aided.Aided1;
            }
            if (tags.Contains("Aided2"))
            {
                return Aided.Aided2;
            }
            if (tags.Contains("Aided1") && tags.Contains("Aided2"))
            {
                throw new InvalidDataException();
            }

            return Aided.Unaided;
        }

        /// <summary>
        /// Binaural takes precedence over Right; any tag string with neither counts as Left,
        /// whether or not it says Left.
        /// </summary>
        private Ears GetEarFromTags(string tags)
        {
            Ears ear = Ears.Left;

            if (tags.Contains("Binaural"))
            {
                ear = Ears.Binaural;
            }
            else if (tags.Contains("Right"))
            {
                ear = Ears.Right;
            }

            return ear;
        }

        /// <summary>
        /// Later, longer names override shorter ones they contain: "DashDotDot" also contains Dash,
        /// Dot and DashDot, so it passes every check after Solid and ends as DashDotDot. A string
        /// with no recognised name returns null.
        /// </summary>
        private DashStyle GetLineStyle(string tags)
        {
            DashStyle lineStyle = null;
            if (tags.Contains("Solid"))
            {
                lineStyle = DashStyles.Solid;
            }
            if (tags.Contains("Dash"))
            {
                lineStyle = DashStyles.Dash;
            }
            if (tags.Contains("Dot"))
            {
                lineStyle = DashStyles.Dot;
            }
            if (tags.Contains("DashDot"))
            {
                lineStyle = DashStyles.DashDot;
            }
            if (tags.Contains("DashDotDot"))
            {
                lineStyle = DashStyles.DashDotDot;
            }
            return lineStyle;
        }

        /// <summary>
        /// double.TryParse uses the current culture and leaves retVal at 0 when parsing fails, so a
        /// bad value becomes 0 instead of throwing.
        /// </summary>
        private double GetOffsetValue(XElement element, string attribute)
        {
            double retVal = 0;
            if (element.Attribute(attribute) != null)
            {
                double.TryParse(element.Attribute(attribute).Value, out retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Left is blue, Right is red, and every other ear value, such as Binaural, is black.
        /// </summary>
        private Color GetColor(Ears ear)
        {
            switch (ear)
            {
                case Ears.Left: return Colors.Blue;
                case Ears.Right: return Colors.Red;
                default: return Colors.Black;
            }
        }
    }
}
