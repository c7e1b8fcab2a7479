/*
 * Holds one element's patient identifiers, comment text and image bytes as a data-contract record,
 * so the private-set properties can still be filled by DataContract serialization.
 */
using System.Runtime.Serialization;

namespace IxbeVel.OTObaseElements.Model.Interface
{
    [DataContract]
    public class ElementData
    {
        [DataMember]
        public ElementId Id { get; private set; }

        [DataMember]
        public string PatientAccountNo { get; private set; }

        [DataMember]
        public string MedicalRecordNo { get; private set; }

        [DataMember]
        public string OrderNo { get; private set; }

        [DataMember]
        public string PatientComment { get; private set; }

        [DataMember]
        public byte[] ImageContent { get; private set; }

        public ElementData(ElementId id, string accno, string mrn, string orderno, string comment, byte[] imageContent)
        {
            this.Id = id;
            this.PatientAccountNo = accno;
            this.MedicalRecordNo = mrn;
            this.OrderNo = orderno;
            this.PatientComment = comment;
            // The array reference is stored as passed, so later changes the caller makes to that
            // array show up here.
            this.ImageContent = imageContent;
        }
    }
}
