/*
 * Supplies Int16 type converters that offer a fixed, exclusive list of standard values, as a
 * property grid drop-down would show, plus an attribute that clamps a number to a range.
 * DynamicStandardValuesIntConverter keeps the list in values and the matching collection in svc.
 * Derived constructors run after its default 1..10 list is set and replace both fields. The lists
 * follow the ranges that StimulusIntensity and ThresholdStimulusIntensityCalculator enforce.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using System;
    using System.ComponentModel;
    using System.Collections;

    public class ThresholdStimulusIntensityIncrementConverter : TympStimulusIntensityIncrementConverter
      {
        public ThresholdStimulusIntensityIncrementConverter()
        {
			        // These are the step choices the threshold calculator's Incement setter
			        // accepts.
			        values = new ArrayList(new short[] { 1, 2, 5, 10 });
        }
      }

    public abstract class DynamicStandardValuesIntConverter : Int16Converter
      {
          protected ArrayList values = null;
          /// <summary>
          /// GetStandardValues returns this collection, so it must be rebuilt whenever values
          /// changes, as the Values setter does.
          /// </summary>
          protected TypeConverter.StandardValuesCollection svc;

          [CLSCompliant(false)]
          public ArrayList Values
          {
              get { return values; }
              set
              {
                  values = value;
                  svc = new TypeConverter.StandardValuesCollection(values);
              }
          }

          public DynamicStandardValuesIntConverter()
          : base()
          {
              Values = new ArrayList(new short[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10 });
          }
           
          public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
          {
              return true;
          }

          public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
          {
              // Exclusive means only the listed values are offered, with no free text entry.
              return true;
          }

          public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
          {
              return svc;
          }

          public TypeConverter.StandardValuesCollection StandardValues
          {
              get { return svc; }
              // Copies the given collection into values so both fields describe the same list.
              set { values = new ArrayList(value); svc = value; }
          }
      }

    public class TympStimulusIntensityMaxConverter : DynamicStandardValuesIntConverter
      {
          public TympStimulusIntensityMaxConverter()
          : base()
          {
              // Steps of 5 from 50 to 100, the range StimulusIntensity accepts for MaxLevel.
              values = new ArrayList(new short[] { 50, 55, 60, 65, 70, 75, 80, 85, 90, 95, 100 });
              svc = new TypeConverter.StandardValuesCollection(values);
          }
      }

    public class ThresholdStimulusIntensityStartConverter : DynamicStandardValuesIntConverter
      {
				public const int ThresholdStimulusIntensityMin = 50;
				public ThresholdStimulusIntensityStartConverter() 
				{
					// Steps of 5 from 50 to 105, within the calculator's 50..105 range for the
					// start level.
					values = new ArrayList(new short[] { ThresholdStimulusIntensityMin, 55, 60, 65, 70, 75, 80, 85, 90, 95, 100, 105 });
					svc = new TypeConverter.StandardValuesCollection(values);
				}
      }

    public class ThresholdStimulusIntensityEndConverter : DynamicStandardValuesIntConverter
      {
				public const int ThresholdStimulusIntensityMax = 105;

				public ThresholdStimulusIntensityEndConverter() 
				{
                    values = new ArrayList(new short[] { 50, 55, 60, 65, 70, 75, 80, 85, 90, 95, 100, ThresholdStimulusIntensityMax });
					svc = new TypeConverter.StandardValuesCollection(values);
				}
      }

    public class TympNumberOfStimulusIntensitiesConverter : DynamicStandardValuesIntConverter
      {
          public TympNumberOfStimulusIntensitiesConverter()
          : base()
          {
              // Counts 1 to 3, matching NumberOfMin and NumberOfMax.
              values = new ArrayList(new short[] { 1, 2, 3 });
              svc = new TypeConverter.StandardValuesCollection(values);
          }
      }

    public class MaxMinValueAttribute : System.Attribute
    {
        double myMinValue;
        double myMaxValue;

        public double MinValue
        {
            get { return myMinValue; }
            set { myMinValue = value; }
        }

        public double MaxValue
        {
            get { return myMaxValue; }
            set { myMaxValue = value; }
        }

        public double ValidateValue(double value)
        {
            // Clamps the value, checking the upper bound first. With bounds 50 and 100, an input
            // of 120 gives 100 and 30 gives 50. Both bounds are 0 unless set.
            if (value > MaxValue)
            {
                return MaxValue;
            }
            if (value < MinValue)
            {
                return MinValue;
            }
            return value;
        }
    }
}
