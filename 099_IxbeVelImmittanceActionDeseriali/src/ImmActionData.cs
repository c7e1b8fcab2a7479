using System;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Immittance.ActionDeserializer.Interface;
using BriteMex.Data.Impedance100_3;
using BriteMex.Data.Impedance100_2_XPort;
using BriteMex.Data.Impedance100_2;

namespace IxbeVel.Immittance.ActionDeserializer {

    /// <summary>
    /// Immutable pairing of an action's timestamp and type with its session converted to the
    /// current model, whichever format it was stored in.
    /// </summary>
    public class ImmActionData : IImmActionData {

        /// <summary>
        /// Initializes a new instance of the <see cref="ImmActionData" /> class.
        /// </summary>
        /// <param name="actionTime">The action time.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="dataContent">Content of the data.</param>
        public ImmActionData(DateTime actionTime, DataType dataType, ImpedanceSession dataContent) {
            ActionTime = actionTime;
            DataType = dataType;
            DataContent = dataContent;
        }

        public DateTime ActionTime { get; private set; }

        public ImpedanceSession DataContent { get; private set; }

        public DataType DataType { get; private set; }
    }
}
