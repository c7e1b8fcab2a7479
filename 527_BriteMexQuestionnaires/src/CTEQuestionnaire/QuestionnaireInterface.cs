/*
 * Adapts the CTE view to IQuestionnaire, with data passed as an XML string: the DataPayload getter
 * serializes the view's current data through a CTEDataModel, and the setter deserializes a string
 * into a fresh view model. _initialDataString keeps the last loaded payload, or the empty view's
 * data from construction. Description is built from that stored string, not from the live view,
 * and AnyChangedAnswers compares it with a new serialization. Title, Description and the
 * DataPayload setter read _textModel, so InitializeTexts has to be called before them.
 */
using System;
using System.Windows;
using BriteMex.Questionnaires.CTEQuestionnaire.View;
using BriteMex.Questionnaires.CTEQuestionnaire.ViewModel;
using System.Collections.Generic;
using BriteMex.Plugin;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Utility;

namespace BriteMex.Questionnaires.CTEQuestionnaire
{
    public class QuestionnaireInterface : IQuestionnaire
    {
        private readonly View.CTEQuestionnaire _ui;
        private CTETextModel _textModel;
        private string _initialDataString;
        public QuestionnaireInterface()
        {
            _ui = new View.CTEQuestionnaire();
            // Snapshot of the empty view's data, so AnyChangedAnswers is false before any payload
            // is loaded.
            _initialDataString = GetDataString();
        }

        /// <summary>
        /// Upper bound on evaluation slots; DescriptionBuilder treats the data as read-only once
        /// the next slot would reach it.
        /// </summary>
        internal const int MaxEvaluations = 5;
        public void InitializeTexts(string xmlText)
        {
            // The text XML is read from its "QuestionnaireText" element and handed to the view
            // model for display.
            _textModel = xmlText.XmlStringToObject<CTETextModel>("QuestionnaireText");
            _ui.TheViewModel.SetTexts(_textModel);
        }
        

        public string Title
        {
            get { return _textModel.Title; }
        }

        public string Description
        {
            get 
            {
                //Make the initial data string into a new data model
                CTEDataModel currentModel = _initialDataString.XmlStringToObject<CTEDataModel>();
                // A payload that gives no model or no evaluations array yields an empty
                // description instead of reaching DescriptionBuilder.
                if (currentModel == null || currentModel.Evaluations == null) return "";

                DescriptionBuilder builder = new DescriptionBuilder(currentModel, _textModel.DoYouHaveTinnitus);
                return builder.GetDescription();
            }
        }

        public string DataPayload
        {
            get
            {
                return GetDataString();
            }
            set
            {
                // The raw value becomes the new baseline for both Description and change
                // detection.
                _initialDataString = value;
                CTEDataModel newModel = _initialDataString.XmlStringToObject<CTEDataModel>();
                _ui.TheViewModel.DataInView = new CTEDataViewModel(newModel, _textModel);
            }
        }

        public bool ReadOnlyData
        {
            set
            {
                //no-op
            }
        }

        public bool IsDataReadOnly(DateTime dataDate)
        {
            // The read-only decision comes from the current view data alone; dataDate is not used.
            CTEDataModel currentModel = new CTEDataModel(_ui.TheViewModel.DataInView);
            return currentModel.IsReadOnly();
        }

        public List<FrameworkElement> Pages
        {
            get { return new List<FrameworkElement> {_ui}; }
        }

        public bool AnyChangedAnswers
        {
            get
            {
                string initialDataString = GetDataString();
                // Changes are found by comparing the serialized XML strings, ignoring case.
                return !_initialDataString.Equals(initialDataString, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        #region private
        private string GetDataString()
        {
            return new CTEDataModel(_ui.TheViewModel.DataInView).ObjectToXmlString();
        }
        #endregion
    }
}
