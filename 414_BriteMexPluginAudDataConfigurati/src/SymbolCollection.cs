/*
 * Serializable list form of a SymbolDictionary, written under a SymbolSet root with
 * ArrayOfAppearance and Appearance elements, converting to and from the dictionary.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using BriteMex.MeasureControl;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
  [XmlRoot("SymbolSet")]
  public class SymbolCollection
  {
    [XmlArray(ElementName="ArrayOfAppearance")]
    [XmlArrayItem(typeof(SymbolAppearance), ElementName="Appearance")]
    public List<SymbolAppearance> Appearance;

    public SymbolCollection()
    {
      this.Appearance = new List<SymbolAppearance>();
    }

    /// <summary>
    /// Only the values are copied; keys are rebuilt from each appearance's Symbols on read.
    /// </summary>
    public SymbolCollection(SymbolDictionary symbols)
    {
      this.Appearance = new List<SymbolAppearance>();
      foreach (SymbolAppearance lAppearance in symbols.Values)
      {
        this.Appearance.Add(lAppearance);
      }
    }

		public SymbolDictionary Symbols
		{
			get
			{
				// A new dictionary is built on every access, so adding to it does not change
				// Appearance.
				SymbolDictionary lSymbols = new SymbolDictionary();
				foreach (SymbolAppearance lAppearance in this.Appearance)
				{
					lSymbols.Add(lAppearance.Symbols, lAppearance);
				}
				return lSymbols;
			}
		}
  }
}
