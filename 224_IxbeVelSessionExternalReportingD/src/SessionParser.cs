/*
 * Turns an Actors object into a Session model. The examiner is made from the user initials and
 * name. The client is built from the Actors client fields, grouped into name, address, telephone
 * and insurance parts. Text dates become nullable DateTime values, and the metadata gender is
 * mapped onto the session model's gender.
 */
using System;
using System.Xml;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.Session.SessionModel.Interface;
using Client = IxbeVel.Session.SessionModel.Interface.Client;

namespace IxbeVel.Session.ExternalReportingDataProvider
{
    public static class SessionParser
    {
        public static SessionModel.Interface.Session ParseSession( Actors actors )
        {
            // The client is built before the examiner; both read the same Actors object, and
            // neither changes it.
            return new SessionModel.Interface.Session( ParseClient( actors ), ParseExaminer( actors ) );
        }


        private static Examiner ParseExaminer( Actors actors )
        {
            // Only the user's initials and name go into the examiner; no other Actors field is
            // read.
            var examiner = new Examiner( actors.UserInitials, actors.UserName );

            return examiner;
        }


        private static Client ParseClient( Actors actors )
        {
            // The address fields are passed in this fixed order, from the three address lines down
            // to the postal code.
            var clientAddress   = new ClientAddress( actors.Client.Address1,
                                                   actors.Client.Address2,
                                                   actors.Client.Address3,
                                                   actors.Client.City,
                                                   actors.Client.State,
                                                   actors.Client.Country,
                                                   actors.Client.PostalCode );
            var clientTelephone = new ClientTelephone( actors.Client.HomeTelephone, actors.Client.WorkTelephone, actors.Client.MobileTelephone );
            var clientInsurance = new ClientInsurance( actors.Client.Insurance1, actors.Client.Insurance2 );
            // No facility data comes from Actors, so every client gets a facility with two empty
            // strings.
            var facility        = new Facility( string.Empty, string.Empty );
            var clientName      = new ClientName( actors.Client.Title, actors.Client.FirstName, actors.Client.MiddleName, actors.Client.LastName );

            // Birth date and created date go through ParseDate, so a missing date text becomes
            // null instead of an exception.
            var client = new Client( actors.Client.Id,
                                     clientName,
                                     ParseDate( actors.Client.BirthDate ),
                                     actors.Client.SocialSecurityNo,
                                     GetGender( actors.Client.Gender ),
                                     clientAddress,
                                     clientTelephone,
                                     actors.Client.Email,
                                     clientInsurance,
                                     actors.Client.Occupation,
                                     actors.Client.Physician,
                                     actors.Client.Referral,
                                     ParseDate( actors.Client.CreatedDate ),
                                     actors.Client.CreatedBy,
                                     actors.Client.Other1,
                                     actors.Client.Other2,
                                     actors.Client.IsActive,
                                     facility );
            return client;
        }


        private static DateTime? ParseDate( string dateString )
        {
            // Null or empty text means the date is absent, and null is returned.
            if( string.IsNullOrEmpty( dateString ) ) return null;
            // The text must be an XML Schema dateTime; if it carries an offset, the value is
            // converted to the machine's local time. Malformed text makes XmlConvert throw a
            // FormatException.
            return XmlConvert.ToDateTime( dateString, XmlDateTimeSerializationMode.Local );
        }


        /// <summary>
        /// Male, Female and Unknown map to their namesakes in the session model.
        /// </summary>
        private static SessionModel.Interface.Gender GetGender( MeasurementMetaData.Interface.Gender gender )
        {
            switch( gender )
            {
                case( MeasurementMetaData.Interface.Gender.Male ):
                    return SessionModel.Interface.Gender.Male;
                case( MeasurementMetaData.Interface.Gender.Female ):
                    return SessionModel.Interface.Gender.Female;
                case( MeasurementMetaData.Interface.Gender.Unknown ):
                    return SessionModel.Interface.Gender.Unknown;

                default:
                    // Any value outside the three named ones, such as a cast integer, becomes
                    // Unknown instead of throwing.
                    return SessionModel.Interface.Gender.Unknown;
            }
        }
    }
}
