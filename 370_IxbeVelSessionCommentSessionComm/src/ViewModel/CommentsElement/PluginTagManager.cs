/*
 * Short tags naming the plugin each comment type comes from; CommentsElementVM puts them in its
 * CommentTypes list, and TagToPrettyString turns a tag back into a localized display name from
 * Resource.
 */
namespace IxbeVel.SessionComment.SessionCommentPresentation.ViewModel.CommentsElement
{
    internal static class PluginTagManager
    {
        internal static readonly string GenCommentTag = "Gen";
        internal static readonly string AudCommentTag = "Aud";
        internal static readonly string PmmCommentTag = "Pmm";
        internal static readonly string ImmittanceCommentTag = "Imm";
        internal static readonly string OaeCommentTag = "Oae";
        internal static readonly string CounselAndSimsCommentTag = "CnS";
        internal static readonly string HitCommentTag = "Hit";
        internal static readonly string CamCommentTag = "Cam";

        /// <summary>
        /// Uses exact, case-sensitive string equality. "Imm2" is accepted as well as "Imm" for the
        /// immittance name, and any other tag, null included, gives an empty string.
        /// </summary>
        internal static string TagToPrettyString(string tag)
        {
            if (tag == GenCommentTag)
                return Resource.GeneralPlugin;
            else if (tag == AudCommentTag)
                return Resource.AudiometryPlugin;
            else if (tag == PmmCommentTag)
                return Resource.PmmPlugin;
            else if (tag == HitCommentTag)
                return Resource.HitPlugin;
            else if (tag == OaeCommentTag)
                return Resource.OaePlugin;
            else if (tag == CounselAndSimsCommentTag)
                return Resource.CounselingAndSimulationsPlugin;
            else if (tag == CamCommentTag)
                return Resource.CamPlugin;
            else if (tag == ImmittanceCommentTag || tag == "Imm2")
                return Resource.ImmittancePlugin;

            return "";
        }
    }
}
