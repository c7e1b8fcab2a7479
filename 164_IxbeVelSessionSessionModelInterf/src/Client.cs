/*
 * Immutable, serializable record of one client's personal, contact, insurance and bookkeeping
 * details, built from the smaller ClientName, ClientAddress, ClientTelephone, ClientInsurance and
 * Facility records plus the Gender enum. Every value comes in through the single constructor and
 * every setter is private. After construction, the object changes only through data-contract
 * deserialization, which writes the [DataMember] properties directly without running the
 * constructor. No argument is checked or defaulted, so null strings and null sub-records pass
 * through unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Session.SessionModel.Interface
{
    [DataContract]
    public class Client
    {
        [DataMember]
        public string ClientIdentifier
        {
            get;
            private set;
        }

        [DataMember]
        public ClientName ClientName
        {
            get;
            private set;
        }

        /// <summary>
        /// Nullable so that an unknown birth date can be recorded; readers must check HasValue
        /// before using the value.
        /// </summary>
        [DataMember]
        public DateTime? BirthDate
        {
            get;
            private set;
        }

        [DataMember]
        public string SocialSecurityNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Gender is a value type, so it is never null; its default is Unknown (0).
        /// </summary>
        [DataMember]
        public Gender Gender
        {
            get;
            private set;
        }

        [DataMember]
        public ClientAddress Address
        {
            get;
            private set;
        }

        [DataMember]
        public ClientTelephone Telephone
        {
            get;
            private set;
        }

        [DataMember]
        public string Email
        {
            get;
            private set;
        }

        [DataMember]
        public ClientInsurance Insurance
        {
            get;
            private set;
        }

        [DataMember]
        public string Occupation
        {
            get;
            private set;
        }

        [DataMember]
        public string Physician
        {
            get;
            private set;
        }

        [DataMember]
        public string Referral
        {
            get;
            private set;
        }

        /// <summary>
        /// Nullable like BirthDate. Together with CreatedBy it records who created the client and
        /// when, as supplied by the caller rather than stamped here.
        /// </summary>
        [DataMember]
        public DateTime? CreatedDate
        {
            get;
            private set;
        }

        [DataMember]
        public string CreatedBy
        {
            get;
            private set;
        }

        [DataMember]
        public string Other1
        {
            get;
            private set;
        }

        [DataMember]
        public string Other2
        {
            get;
            private set;
        }

        [DataMember]
        public bool IsActive
        {
            get;
            private set;
        }

        [DataMember]
        public Facility Facility
        {
            get;
            private set;
        }



        /// <summary>
        /// Parameters follow the property declaration order one for one. A positional call that
        /// swaps two string arguments, for example email and occupation, still compiles, so
        /// argument order must be checked by eye.
        /// </summary>
        public Client(string clientIdentifier, ClientName clientName, DateTime? birthDate, string socialSecurityNumber, Gender gender, ClientAddress address, ClientTelephone telephone, string email, ClientInsurance insurance, string occupation, string physician, string referral, DateTime? createdDate, string createdBy, string other1, string other2, bool isActive, Facility facility)
        {
            this.ClientIdentifier = clientIdentifier;
            this.ClientName = clientName;
            this.BirthDate = birthDate;
            this.SocialSecurityNumber = socialSecurityNumber;
            this.Gender = gender;
            this.Address = address;
            this.Telephone = telephone;
            this.Email = email;
            this.Insurance = insurance;
            this.Occupation = occupation;
            this.Physician = physician;
            this.Referral = referral;
            this.CreatedDate = createdDate;
            this.CreatedBy = createdBy;
            this.Other1 = other1;
            this.Other2 = other2;
            this.IsActive = isActive;
            this.Facility = facility;
        }
    }
}
