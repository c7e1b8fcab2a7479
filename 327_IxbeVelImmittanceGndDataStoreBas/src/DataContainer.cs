/*
 * Pairs a list of tests with a DateTime id. Both properties stay settable after construction, and
 * neither value is checked for null.
 */
using System;
using System.Collections.Generic;

namespace IxbeVel.Immittance.GndDataStoreBase {
    public sealed class DataContainer<TITest> where TITest : class {
        public DataContainer(List<TITest> data, DateTime dataId) {
            Data = data;
            Id = dataId;
        }

        public List<TITest> Data { get; set; }

        public DateTime Id {
            get;
            set;
        }
    }
}
