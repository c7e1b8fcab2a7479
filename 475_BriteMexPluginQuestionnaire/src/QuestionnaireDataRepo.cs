/*
 * Wraps a dictionary of QuestionnaireData keyed by DateTime, and the handler does all the locking.
 * Adding a key that already exists throws. The three SetInDataDict overloads replace the entry,
 * update the existing entry in place, or replace only its QuestionnaireInfo with a clone, and the
 * last two need the key to be present. Reading a missing key throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using BriteMex.Data.Questionnaire_0_0;

namespace BriteMex.Plugin.Questionnaire
{
    internal sealed class QuestionnaireDataRepo
    {
        private readonly Dictionary<DateTime, QuestionnaireData> _dataDict = 
            new Dictionary<DateTime, QuestionnaireData>();
        
        internal void AddToDataDict(DateTime date, QuestionnaireData data)
        {
            _dataDict.Add(date, data);
        }
        
        internal void SetInDataDict(DateTime date, QuestionnaireData data)
        {
            _dataDict[date] = data;
        }
        
        internal void SetInDataDict(IAction action, QuestionnaireData newData)
        {
            // Updates the cached object in place, so references the handler already holds see the
            // change; the entry keeps its description and instance number.
            _dataDict[action.ActionData.ActionId.DateTime].InitializeFrom(newData);
        }

        internal void SetInDataDict(DateTime date, QuestionnaireInfo qInfo)
        {
            _dataDict[date].QuestionnaireInfo = qInfo.CloneTyped();
        }

        internal void ClearDataDict() { _dataDict.Clear();}

        internal QuestionnaireData GetValue(DateTime key)
        {
            return _dataDict[key];
        }
        
        internal bool ContainsKey(DateTime key)
        {
            return _dataDict.ContainsKey(key);
        }

        internal Dictionary<DateTime, QuestionnaireData>.ValueCollection Values
        {
            // A live view of the dictionary: it changes as entries are added or cleared.
            get { return _dataDict.Values; }
        }
    }
}
