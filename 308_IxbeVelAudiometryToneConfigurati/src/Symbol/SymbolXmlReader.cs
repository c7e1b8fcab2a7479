/*
 * Builds a ToneSymbolDefinition from an XML document embedded in this assembly, mapping each
 * audiogram symbol's condition to how it is drawn. Read loads the resource and walks every element
 * named Appearance. For each one with an ImageFile, the Get...FromXmlTags helpers decode its
 * Symbols attribute, a tag string, into a ToneSymbolCondition. The element's DashStyle, VertOffset
 * and HorOffset attributes, plus a colour chosen from the ear, form the SymbolAppearance stored
 * against that condition. Tags are matched by substring, so the order of checks and the conflict
 * checks in each helper decide the result.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Xml.Linq;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Common;
using Ears = IxbeVel.Audiometry.Interface.Ears;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Symbol
{
     class SymbolXmlReader
     {
          /// <summary>
          /// Manifest resource name of the embedded XML; if no resource has this name,
          /// GetManifestResourceStream returns null and the StreamReader constructor throws.
          /// </summary>
          private const string DEFAULT_XML_RES_PATH = "IxbeVel.Audiometry.ToneConfigurationModel.Symbol.ANSI.xml";

          /// <summary>
          /// Each call opens and parses the embedded resource again and returns a new definition,
          /// since the class keeps no state.
          /// </summary>
          public ToneSymbolDefinition Read()
          {
               return ConstructConditionsToSymbolDictionary();
          }

          private ToneSymbolDefinition ConstructConditionsToSymbolDictionary()
          {
               ToneSymbolDefinition symbolDictionary = null;

               // Both the resource stream and the reader are disposed when parsing ends; the
               // definition is created inside, so it exists only once the resource has opened.
               using (Stream myBlobStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DEFAULT_XML_RES_PATH))
               using (var reader = new StreamReader(myBlobStream))
               {
                    symbolDictionary = new ToneSymbolDefinition();

                    // Matching on LocalName finds Appearance elements at any depth and whatever
                    // XML namespace they are in.
                    var symbols = XDocument.Load(reader).Descendants().Where(p => p.Name.LocalName == "Appearance");
                    if (symbols != null)
                    {
                         foreach (var symbol in symbols)
                         {
                              if (symbol.Attribute("ImageFile") != null && symbol.Attribute("ImageFile").Value != null)
                              {
                                   var imageFile = symbol.Attribute("ImageFile").Value;
                                   var symbolTags = symbol.Attribute("Symbols").Value;

                                   // Symbols whose tags contain Unsupported, Speech or Arrow
                                   // anywhere in the string are skipped, so no condition is added
                                   // for them.
                                   if (!symbolTags.Contains("Unsupported") && !symbolTags.Contains("Speech") && !symbolTags.Contains("Arrow"))
                                   {
                                        var transducerType = GetTransducerTypeFromXmlTags(symbolTags);

                                        var levelType = GetLevelTypeFromXmlTags(symbolTags);

                                        var response = GetResponseFromXmlTags(symbolTags);

                                        var aidedCondition = GetAidedConditionFromXmlTags(symbolTags);

                                        var masked = symbolTags.Contains("Masked");

                                        var bsa = symbolTags.Contains("BSA");

                                        var sameLevel = false;
                                        // SameLevel counts only for BSA symbols; on any other
                                        // symbol the tag is ignored and sameLevel stays false.
                                        if (bsa)
                                        {
                                             sameLevel = symbolTags.Contains("SameLevel");
                                        }

                                        var arrow = symbolTags.Contains("Arrow");

                                        var ears = GetEarsFromTags(symbolTags);

                                        // Stays null when the element has no DashStyle attribute
                                        // or when GetLineStyle finds no known style name in it.
                                        DashStyle lineStyle = null;
                                        if (symbol.Attribute("DashStyle") != null)
                                        {
                                             lineStyle = GetLineStyle(symbol.Attribute("DashStyle").Value);
                                        }

                                        // A missing or unparseable offset becomes 0.
                                        var vertOffset = GetOffsetValue(symbol, "VertOffset");
                                        var horOffset = GetOffsetValue(symbol, "HorOffset");

                                        var condition = new ToneSymbolCondition(ears, transducerType, levelType, response, aidedCondition, masked, bsa, sameLevel, arrow);
                                        var appearance = new SymbolAppearance(imageFile, lineStyle, vertOffset, horOffset, GetColor(ears));

                                        symbolDictionary.Add(condition, appearance);
                                   }
                              }
                         }
                    }

               }

               return symbolDictionary;
          }

          /// <summary>
          /// Defaults to air conduction, and FreeField or BoneConduction overrides that default. A
          /// tag string naming both is rejected with InvalidDataException instead of one being
          /// picked.
          /// </summary>
          private TransducerType GetTransducerTypeFromXmlTags(string tags)
          {
               TransducerType transducerType = TransducerType.AirConduction;
               if (tags.Contains("FreeField"))
               {
                    transducerType = TransducerType.FreeField;
               }

               if (tags.Contains("BoneConduction"))
               {
                    transducerType = TransducerType.BoneConduction;
               }

               if(tags.Contains("BoneConduction") && tags.Contains("FreeField"))
               {
                    throw new InvalidDataException();
               }

               return transducerType;
          }

          /// <summary>
          /// None unless UCL or MCL appears in the tags; a tag string with both throws
          /// InvalidDataException.
          /// </summary>
          private LevelType GetLevelTypeFromXmlTags(string tags)
          {
               LevelType levelType = LevelType.None;
               if(tags.Contains("UCL"))
               {
                    levelType = LevelType.UncomfortableLevel;
               }

               if(tags.Contains("MCL"))
               {
                    levelType = LevelType.MostComfortableLevel;
               }

               if(tags.Contains("MCL") && tags.Contains("UCL"))
               {
                    throw new InvalidDataException();
               }

               return levelType;
          }

          /// <summary>
          /// Checks run in order and the last matching tag wins, so "NoResponse DidNotTest" yields
          /// DidNotTest. Only the NoResponse plus AlwaysResponse pair is rejected; every other
          /// combination is settled by this order.
          /// </summary>
          private Response GetResponseFromXmlTags(string tags)
          {
               Response response = Response.Normal;
               if(tags.Contains("NoResponse"))
               {
                    response = Response.NoResponse;
               }

               if(tags.Contains("AlwaysResponse"))
               {
                    response = Response.AlwaysRespond;
               }

               if(tags.Contains("CouldNotTest"))
               {
                    response = Response.CouldNotTest;
               }

               if(tags.Contains("DidNotTest"))
               {
                    response = Response.DidNotTest;
               }

               if(tags.Contains("NoResponse") && tags.Contains("AlwaysResponse"))
               {
                    throw new InvalidDataException();
               }

               return response;
          }

          /// <summary>
          /// Unaided by default; Aided1 or Aided2 selects one aided condition, and a tag string
          /// with both throws InvalidDataException.
          /// </summary>
          private Aided GetAidedConditionFromXmlTags(string tags)
          {
               Aided aided = Aided.Unaided;
               if(tags.Contains("Aided1"))
               {
                    aided = Aided.Aided1;
               }

               if(tags.Contains("Aided2"))
               {
                    aided = Aided.Aided2;
               }

               if(tags.Contains("Aided1") && tags.Contains("Aided2"))
               {
                    throw new InvalidDataException();
               }

               return aided;
          }

          /// <summary>
          /// Binaural takes precedence over Right, and any tag string naming neither, including one
          /// with no ear tag at all, maps to Left.
          /// </summary>
          private Ears GetEarsFromTags(string tags)
          {
               Ears ears = Ears.Left;
               if (tags.Contains("Binaural"))
               {
                    ears = Ears.Binaural;
               }
               else if (tags.Contains("Right"))
               {
                    ears = Ears.Right;
               }

               return ears;
          }

          /// <summary>
          /// The checks run from least to most specific, and each later match overwrites the
          /// earlier ones. "DashDotDot" contains "Dash", "Dot" and "DashDot" but still ends as
          /// DashDotDot, so reordering these blocks would change the result. Returns null when none
          /// of the names appear.
          /// </summary>
          private DashStyle GetLineStyle(String tags)
          {
               DashStyle lineType = null;

               if(tags.Contains("Solid"))
               {
                    lineType = DashStyles.Solid;
               }

               if(tags.Contains("Dash"))
               {
                    lineType = DashStyles.Dash;
               }

               if(tags.Contains("Dot"))
               {
                    lineType = DashStyles.Dot;
               }

               if(tags.Contains("DashDot"))
               {
                    lineType = DashStyles.DashDot;
               }

               if(tags.Contains("DashDotDot"))
               {
                    lineType = DashStyles.DashDotDot;
               }

               return lineType;
          }

          /// <summary>
          /// Parses with the invariant culture, so "1.5" reads as 1.5 whatever the machine locale.
          /// A missing attribute gives 0, and so does a failed parse, because TryParse writes 0
          /// when it fails.
          /// </summary>
          private double GetOffsetValue(XElement element, string attribute)
          {
               double value = 0;

               var attributeObj = element.Attribute(attribute);
               if (attributeObj != null)
               {
                    double.TryParse(attributeObj.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
               }
               return value;
          }

          /// <summary>
          /// Left-ear symbols are blue and right-ear symbols red; every other Ears value, such as
          /// Binaural, is black.
          /// </summary>
          private System.Windows.Media.Color GetColor(Ears ear)
          {
               switch (ear)
               {
                    case Ears.Left: return System.Windows.Media.Colors.Blue;
                    case Ears.Right: return System.Windows.Media.Colors.Red;
                    default: return System.Windows.Media.Colors.Black;
               }
          }
     }
}
