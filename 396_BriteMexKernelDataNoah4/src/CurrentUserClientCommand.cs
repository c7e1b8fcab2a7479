/*
 * Builds the Actors result of the command from the NOAH module API: the current user's initials
 * and name, plus a Client made from the current patient. When a patient is selected, its fields
 * are copied, its dates become XML date strings and its gender is mapped to the Gender enum. When
 * no patient is selected, a Client with empty strings, Unknown gender and active set to true is
 * used instead. Execute must run before ReturnedActors is read, because the property only returns
 * the field that Execute sets. Any failure is traced and rethrown to the caller.
 */
using System;
using Himsa;
using Himsa.Noah.Modules;
using Himsa.Noah;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.Plugin;

using BriteMex.Kernel.Data.Noah;
using BriteMex.Kernel.Data.NoahBase;
using System.Xml;

namespace BriteMex.Kernel.Data.Noah4
{
    /// <summary>
    /// Command Pattern: Concrete command
    /// Get current user and client
    /// </summary>
    internal sealed class CurrentUserClientCommand : ICurrentUserClientCommand
    {
        /// <summary>
        /// Set only by Execute, so it stays null until Execute has completed without throwing.
        /// </summary>
        private Actors actors;

        internal override Actors ReturnedActors
        {
            get
            {
                return this.actors;
            }
        }

        /// <summary>
        /// Execute method
        /// </summary>
        internal override void Execute()
        {
            try
            {
                OdsTrace.Instance.WriteInfo("CurrentUserClientCommand.Execute BEGIN");

                Client oldClient = null;
                // CurrentPatient is null when no patient is selected in NOAH, and that sends
                // control to the empty-client branch below.
                Himsa.Noah.Modules.Patient patient = Noah4Support.Instance.ModuleAPI.CurrentPatient;
                if (patient != null)
                {
                    // Dates before 1 January 1900 become an empty string. Later dates are written
                    // by XmlConvert in local mode, so the text carries the local UTC offset.
                    string birthDate = 
                        patient.BirthDate < new DateTime(1900, 1, 1) ? // Handle invalid time, otherwise we'll get lots popup notifications about invalid XSD!
                        string.Empty : 
                        XmlConvert.ToString(patient.BirthDate, XmlDateTimeSerializationMode.Local);

                    string clientCreateDate = 
                        patient.CreateDate < new DateTime(1900, 1, 1) ? // Handle invalid time, otherwise we'll get lots popup notifications about invalid XSD!
                        string.Empty : 
                        XmlConvert.ToString(patient.CreateDate, XmlDateTimeSerializationMode.Local);


                    // NOAH holds the active flag as an integer; only the value 1 gives true, and
                    // any other value gives false.
                    bool clientActive = patient.Active == 1;

                    // An integer that the Gender enum does not define maps to Gender.Unknown, so
                    // no undefined enum value reaches the Client.
                    Gender clientGender = Enum.IsDefined(typeof(Gender), (int)patient.Gender) ? (Gender)(int)patient.Gender : Gender.Unknown;

                    // The arguments are positional and nearly all are strings, so their order must
                    // follow the Client constructor's parameter order exactly; a swapped pair
                    // would still compile.
                    oldClient = new Client(
                            patient.Number,
                            patient.LastName,
                            patient.FirstName,
                            patient.MiddleName,
                            birthDate,
                            clientGender,
                            patient.SSNumber,
                            patient.Insurance2,
                            patient.Physician,
                            patient.Title,
                            patient.Address1,
                            patient.Address2,
                            patient.Address3,
                            patient.PostalCode,
                            patient.City,
                            patient.Province,
                            patient.Country,
                            patient.HomeTelephone,
                            patient.WorkTelephone,
                            patient.MobileTelephone,
                            patient.Email,
                            patient.Insurance1,
                            patient.Insurance2,
                            patient.Salutation,
                            patient.Referral,
                            clientCreateDate,
                            patient.CreatedBy,
                            patient.Other1,
                            patient.Other2,
                            clientActive);

                    // The user is read from the module API in both branches, so the user's
                    // initials and name are returned whether or not a patient is selected.
                    this.actors = new Actors(Noah4Support.Instance.ModuleAPI.CurrentUser.Initials, Noah4Support.Instance.ModuleAPI.CurrentUser.Name, oldClient);
                }
                else
                {
                    // Without a patient, every text field is empty, gender is Unknown and the
                    // client is marked active.
                    oldClient = new Client(
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        Gender.Unknown,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                         true
                        );

                    this.actors = new Actors(Noah4Support.Instance.ModuleAPI.CurrentUser.Initials, Noah4Support.Instance.ModuleAPI.CurrentUser.Name, oldClient);
                    OdsTrace.Instance.WriteInfo("Unregistered client");
                }

                OdsTrace.Instance.WriteInfo("CurrentUserClientCommand.Execute END (SUCCESS)");
            }
            catch (Exception ex)
            {
                OdsTrace.Instance.WriteError("CurrentUserClientCommand.Execute END (FAIL) : " + ex.Message);
                // A bare throw keeps the original stack trace after the failure has been logged.
                throw;
            }
        }

    }
}
