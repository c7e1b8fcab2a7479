namespace BriteMex.Kernel.Logic.Service
{
    using System;
    using IxbeVel.MeasurementMetaData.Interface;
    using BriteMex.Plugin;

    /// <summary>
    /// Surfaces functionality relating to TestData actions
    /// </summary>
    public interface iActionData
    {
        /// <summary>
        /// Gets the action data.
        /// </summary>
        /// <param name="actors">
        /// Returns the actors.
        /// </param>
        /// <param name="sessionDate">
        /// Returns the session date.
        /// </param>
        /// <param name="naList">
        /// Returns the action list.
        /// </param>
        void GetActionData(out Actors actors, out DateTime sessionDate, out NoahAction[] naList);

        /// <summary>
        /// Loads the action data.
        /// </summary>
        /// <param name="actors">
        /// The actors.
        /// </param>
        /// <param name="sessionDate">
        /// The session date.
        /// </param>
        /// <param name="naList">
        /// The na list.
        /// </param>
        void LoadActionData(Actors actors, DateTime sessionDate, NoahAction[] naList);
    }
}
