/*
 * Notification addressed to the questionnaire plugin's own module id, which
 * QuestionnairePlugin.Notify does not forward.
 */
namespace BriteMex.Plugin.Questionnaire
{
    public class QuestionnairePluginNotification : INotification
    {
        public int DestinationModuleId { get {return 9659;}}

    }
}
