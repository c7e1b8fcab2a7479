/*
 * Converts kernel NoahAction records to QuestionnaireData and back, and builds IQuestionnaire
 * objects for the four supported questionnaire versions. FromNoah and ToNoah move the
 * QuestionnaireInfo between the two forms. CreateIQuestionnaire picks the implementation by
 * version id, loads the question texts from a UTF-8 file and then, if one is given, applies a
 * stored payload.
 */
using System;
using System.IO;
using System.Text;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Questionnaires;

namespace BriteMex.Plugin.Questionnaire
{
    public static class QuestionnaireHelper
    {
        public static QuestionnaireData FromNoah(NoahAction noahAction)
        {
            // Compares the data type without removing the instance number, unlike the handler's
            // IsQuestionnaireInfo, so any mismatch gives null.
            if (noahAction.ActionData.ActionId.DataType != NorsaVel.NoahDataTypeCodes.DataType.QuestionnaireInfo)
                return null; 
            
            var questionnaireInfo = noahAction.PublicData as QuestionnaireInfo;
            // The result always has instance 0, and null public data becomes an empty info through
            // the constructor.
            return new QuestionnaireData(noahAction.ActionData.ActionId.DateTime, 
                questionnaireInfo!=null ? questionnaireInfo.CloneTyped() : null,
                noahAction.ActionData.Description, 0); 
        }

        public static QuestionnaireInfo ToNoah(QuestionnaireData data)
        {
            // Returns the data's own info object, not a copy; null data gives a new empty info.
            if (data == null)
                return new QuestionnaireInfo();
                
            return data.QuestionnaireInfo;   
        }
 		
		private static IQuestionnaire CreateEmptyIQuestionnaire(VersionId versionId)
        {
            switch (versionId)
            {
                case VersionId.THIQuestionnaire: return new BriteMex.Questionnaires.THIQuestionnaire.QuestionnaireInterface();
				case VersionId.TFIQuestionnaire: return new BriteMex.Questionnaires.TFIQuestionnaire.QuestionnaireInterface();
                case VersionId.THSQuestionnaire: return new BriteMex.Questionnaires.THSQuestionnaire.QuestionnaireInterface();
                case VersionId.CTEQuestionnaire: return new BriteMex.Questionnaires.CTEQuestionnaire.QuestionnaireInterface();
                // Any other version id throws, so only THI, TFI, THS and CTE are supported.
                default: throw new ArgumentException("Cannot create IQuestionnaire for " + versionId);
            }
        }

        public static IQuestionnaire CreateIQuestionnaire(QuestionnaireTextFile textfile, string dataString = "")
        {
            var iq = CreateEmptyIQuestionnaire(textfile.QText.VersionId);
            var questionnaireText = File.ReadAllText(textfile.LocalPath, Encoding.UTF8);
            iq.InitializeTexts(questionnaireText);
            
            // A null or empty dataString leaves the payload as the texts initialized it.
            if (!string.IsNullOrEmpty(dataString))
            {
                iq.DataPayload = dataString; 
            }

            return iq;
        }
        
        public static IQuestionnaire CreateIQuestionnaire(QuestionnaireData data)
        {
            // Attributes[0] is taken as the text file identifier (SetQuestionnairePayload stores
            // SubPath there), so the attributes must be non-empty; the stored payload is applied
            // after the texts are loaded.
            var iq =CreateIQuestionnaire(new QuestionnaireTextFile(data.QuestionnaireInfo.Attributes[0]), "");
            iq.DataPayload = data.QuestionnaireInfo.Payload; 
            return iq;
        }

    }
}
