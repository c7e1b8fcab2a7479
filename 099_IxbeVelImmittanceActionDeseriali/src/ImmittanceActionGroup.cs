/*
 * Wraps a generic action group and exposes its left and right impedance actions as deserialized
 * ImmActionData. Each side is looked up by data type on first access, deserialized through the
 * injected deserializer and cached. GroupId is passed through from the wrapped group.
 */
using System;
using System.Linq;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Immittance.ActionDeserializer.Interface;

namespace IxbeVel.Immittance.ActionDeserializer {
    public class ImmittanceActionGroup : IImmittanceActionGroup {
        private IActionGroup _genericActionGroup;
        private IImmittanceActionDeserializer _immittanceActionDeserializer;
        private IImmActionData _leftCache;
        private IImmActionData _rightCache;

        internal ImmittanceActionGroup(IActionGroup genericActionGroup, IImmittanceActionDeserializer immittanceActionDeserializer) {
            _genericActionGroup = genericActionGroup;
            _immittanceActionDeserializer = immittanceActionDeserializer;
        }

        public DateTime GroupId {
            get {
                return _genericActionGroup.GroupId;
            }
        }

        #region IImmittanceData implementation

        public IImmActionData LeftAction {
            get {
                // A missing side yields null, which is not cached, so every later read repeats the
                // lookup.
                if (_leftCache == null) _leftCache = GetImmActionData(DataType.Impedance_L);
                return _leftCache;
            }
        }

        public IImmActionData RightAction {
            get {
                if (_rightCache == null) _rightCache = GetImmActionData(DataType.Impedance_R);
                return _rightCache;
            }
        }

        #endregion IImmittanceData implementation

        private IImmActionData GetImmActionData(DataType dataType) {
            // If several actions share the data type, only the first is used.
            var actionData = _genericActionGroup.Actions.Where(x => x.DataType == dataType).FirstOrDefault();

            if (actionData != null) return new ImmActionData(actionData.ActionTime, actionData.DataType, _immittanceActionDeserializer.Deserialize(actionData));

            return null;
        }
    }
}
