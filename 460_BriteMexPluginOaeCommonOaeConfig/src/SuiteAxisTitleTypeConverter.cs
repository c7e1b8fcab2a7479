using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Converts a numer to microseconds.
    /// </summary>
    public class MicroSecondConverter : UnitTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the MicroSecondConverter class. 
        /// </summary>
        public MicroSecondConverter()
            : base(StringResource.strMicroSecond)
        {
        }
    }

    /// <summary>
    /// Converts a number to milliseconds.
    /// </summary>
    public class MilliSecondConverter : UnitTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the MilliSecondConverter class. 
        /// </summary>
        public MilliSecondConverter()
            : base(StringResource.strMilliSecond)
        {
        }
    }

    /// <summary>
    /// Converts a number to seconds.
    /// </summary>
    public class SecondConverter : UnitTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the SecondConverter class. 
        /// </summary>
        public SecondConverter()
            : base(StringResource.strSecond)
        {
        }
    }

    /// <summary>
    /// Converts a number to decibels.
    /// </summary>
    public class DecibelConverter : UnitTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the DecibelConverter class. 
        /// </summary>
        public DecibelConverter()
            : base(StringResource.strDecibel)
        {
        }
    }

    /// <summary>
    ///Converts a number to hertz.
    /// </summary>
    public class HertzConverter : UnitTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the HertzConverter class. 
        /// </summary>
        public HertzConverter()
            : base(StringResource.strHertz)
        {
        }
    }

    /// <summary>
    /// Converts a number to a percentage.
    /// </summary>
    public class PercentageConverter : UnitTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the PercentageConverter class. 
        /// </summary>
        public PercentageConverter()
            : base(StringResource.strPercentage)
        {
        }
    }
}
