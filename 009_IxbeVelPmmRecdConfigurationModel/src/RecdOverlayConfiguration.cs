/*
 * Holds one overlay setting: whether the coupler response is shown.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RecdConfigurationModel.Interface
{
    [DataContract]
    public class RecdOverlayConfiguration
    {
        /// <summary>
        /// DataMember without a Name serializes under the property name, so renaming the property
        /// changes the serialized form.
        /// </summary>
        [DataMember]
        public bool CouplerResponseVisibilty { get; private set; }

        public RecdOverlayConfiguration(bool couplerResponseVisibilty)
        {
            CouplerResponseVisibilty = couplerResponseVisibilty;
        }
    }
}
