using System;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// A view beside the graph (a box of the user view box container) that raises commands and
    /// takes the measurement and its settings.
    /// </summary>
    public interface IUserView
    {
        event EventHandler<CommandEventArgs> Command;

        void UpdateControl(IAudioMeasurement measData);

        void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings);
    }

    /// <summary>
    /// A box of the user view box container, ordered by its type, then by its priority.
    /// </summary>
    public interface IUserViewBox : IUserView
    {
        BoxType Type { get; set; }

        int Priority { get; set; }
    }
}
