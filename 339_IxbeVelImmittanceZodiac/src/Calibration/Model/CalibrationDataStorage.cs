/*
 * Keeps an in-memory map from data ids to calibration ids. CreateNew fills the map, and it is read
 * back by key or by value. Open, Close and Restore do not touch the map.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;

namespace IxbeVel.Immittance.Zodiac.Calibration.Model
{
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess",
        Justification = "More readable this way.")]
    [RegisterType(typeof (ICalibrationDataStorage))]
    public class CalibrationDataStorage : ICalibrationDataStorage
    {
        private Dictionary<string, CalibrationId> _descriptors;

        public CalibrationDataStorage()
        {
            _descriptors = new Dictionary<string, CalibrationId>();
        }

        public bool Close(CalibrationId modelId)
        {
            return true;
        }

        public bool ContainsModel(CalibrationId modelId)
        {
            // Scans every value one by one, so the cost grows with the number of entries.
            return _descriptors.Values.Contains(modelId);
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate or null dataId, so true is returned only when a new
        /// key is added.
        /// </summary>
        public bool CreateNew(string dataId)
        {
            _descriptors.Add(dataId, new CalibrationId());
            return true;
        }

        public IDictionary<string, CalibrationId> GetDescriptors()
        {
            // Returns the live dictionary, not a copy, so changes made by the caller alter this
            // storage.
            return _descriptors;
        }

        public CalibrationId GetModelId(string dataId)
        {
            // A dataId never passed to CreateNew throws KeyNotFoundException.
            return _descriptors[dataId];
        }

        public bool Open(CalibrationId modelId)
        {
            return true;
        }

        public void Restore(CalibrationId modelId)
        {
        }
    }
}
