/*
 * Lists level shifts as enum values numbered in declaration order: thirteen relative steps from
 * Minus30dBRelative (0) to Plus30dBRelative (12), then thirteen fixed ones from Minus10dBFixed
 * (13) to Plus50dBFixed (25), so inserting a member renumbers every later one.
 */
namespace BriteMex.Plugin.Aud
{
    public enum LevelShiftOnStore
    {
        Minus30dBRelative,
        Minus25dBRelative,
        Minus20dBRelative,
        Minus15dBRelative,
        Minus10dBRelative,
        Minus5dBRelative,
        /// <summary>
        /// Plus0dBRelative has value 6; the alias PresentationLevel5 equals Plus5dBRelative, value
        /// 7.
        /// </summary>
        Plus0dBRelative,
        Plus5dBRelative,
        Plus10dBRelative,
        Plus15dBRelative,
        Plus20dBRelative,
        Plus25dBRelative,
        Plus30dBRelative,
        Minus10dBFixed,
        Minus5dBFixed,
        Plus0dBFixed,
        Plus5dBFixed,
        Plus10dBFixed,
        Plus15dBFixed,
        Plus20dBFixed,
        Plus25dBFixed,
        Plus30dBFixed,
        Plus35dBFixed,
        Plus40dBFixed,
        Plus45dBFixed,
        Plus50dBFixed,
        // names the configuration defaults use
        PresentationLevel5 = Plus5dBRelative
    }
}
