/*
 * Names two input routes; LineIn has value 0, TalkbackMicrophone 1.
 */
namespace BriteMex.Plugin.Aud
{
    /// <summary>Describes input routes.</summary>
    public enum InputRouting
    {
        LineIn,
        TalkbackMicrophone
    }
}
