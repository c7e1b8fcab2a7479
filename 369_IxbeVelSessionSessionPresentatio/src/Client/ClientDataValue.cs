/*
 * Names the client data fields, one enum member per field, with no explicit values and no members
 * beyond the thirty-three listed.
 */
namespace IxbeVel.Session.SessionPresentation.DataFields.Client
{
    public enum ClientDataValue
    {
        ClientIdentifier,
        FullName,
        FirstName,
        LastName,
        MiddleName,
        BirthDate,
        SocialSecurityNumber,
        Gender,
        Age,
        Title,
        Address1,
        Address2,
        Address3,
        City,
        State,
        Country,
        PostalCode,
        HomeTelephone,
        WorkTelephone,
        MobileTelephone,
        Email,
        Insurance1,
        Insurance2,
        Occupation,
        Physician,
        Referral,
        CreatedDate,
        CreatedBy,
        Other1,
        Other2,
        Status,
        AccountNumber,
        /// <summary>
        /// Members are numbered from zero in declaration order, so this last one is 32; inserting
        /// or reordering shifts later values.
        /// </summary>
        MedicalRecordNumber,
    }
}
