/*
 * Models reflex stimulus levels in two ways and moves them to and from a t_ReflexAuto record.
 * StimulusIntensity keeps a top level, a step and a count, and derives the start level as the
 * lowest level of that series. ThresholdStimulusIntensityCalculator keeps a top level and a start
 * level and rounds both down to the step when they are read. In both classes, setters ignore
 * rejected values, an accepted change sets a dirty flag, and Update copies the values out and then
 * reports and clears that flag.
 */
namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
	using System;
    using System.Collections.Generic;
    using System.Collections;
	using HHImpDef;

	/// <summary>
	/// Empty base with no members.
	/// </summary>
	internal class StimulusIntensityBase
	{ 
		public StimulusIntensityBase()
		{

		}
	}

	internal class StimulusIntensity : StimulusIntensityBase
	{
        /// <summary>
        /// The top level must be 50 to 100 in steps of 5, the count 1 to 3, and the step 10, 15 or
        /// 20.
        /// </summary>
        private const short MaxLevelMin = 50;
        private const short MaxLevelMax = 100;
        private const short MaxLevelInc = 5;

		private const short NumberOfDefault = 1;
		private const short NumberOfMin = 1;
		private const short NumberOfMax = 3;
		private const short NumberOfInc = 1;

		private const short IncrementDefault = 10;
		private const short IncrementMin = 10;
		private const short IncrementMax = 20;
		private const short IncrementInc = 5;

		private bool myIsDirty = false;

        private short myMaxLevel = MaxLevelMax;
		private short myNumberOf = NumberOfDefault;
		private short myIncement = IncrementDefault;

        public short MaxLevel
        {
            get
            {
                return myMaxLevel;
            }

            set
            {
                if (ValidateFromSerieOfShorts(MaxLevelMin, MaxLevelMax, MaxLevelInc, value))
                {
                    if (myMaxLevel != value)
                    {
                        IsDirty = true;
                    }

                    myMaxLevel = value;
                }
            }
        }

		public short MinLevel
		{
			get
			{
				// Example: top 70, count 3 and step 15 give 40, which is under 50. The count then
				// drops to 2 and the recursive read gives 55. Recursion ends because a count of 1
				// yields the top level, which is at least 50. A read can therefore change NumberOf
				// and set IsDirty.
				int minLevel = MaxLevel - (NumberOf - 1) * Incement;

				if (minLevel < (int)MaxLevelMin)
				{
					NumberOf--;
					minLevel = MinLevel;
				}

				return (short)minLevel;
			}

			private set
			{
				if (ValidateFromSerieOfShorts(MaxLevelMin, MaxLevelMax, MaxLevelInc, value))
				{
					// Integer division turns a start level back into a count, clamped to 1..3. For
					// example, top 100, start 80 and step 10 give 3. This writes the field
					// directly, so IsDirty is not set.
					int numberOf = (MaxLevel - (int)value) / Incement + 1;

                    if (numberOf > NumberOfMax)
                    {
                        numberOf = NumberOfMax;
                    }

                    if (numberOf < NumberOfMin)
                    {
                        numberOf = NumberOfMin;
                    }

					myNumberOf = (short)numberOf;
				}
			}
		}

		public short NumberOf
		{
			get
			{
				return myNumberOf;
			}

			set
			{
				if (ValidateFromSerieOfShorts(NumberOfMin, NumberOfMax, NumberOfInc, value))
				{
					if (myNumberOf != value)
					{
						IsDirty = true;
						myNumberOf = value;
					}
				}
			}
		}

		public short Incement
		{
			get
			{
				return myIncement;
			}

			set
			{
				if (ValidateFromSerieOfShorts(IncrementMin, IncrementMax, IncrementInc, value))
				{
					if (myIncement != value)
					{
						IsDirty = true;
					}

					myIncement = value;
				}
			}
		}

		public bool IsDirty
		{
			get
			{
				return myIsDirty;
			}

			private set
			{
				myIsDirty = value;
			}
		}

		public StimulusIntensity(t_ReflexAuto reflexAuto)
		{
			Initialize(reflexAuto);
		}

		public StimulusIntensity(short incrementLevel, short maxLevel, short numberOf)
		{
			Incement = incrementLevel;
			MaxLevel = maxLevel;
			NumberOf = numberOf;

			IsDirty = false;
		}

		public void Initialize(t_ReflexAuto reflexAuto)
		{
            // The step and top level go first because the MinLevel setter measures from them. A
            // rejected value keeps the previous one.
            Incement = reflexAuto.IncrementLevel_dB;
			MaxLevel = reflexAuto.MaxLevel_dB;
			MinLevel = reflexAuto.StartLevel_dB;
			IsDirty = false;
		}
	
		/// <returns>True if one or more value are updated to reflexAuto</returns>
		public bool Update(ref t_ReflexAuto reflexAuto)
		{
			// The flag is captured before MinLevel is read, so a count reduced during that read is
			// cleared below and not reported.
			bool returnValue = IsDirty;
            reflexAuto.IncrementLevel_dB = Incement;
			reflexAuto.MaxLevel_dB = MaxLevel;
			reflexAuto.StartLevel_dB = MinLevel;
			IsDirty = false;
			return returnValue;
		}

		public bool Update()
		{
			bool returnValue = IsDirty;
			IsDirty = false;
			return returnValue;
		}

		private bool ValidateFromSerieOfShorts(int minValue, int maxValue, int increments, short value)
		{
			// Accepts a value that has the minimum's remainder modulo the step and lies in range.
			// For example, min 50 with step 5 accepts 50, 55 and so on up to the maximum, and
			// rejects 52.
			int remainder = minValue % increments;

			if ((value % increments) != remainder)
			{
				return false;
			}

			if (value < minValue)
			{
				return false;
			}

			if (value > maxValue)
			{
				return false;
			}

			return true;
		}

		public ICollection ValidValuesForNumberOf
		{
			get
			{
                List<short> list = new List<short>();

				// Example: top 70 and step 15 keep levels 70 and 55 but not 40, giving {1, 2}.
				// Because the top level is at least 50, count 1 is always listed.
				for (int i = 0; i < NumberOfMax; i++)
				{
					if (MaxLevel - i * Incement >= (int)MaxLevelMin)
					{
                        list.Add((short)(i + 1));
					}
				}

                // Shrinking the stored count to fit the list also marks IsDirty.
                if (NumberOf > list.Count)
				{
					NumberOf = (short)list.Count;
				}

                return list;

			}
		}

	}

    // Different from Tymp
    internal class ThresholdStimulusIntensityCalculator : StimulusIntensityBase
    {
        /// <summary>
        /// Validation allows any whole level from 50 to 105. Rounding to the step (1, 2, 5 or 10)
        /// happens in the getters.
        /// </summary>
        private const short MaxLevelMinValue = 50;
        private const short MaxLevelMaxValue = 105;
        private const short MaxLevelDefault = 105;

        private const short StartLevelMinValue = 50;
        private const short StartLevelMaxValue = 105;
        private const short StartLevelDefault = 80;

        private bool myIsDirty = false;

        private short myMaxLevel = MaxLevelDefault;
        private short myStartLevel = StartLevelDefault;
        private short myIncement = 5;

        public short MaxLevel
        {
            get
            {
                // Rounds down to a multiple of the step, then lifts the result to the raw start
                // level if that is higher; for example, 103 with step 5 reads as 100. The field is
                // unchanged, but any difference sets IsDirty.
                short result = myMaxLevel;
                result -= (short)(result % Incement);

                if (result < myStartLevel)
                {
                    result = myStartLevel;
                }

                if (result != myMaxLevel)
                {
                    IsDirty = true;
                }
                return result;
            }

            set
            {
                if (ValidateFromSerieOfShorts(MaxLevelMinValue, MaxLevelMaxValue, 1, value))
                {
                    if (myMaxLevel != value)
                    {
                        IsDirty = true;
                    }

                    myMaxLevel = value;
                }
            }
        }

        public short StartLevel
        {
            get
            {
                // The same rounding applies here, capped at the raw top level, so 83 with step 5
                // reads as 80.
                short result = myStartLevel;
                result -= (short)(result % Incement);

                if (result > myMaxLevel)
                {
                    result = myMaxLevel;
                }

                if (result != myStartLevel)
                {
                    IsDirty = true;
                }
                return result;
            }
            set
            {
                if (ValidateFromSerieOfShorts(StartLevelMinValue, StartLevelMaxValue, 1, value))
                {
                    if (myStartLevel != value)
                    {
                        IsDirty = true;
                    }

                    myStartLevel = value;
                }
            }
        }

        public short Incement
        {
            get
            {
                return myIncement;
            }
            set
            {
                List<short> validIncrementValues = new List<short>(new short[] { 1,2,5,10 });
                
                if (validIncrementValues.Contains(value))
                {
                    // Re-rounds the top level through the setter. For example, 105 with new step
                    // 10 becomes 100 and marks IsDirty. Since 50 is a multiple of every allowed
                    // step, the result stays valid.
                    MaxLevel -= (short)(MaxLevel % (short)value);
                    myIncement = value;
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                return myIsDirty;
            }

            private set
            {
                myIsDirty = value;
            }
        }

        public ThresholdStimulusIntensityCalculator(t_ReflexAuto reflexAuto)
        {
            Initialize(reflexAuto);
        }

        public ThresholdStimulusIntensityCalculator(short incement, short maxLevel, short startLevel)
        {
            Incement = incement;
            MaxLevel = maxLevel;
            StartLevel = startLevel;

            IsDirty = false;
        }

        public void Initialize(t_ReflexAuto reflexAuto)
        {
            Incement = reflexAuto.IncrementLevel_dB;
            MaxLevel = reflexAuto.MaxLevel_dB;
            StartLevel = reflexAuto.StartLevel_dB;
            IsDirty = false;
        }

        public bool Update(ref t_ReflexAuto reflexAuto)
        {
            // The getters may set IsDirty while rounding, and the flag is captured afterwards, so
            // rounding counts as a change.
            reflexAuto.IncrementLevel_dB = Incement;
            reflexAuto.MaxLevel_dB = MaxLevel;
            reflexAuto.StartLevel_dB = StartLevel;
            
            bool returnValue = IsDirty;
            IsDirty = false;
            return returnValue;
        }

   
        public ICollection ValidValuesForMaxLevel
        {
            get
            {
                List<short> list = new List<short>();

                int startLevel = StartLevel;

                int incement = Incement;
                // Builds a descending list from 105 rounded down to the step, stopping at the
                // start level; step 10 with start 80 gives 100, 90, 80.
                int maxLevel = MaxLevelMaxValue;
                maxLevel -= (MaxLevelMaxValue % incement);

                while (maxLevel >= startLevel)
                {
                    list.Add((short)maxLevel);
                    maxLevel -= incement;
                }

                return list;
            }
        }

        public ICollection ValidValuesForStartLevel
        {
            get
            {
                List<short> list = new List<short>();

                // Builds an ascending list from 50 up to the top level; step 10 with top 100 gives
                // 50, 60 and so on up to 100.
                int maxLevel = MaxLevel;
                int incement = Incement;

                // minLevel = 50
                int minLevel = MaxLevelMinValue;

                while (minLevel <= maxLevel)
                {
                    list.Add((short)minLevel);
                    minLevel += incement;
                }

                return list;
            }
        }

        private bool ValidateFromSerieOfShorts(int minValue, int maxValue, int increments, short value)
        {
            int remainder = minValue % increments;

            if ((value % increments) != remainder)
            {
                return false;
            }

            if (value < minValue)
            {
                return false;
            }

            if (value > maxValue)
            {
                return false;
            }

            return true;
        }
    }
}
