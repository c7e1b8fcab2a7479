namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    using System;

    /// <summary>
    /// Represents the method that handles the RecordedSpeechMappingDataChanged event of a VsmStateStore
    /// </summary>
    /// <param name="sender">The source of event</param>
    /// <param name="e">An EventArgs that contains the event data</param>
    public delegate void RecordedSpeechMappingDataChangedEventHandler(object sender, EventArgs e);
}
