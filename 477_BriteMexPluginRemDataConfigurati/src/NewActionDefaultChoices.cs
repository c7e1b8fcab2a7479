namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>creates default choices to be used in the guis presented when conducting new analysis actions</summary>
    public enum NewActionDefaultChoices
    {
        /// <summary>Indicating storing all measurements without warnings</summary>
        KeepAllMeasurements,

        /// <summary>Indicating deleting all measurements and storing REUR / REUG with warning</summary>
        KeepReurRecdMeasurements,

        /// <summary>Indicating deleting all measurements with warning</summary>
        KeepNoMeasurements,

        /// <summary>Indicating deleting nothing and canceling current action</summary>
        Cancel,
    }
}
