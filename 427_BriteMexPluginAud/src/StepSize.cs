using System.ComponentModel;
namespace BriteMex.Plugin.Aud
{
    /// <summary>Defines the size(db) in which stimulus level will be increased or decreased.</summary>
    [TypeConverter(typeof(LocalEnumTypeConverter))]
    public enum StepSize
    {
        /// <summary>One db.</summary>
        db1 = 1,

        /// <summary>Two db.</summary>
        db2 = 2,

        /// <summary>Five db.</summary>
        db5 = 5,
        // names the configuration defaults use
        Five = db5, Step5dB = db5, _5 = db5,
        // names of the version 424 uses
        One = 12288, Two = 12289,
        // names 423 uses (other version)
        StepFiveUpTenDown = 12290, dB10 = 12291, dB2 = db2, dB5 = db5,
        // names 433's step size controls use
        OneDb = db1, TwoDb = db2, FiveDb = db5
    };
}
