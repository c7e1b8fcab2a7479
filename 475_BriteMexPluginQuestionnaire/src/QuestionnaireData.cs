/*
 * Holds one questionnaire measurement: a QuestionnaireInfo that carries the payload, plus a
 * timestamp, a description, an instance number (SubType) and an edit flag. Clones also clone the
 * QuestionnaireInfo through its own CloneTyped, so a stored copy and a handed-out copy do not
 * share that object. Emptiness is judged only by the payload text. GetCteData turns the payload
 * from XML into a CTE view model, and only when the version id is the CTE questionnaire.
 */
using System;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.LowLevelUtility;
using BriteMex.Questionnaires.CTEQuestionnaire.ViewModel;
using NorsaVel.GenericXmlSerializer;

namespace BriteMex.Plugin.Questionnaire
{
    public class QuestionnaireData : IPluginMeasurementData, ICloneable
    {
        /// <summary>
        /// The default instance is stamped with the current time, has an empty description and
        /// instance 0, and gets an empty QuestionnaireInfo from the other constructor.
        /// </summary>
        public QuestionnaireData()
            : this(DateTime.Now, null, "", 0)
        { }

        public QuestionnaireData( DateTime dateTime, QuestionnaireInfo questionnaireInfo, 
            string noahDescription, int subType)
        {
            // A null info becomes a new empty QuestionnaireInfo, so the property is non-null right
            // after construction; it can still be set to null later, which IsEmpty and ToString
            // allow for.
            QuestionnaireInfo = questionnaireInfo ?? new QuestionnaireInfo();
            DateTime = dateTime;
            NoahDescription = noahDescription;
            // Every new instance starts closed for editing; callers set EditAllowed afterwards.
            EditAllowed = false;
            SubType = subType;
        }

        #region public properties

        public Int32 SubType { get; set; }
        
        public bool EditAllowed { get; set; }

        public DateTime  DateTime{ get; set; }
        
        public string NoahDescription{ get; set; }
        
        public bool IsOld
        {
            // Compares dates only, e.g. data stamped yesterday at 23:59 is old, data stamped today
            // at 00:01 is not.
            get{ return DateTime.Date < System.DateTime.Today; }
        }

        public QuestionnaireInfo QuestionnaireInfo { get; set; }
        #endregion public properties
       
        public QuestionnaireData CloneTyped()
        {
            // EditAllowed is not a constructor argument, so it is copied by the initializer;
            // QuestionnaireInfo must be non-null here.
            return new QuestionnaireData(DateTime, QuestionnaireInfo.CloneTyped(), NoahDescription ,SubType){EditAllowed = EditAllowed};
        }

        public object Clone()
        {
            return CloneTyped();
        }
        
        public bool IsEmpty
        {
            // A payload made only of whitespace also counts as empty.
            get { return QuestionnaireInfo == null || string.IsNullOrWhiteSpace(QuestionnaireInfo.Payload); }
        }

        #region IQuestionnaireData viewmodel access
        public CTEDataModel GetCteData()
        {
            // Empty data or any other questionnaire version gives null instead of an attempt to
            // parse.
            if (IsEmpty || QuestionnaireInfo.VersionId != VersionId.CTEQuestionnaire)
            {
                return null; 
                
            }
            return GenericXmlSerializer.XmlStringToObject<CTEDataModel>(QuestionnaireInfo.Payload, null);
        }
        #endregion IQuestionnaireData viewmodel

        /// <summary>
        /// Copies the time, the edit flag and a clone of the info, but leaves NoahDescription and
        /// SubType unchanged; source and its QuestionnaireInfo must be non-null.
        /// </summary>
        public void InitializeFrom(QuestionnaireData source)
        {
            DateTime = source.DateTime;
            EditAllowed = source.EditAllowed;
            QuestionnaireInfo = source.QuestionnaireInfo.CloneTyped();
		}
        
        public override string ToString()
        {
            string payload = QuestionnaireInfo == null ? null : QuestionnaireInfo.Payload;
            return string.Format("DateTime: {0}. Payload: [{1}]", DateTime, payload);
        }
    }
}
