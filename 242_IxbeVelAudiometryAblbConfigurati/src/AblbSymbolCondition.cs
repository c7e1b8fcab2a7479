/*
 * Describes when an ABLB symbol appearance applies, keyed solely by the target ear, as an
 * immutable value object.
 */
using NorsaVel.Utilities;
using IxbeVel.Audiometry.Interface;
using System.Collections.Generic;

namespace IxbeVel.Audiometry.AblbConfigurationModel.Interface
{
    public class AblbSymbolCondition : EquatableObject<AblbSymbolCondition>
    {
        public Ears TargetEar { get; private set; }
        
        public AblbSymbolCondition(Ears ear)
        {
            TargetEar = ear;
        } 

        protected override bool Immutable => true;

        /// <summary>
        /// The ear is the only value this type hands to the base class through Reflect.
        /// </summary>
        protected override IEnumerable<object> Reflect()
        {
            return new List<object>() {TargetEar};
        }
    }
}
