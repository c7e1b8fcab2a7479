using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BriteMex.Plugin;

namespace BriteMex.GuiTools
{
    /// <summary>
    /// Selector for reference audiograms from which thresholds are copied to measurement
    /// </summary>
    public interface IReferenceAudiogramSelection
    {

        /// <summary>
        /// add reference audiogram actions. The result shown is the audiometric thresholds
        /// </summary>
        /// <param name="audiogramActions">The audiogram actions to add</param>
        void AddAudiogramActions(IAction[] audiogramActions);

        /// <summary>
        /// get the current reference audiogram selection (intersection of there was more than one to chose from)
        /// </summary>
        /// <returns>The selected reference audiograms</returns>
        IAction[] GetReferencedAudiograms(EarStates side);

        /// <summary>
        /// set sthe current reference audiogram selection (intersection of there was more than one to chose from)
        /// </summary>
        void SetReferencedAudiograms(IAction[] actions, EarStates side);

        /// <summary>
        /// Which ears can selection be made for (identical selection for right as for left if RightLeft is supplied).
        /// </summary>
        EarStates EditableEars { get; set;}

        /// <summary>
        /// The description (instructions) of this object
        /// </summary>
        String Description { get; set; }

        /// <summary>
        /// true if many selections can be made for each ear
        /// </summary>
        Boolean Mulitselect { get; set; }

        /// <summary>
        /// Can adapt select none as a reference audiogram for either ear
        /// </summary>
        bool CanReturnNone { get; set; }

        /// <summary>
        /// HLP keyword for this object
        /// </summary>
        String HelpKeyword { get; set; }

        /// <summary>
        /// HLP namespace for this object
        /// </summary>
        String HelpNamespace { get; set; }
    }
}
