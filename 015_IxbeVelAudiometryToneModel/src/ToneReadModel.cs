/*
 * Read-side view of a tone audiogram. It exposes the base DataSet as Audiogram and can report
 * whether a test with given conditions is already present.
 */
using System.Linq;
using NorsaVel.DataModel;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Events;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using static IxbeVel.Audiometry.Interface.Transducer;
using System.Collections.Generic; 

namespace IxbeVel.Audiometry.ToneModel
{
    public class ToneReadModel : ReadModel<ToneId, System.DateTime, Tone>, IToneReadModel
    {

        public Tone Audiogram { get { return DataSet; }}

        private readonly List<ToneTest> _alreadyRegisteredTests = new List<ToneTest>();

        public ToneReadModel(ToneId id)
            :base(id)
        {
        }

        public bool ContainsTest(Ears ear, TransducerType transducerType, LevelType levelType, Aid aid)
        {
            // Returns true when any test matches on all four conditions. Ear, transducer and level
            // are compared with ==, while Aid goes through the static object.Equals, so a null aid
            // matches only a null aid. An empty Tests list gives false.
            return DataSet.Tests.Any(x => 
                x.Conditions.TargetEar == ear &&
                x.Conditions.TransducerType == transducerType &&
                x.Conditions.LevelType == levelType &&
                Equals(x.Conditions.Aid, aid));
        }

        public void Process(DeviceChosenEvent ev)
        {
        }

        public void Process(TestReliabilitySetEvent ev)
        {
        }
    }
}
