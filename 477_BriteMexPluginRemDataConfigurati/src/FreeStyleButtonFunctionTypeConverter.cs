/*
 * Property-grid converters for enum choices, each derived from LocalEnumTypeConverter, that trim
 * the offered values by calling Hide in their constructors. The rear and noise-reduction
 * converters hide AudioCD, Live, Record and SnapShot. The free-style play converter hides SnapShot
 * and MPO. The remaining converters hide nothing.
 */
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public class RearButtonFunctionTypeConverter : LocalEnumTypeConverter
    {
        public RearButtonFunctionTypeConverter()
        {
            Hide(ButtonFunction.AudioCD);
            Hide(ButtonFunction.Live);
            Hide(ButtonFunction.Record);
            Hide(ButtonFunction.SnapShot);
        }
    }

    public class freeStyleButtonFunctionTypeConverter : LocalEnumTypeConverter
    {
        public freeStyleButtonFunctionTypeConverter()
        {
        }
    }

    public class NoiseReductionButtonFunctionTypeConverter : LocalEnumTypeConverter
    {
        public NoiseReductionButtonFunctionTypeConverter()
        {
            Hide(ButtonFunction.AudioCD);
            Hide(ButtonFunction.Live);
            Hide(ButtonFunction.Record);
            Hide(ButtonFunction.SnapShot);
        }
    }

    public class FreeStylePlayButtonFunctionTypeConverter : LocalEnumTypeConverter
    {
        public FreeStylePlayButtonFunctionTypeConverter()
        {
            Hide(ButtonFunction.SnapShot);
            Hide(ButtonFunction.MPO);
        }
    }

    /// <summary>
    /// Used by FreeStyleButtonConfig.ButtonFunction. Every function stays selectable, and that
    /// property's setter deals with SnapShot, Record, Live and MPO.
    /// </summary>
    public class FreeStyleButtonFunctionTypeConverter : LocalEnumTypeConverter
    {
        public FreeStyleButtonFunctionTypeConverter()
        {
        }
    }
}
