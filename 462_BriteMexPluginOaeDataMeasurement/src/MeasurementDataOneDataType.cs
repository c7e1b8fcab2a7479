using System;
using System.Linq;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    /// <summary>
    /// Wraps both ears of one data type behind IMeasurementDataOneDataType. Reset forces both ears
    /// to reload on the next read.
    /// </summary>
    class MeasurementDataOneDataType<T> : IMeasurementDataOneDataType where T : class, new()
    {
        /// <summary>
        /// fetchData is used to retrieve CurvesData from the MeasurementData kernel.
        /// If there is no data for a the measurementType then
        ///  the function will return null.
        /// </summary>
        DataBothEars<DataItem<T>> dataBothEars;

        public void Reset()
        {
            dataBothEars.Reset();
        }

        /// <summary>
        /// Reading through this may load data via the fetch delegate.
        /// </summary>
        IDataItem IMeasurementDataOneDataType.this[Ear ear] { get { return dataBothEars[ear]; } }

        public MeasurementDataOneDataType(Func<Ear, OaeDataType, DataItem<T>> fetchData, OaeDataType dataType)
        {
            dataBothEars = new DataBothEars<DataItem<T>>(fetchData, dataType);
        }

        public void Dispose()
        {
        }

    }
}
