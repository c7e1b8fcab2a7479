using System;
using System.Xml.Serialization;

namespace IxbeVel.MeasurementMetaData.Interface
{
    /// <summary>
    /// Gender of a client.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2,
        Boy,
        Girl,
        Unspecified,
        Undefined,
        UNKNOWN = Unknown // the name the REM configuration (477) uses
    }

    /// <summary>
    /// Who takes part in a session: the user (examiner) and the client.
    /// </summary>
    [Serializable]
    public class Actors : ICloneable
    {
        /// <summary>No actors known (not loaded yet).</summary>
        public static readonly Actors Empty = new Actors();

        public Actors()
        {
        }

        public Actors(string userInitials, Client client)
        {
            UserInitials = userInitials;
            Client = client;
        }

        public Actors(string userInitials, string userName, Client client)
            : this(userInitials, client)
        {
            UserName = userName;
        }

        public string UserInitials { get; set; }

        public string UserName { get; set; }

        public Client Client { get; set; }

        /// <summary>
        /// The same user and the same client.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Actors;
            return other != null && (UserInitials ?? string.Empty) == (other.UserInitials ?? string.Empty) && Equals(Client, other.Client);
        }

        public override int GetHashCode()
        {
            return (UserInitials ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("User: {0}, Client: {1}", UserInitials, Client);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A client (patient) as the host database (Noah) or the program's own client list holds it.
    /// Dates are XML date strings.
    /// </summary>
    [Serializable]
    public class Client
    {
        /// <summary>No client.</summary>
        public static readonly Client Empty = new Client(string.Empty, string.Empty, string.Empty, string.Empty, Gender.Unknown);

        public Client()
        {
            IsActive = true;
        }

        public Client(string id, string lastName, string firstName, string birthDate, Gender gender)
            : this()
        {
            Id = id;
            LastName = lastName;
            FirstName = firstName;
            BirthDate = birthDate;
            Gender = gender;
        }

        public Client(string id, string lastName, string firstName, string middleName, string birthDate, Gender gender,
            string socialSecurityNo, string occupation, string physician, string title,
            string address1, string address2, string address3, string postalCode, string city, string state, string country,
            string homeTelephone, string workTelephone, string mobileTelephone, string email,
            string insurance1, string insurance2, string salutation, string referral, string createdDate, string createdBy,
            string other1, string other2, bool isActive)
            : this(id, lastName, firstName, birthDate, gender)
        {
            MiddleName = middleName;
            SocialSecurityNo = socialSecurityNo;
            Occupation = occupation;
            Physician = physician;
            Title = title;
            Address1 = address1;
            Address2 = address2;
            Address3 = address3;
            PostalCode = postalCode;
            City = city;
            State = state;
            Country = country;
            HomeTelephone = homeTelephone;
            WorkTelephone = workTelephone;
            MobileTelephone = mobileTelephone;
            Email = email;
            Insurance1 = insurance1;
            Insurance2 = insurance2;
            Salutation = salutation;
            Referral = referral;
            CreatedDate = createdDate;
            CreatedBy = createdBy;
            Other1 = other1;
            Other2 = other2;
            IsActive = isActive;
        }

        /// <summary>The client number; it identifies the client.</summary>
        public string Id { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string BirthDate { get; set; }
        public Gender Gender { get; set; }
        public string SocialSecurityNo { get; set; }
        public string Occupation { get; set; }
        public string Physician { get; set; }
        public string Title { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string HomeTelephone { get; set; }
        public string WorkTelephone { get; set; }
        public string MobileTelephone { get; set; }
        public string Email { get; set; }
        public string Insurance1 { get; set; }
        public string Insurance2 { get; set; }
        public string Salutation { get; set; }
        public string Referral { get; set; }
        public string CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        public string Comment { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// The same client number.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Client;
            return other != null && (Id ?? string.Empty) == (other.Id ?? string.Empty);
        }

        public override int GetHashCode()
        {
            return (Id ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", Id, FirstName, LastName).Trim();
        }
    }
}
