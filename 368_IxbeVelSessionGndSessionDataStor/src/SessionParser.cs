/*
 * Turns one supplied session record into a Session model that pairs a Client with an Examiner. The
 * constructor keeps the record, and ParseSession reads its fields directly. Name, address,
 * telephone and insurance values are each grouped into their own objects.
 */
using System;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Session.SessionModel.Interface;

namespace IxbeVel.Session.GndSessionDataStore
{
	internal class SessionParser
	{
		private ISolnotiaSessionData _suppliedData;
		public SessionParser(ISolnotiaSessionData suppliedData)
		{
			_suppliedData = suppliedData;
		}
		public Session.SessionModel.Interface.Session ParseSession()
		{
			// The client and the examiner are both read from the same stored record.
			return new Session.SessionModel.Interface.Session(ParseClient(_suppliedData), ParseExaminer(_suppliedData));
		}

		private Examiner ParseExaminer(ISolnotiaSessionData suppliedData)
		{
			return new Examiner(suppliedData.UserInitials, suppliedData.UserName);
		}

		/// <summary>
		/// Fields pass through unchanged except gender, which is normalised, and the facility,
		/// which is always built from two empty strings and not from the record.
		/// </summary>
		private Client ParseClient(ISolnotiaSessionData suppliedData)
		{
			return new Client(suppliedData.SolnotiaClientId, new ClientName(suppliedData.Title, suppliedData.FirstName, suppliedData.MiddleName, suppliedData.LastName),
				suppliedData.BirthDate, suppliedData.SocialSecurityNo, ParseGender(suppliedData.Gender),
				new ClientAddress(suppliedData.Address1, suppliedData.Address2, suppliedData.Address3, suppliedData.City, suppliedData.State, suppliedData.Country, suppliedData.PostalCode),
				new ClientTelephone(suppliedData.HomeTelephone, suppliedData.WorkTelephone, suppliedData.MobileTelephone), suppliedData.Email,
				new ClientInsurance(suppliedData.Insurance1, suppliedData.Insurance2), suppliedData.Occupation, suppliedData.Physician, suppliedData.Referral, suppliedData.CreatedDate, suppliedData.CreatedBy,
				suppliedData.Other1, suppliedData.Other2, suppliedData.IsActive, new Facility(String.Empty, String.Empty));
		}

		/// <summary>
		/// The match ignores case and culture, so "male" gives Male and "FEMALE" gives Female.
		/// Null, empty or any other text, such as "M", gives NotAssigned.
		/// </summary>
		private Gender ParseGender(string gender)
		{
			if (string.IsNullOrEmpty(gender))
			{
				return Gender.NotAssigned;
			}
			if (gender.Equals("Male", StringComparison.InvariantCultureIgnoreCase))
			{
				return Gender.Male;
			}
			if (gender.Equals("Female", StringComparison.InvariantCultureIgnoreCase))
			{
				return Gender.Female;
			}
			return Gender.NotAssigned;
		}
	}
}
