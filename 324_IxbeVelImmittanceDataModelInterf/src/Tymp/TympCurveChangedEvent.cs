/*
 * Serializable event recording a change to a tympanometry curve: the test, the new tymp type if
 * there is one, and whether the ear changed. The event can still change after construction,
 * because UpdateTpp records a TPP value set by the user.
 */
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public class TympCurveChangedEvent : EventBase<TympId>
    {
        [System.Obsolete]
        public TympCurveChangedEvent()
        {
        }
        public TympCurveChangedEvent(TympId tympId, int testId, TympType? tympType, bool changeEar, bool hasTppBeenUpdatedByUser = false) : base(tympId)
        {
            TestId = testId;
            TympType = tympType;
            ChangeEar = changeEar; 
            HasTppBeenUpdatedByUser = hasTppBeenUpdatedByUser;
        }
        public void UpdateTpp(double? tppModifiedByUser)
        {
            // A null argument still sets the flag, so the flag, not a null check on
            // TppModifiedByUser, shows that a user update happened. The constructor can also set
            // the flag without any value.
            HasTppBeenUpdatedByUser = true;
            TppModifiedByUser = tppModifiedByUser;
         }

        [DataMember]
         public int TestId { get; private set; }

        [DataMember]
         public TympType? TympType { get; private set; }

        [DataMember]
         public bool ChangeEar { get; private set; }

        [DataMember]
         public  double? TppModifiedByUser { get; private set; }

        [DataMember]
         public bool HasTppBeenUpdatedByUser { get; private set; }
    }
}
