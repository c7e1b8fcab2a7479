/*
 * Enumerates the three actions of a feedback control, numbered zero to two.
 */
namespace BriteMex.Plugin.Rem.UI.Components
{
    public enum FeedbackAction
    {
        Stop = 0,
        Resume = 1,
        Reset = 2
    }
}
