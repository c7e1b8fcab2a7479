namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System.Collections.Generic;

    using IxbeVel.MeasurementMetaData.Interface;

    /// <summary>
    /// Defines the function that will be triggered when a client is changed.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="modifiedDetails">The modified details.</param>
    public delegate void ClientChanged(ref Client client, List<ClientDetails> modifiedDetails);
}
