using System;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    /// <summary>
    /// One ear's data of one data type, with its edit flags (DataItem&lt;T&gt; holds it typed).
    /// </summary>
    interface IDataItem
    {
        bool EditingAllowed { get; set; }

        bool EditRequestDenied { get; set; }

        /// <summary>
        /// Set when the data must be fetched again on the next read.
        /// </summary>
        bool ForceLoad { get; set; }

        IDataOneTypeOneEar Data { get; set; }

        MeasurementId MeasurementId { get; set; }
    }

    /// <summary>
    /// Both ears of one data type, as AllMeasurementData keeps them per OaeDataType.
    /// </summary>
    interface IMeasurementDataOneDataType : IResetable, IDisposable
    {
        IDataItem this[Ear ear] { get; }
    }
}
