using System;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.Solnotia.SyraRix.Interface
{
    /// <summary>
    /// The generic argument is DateTime, which matches SessionTime as the key type.
    /// </summary>
    public interface ISolnotiaSessionData : ISuppliedData<DateTime> // Can not use OrderType because of unavailable types in generic method usage in supplier base class
    {
        #region Fields

        /// <summary>
        /// The DateTime of the session. This field is eqaly important as ClientId since a method may both decide to use a user-defined id AND the ClientId for identification (user-defined if empty ClientId)
        /// </summary>
        DateTime SessionTime { get; }

        /// <summary>
        /// The unique id of the client ( as defined from the one provinig the data, like converteres that take custom data and puts it into okaly format )
        /// </summary>
        string SolnotiaClientId { get; }

        /// <summary>
        /// Client details ( more informative a bit)
        /// </summary>
        string FirstName { get; }
        /// <summary>
        /// The client name and contact fields are plain strings, so a missing value has no
        /// representation beyond what the supplier chooses.
        /// </summary>
        string LastName { get; }
        string MiddleName { get; }
        string Gender { get; }
        /// <summary>
        /// Only BirthDate and CreatedDate are nullable, so an unknown date is expressed as null
        /// rather than a default DateTime.
        /// </summary>
        DateTime? BirthDate { get; }
        string SocialSecurityNo { get; }
        string NhsNo { get; }
        string Physician { get; }
        string Title { get; }
        string Address1 { get; }
        string Address2 { get; }
        string Address3 { get; }
        string State { get; }
        string City { get; }
        string Country { get; }
        string PostalCode { get; }
        string HomeTelephone { get; }
        string WorkTelephone { get; }
        string MobileTelephone { get; }
        string Email { get; }
        string Insurance1 { get; }
        string Insurance2 { get; }
        string Occupation { get; }
        string Referral { get; }
        DateTime? CreatedDate { get; }
        string CreatedBy { get; }
        string Other1 { get; }
        string Other2 { get; }
        /// <summary>
        /// A non-nullable bool, so an absent value cannot be told apart from false.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Technical information about the user and the session ( the broadcasting device, e.g. handheld PC and the sending user )
        /// </summary>
        string UserInitials { get; }
        string UserName { get; }
        #endregion
    }
}
