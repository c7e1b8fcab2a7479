/*
 * Pairs an integer stimulus level with display text that the constructor computes once through
 * StimulusLevelConverter; each item creates its own converter instance.
 */
using BriteMex.Plugin.Rem.UI.RequiredMeasurements;
using System;
using System.Text;

namespace BriteMex.Plugin.Rem.UI.RequiredMeasurements
{
  public class StimulusLevelItem
  {
    StimulusLevelConverter _converter = new StimulusLevelConverter();
    public StimulusLevelItem(int value)
    {
      DisplayValue = (string)_converter.Convert(value, typeof(int), null, null);
      Value = value;
    }


    public int Value { get; private set; }
    public string DisplayValue { get; private set; }
  }
}
