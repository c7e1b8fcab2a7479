/*
 * Keeps a lazily loaded cache of data items for one measurement type, one entry per ear. The first
 * read of an ear creates an empty item marked ForceLoad, then calls the supplied fetch delegate
 * once and swaps in its result if it returns one. Clear and Reset drop the cached entries, so the
 * next read fetches again. DataItem pairs the data with its MeasurementId and the edit flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    class DataBothEars<T> : IResetable where T : class, IDataItem, new()
    {
        /// <summary>
        /// fetchData is used to retrieve CurvesData from the MeasurementData kernel.
        /// If there is no data for a specific measurementType and OaeDataType combination then
        ///  the function will return null.
        /// </summary>
        Func<Ear, OaeDataType, T> fetchData;
        OaeDataType dataType;
        Dictionary<Ear, T> dataOneEar = new Dictionary<Ear, T>();

        public DataBothEars(Func<Ear, OaeDataType, T> fetchData, OaeDataType dataType)
        {
            this.fetchData = fetchData;
            this.dataType = dataType;
        }

        public T this[Ear ear]
        {
            get
            {
                if (!dataOneEar.ContainsKey(ear))
                {
                    dataOneEar[ear] = new T();
                    dataOneEar[ear].ForceLoad = true;
                }

                // ForceLoad is cleared before the fetch runs. If the fetch returns null, the empty
                // placeholder stays cached and is returned, and no new fetch happens until Clear
                // or Reset removes the entry.
                if (dataOneEar[ear].ForceLoad)
                {
                    dataOneEar[ear].ForceLoad = false; 
                    T curveData = fetchData(ear, dataType);
                    if (curveData != null)
                    {
                        // A fetched item replaces the placeholder, so its own flags, including
                        // ForceLoad, take effect from now on.
                        dataOneEar[ear] = curveData;
                    }
                }
                return dataOneEar[ear];
            }
            set
            {
                dataOneEar[ear] = value;
            }
        }

        public void Clear(Ear ear)
        {
            // Removing the entry is what causes a reload, because the next read of this ear starts
            // again from a new placeholder with ForceLoad set.
            if (dataOneEar.ContainsKey(ear))
            {
                dataOneEar.Remove(ear);
            }
        }

        public void Reset()
        {
            Clear(Ear.Left);
            Clear(Ear.Right);
        }

    }
    class DataItem<T> : IDataItem where T : class
    {
        public DataItem(T data, MeasurementId measurementId)
        {
            this.Data = data;
            this.MeasurementId = measurementId;
        }

        public DataItem()
        {
        }

        #region IDataItem Members

        public bool EditingAllowed
        {
            get;
            set;
        }

        public bool EditRequestDenied
        {
            get;
            set;
        }

        public bool ForceLoad
        {
            get;
            set;
        }

        public T Data
        {
            get;
            set;
        }

        IDataOneTypeOneEar IDataItem.Data
        {
            get
            {
                return (IDataOneTypeOneEar)Data;
            }
            set
            {
                // Null is accepted and clears the data. Any other value must be a T, so putting a
                // CurveContainer<DpCurve> into an item typed for CurveContainer<TeSeOaeData>
                // throws.
                if ((value != null) && !(value is T))
                {
                    throw new ArgumentException(System.String.Format("Value is of type {0}. The type expected is {1}", value.GetType(), typeof(T)));
                }

                Data = (T)value;
            }
        }

        public MeasurementId MeasurementId
        {
            get;
            set;
        }

        #endregion
    }
}
