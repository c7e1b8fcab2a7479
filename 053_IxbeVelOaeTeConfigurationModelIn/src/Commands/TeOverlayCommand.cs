/*
 * Carries a request to change the overlay setting of the Te configuration, naming the target
 * aggregate and its transaction; the properties are set once by the constructor and serialized as
 * data members.
 */
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.TeConfigurationModel.Interface.Commands {

    [DataContract]
    public class TeOverlayCommand : IDomainCommand<TeConfigurationId> {

        [DataMember]
        public TeConfigurationId AggregateId { get; private set; }
        [DataMember]
        public TransactionId TransactionId { get; private set; }
        [DataMember]
        public TeOverlay Overlay { get; private set; }


        /// <summary>
        /// The overlay object is stored as passed, not cloned.
        /// </summary>
        public TeOverlayCommand(TeConfigurationId configurationId, TransactionId transactionId, TeOverlay overlay) {
            AggregateId = configurationId;
            TransactionId = transactionId;
            Overlay = overlay;
        } // constructor


    } // TeOverlayCommand

} // namespace
