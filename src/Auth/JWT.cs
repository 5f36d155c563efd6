/*
 * Serializable claims that ApiAuth.GetJwt reads from the access token payload: expiry, login, user
 * and organization ids, profile fields, role and feature flags.
 */
namespace BriraDor.Unity.Elements.Runtime.Auth
{
	[System.Serializable]
	public class JWT
	{
		/// <summary>
		/// Unix seconds; ApiAuth compares it with the current time to decide whether to refresh.
		/// </summary>
		public long Exp;
		public uint LoginID;
		public uint UserID;
		public uint OrganizationID;
		public string OrganizationName;
		public string StorageName;
		public string Email;
		public string FirstName;
		public string LastName;
		public bool MultipleAccounts;
		public bool IsSysAdmin;
		public string Role;
		public bool FeatureAnalytic;
		public bool FeatureMultiplayer;
		public bool FeatureAssessment;
		public bool FeatureHeatmap;
		public bool FeatureAR;

		public JWT()
		{
		}

		/// <summary>
		/// Parameter order differs from field order: loginID comes before exp, so positional
		/// callers must follow this signature.
		/// </summary>
		public JWT(uint loginID, long exp, uint userID, uint organizationID, string organizationName, string storageName,
			string email, string firstName, string lastName, bool multipleAccounts, bool isSysAdmin, string role,
			bool featureAnalytic, bool featureMultiplayer, bool featureAssessment, bool featureHeatmap, bool featureAR)
		{
			Exp = exp;
			LoginID = loginID;
			UserID = userID;
			OrganizationID = organizationID;
			OrganizationName = organizationName;
			StorageName = storageName;
			Email = email;
			FirstName = firstName;
			LastName = lastName;
			MultipleAccounts = multipleAccounts;
			IsSysAdmin = isSysAdmin;
			Role = role;
			FeatureAnalytic = featureAnalytic;
			FeatureMultiplayer = featureMultiplayer;
			FeatureAssessment = featureAssessment;
			FeatureHeatmap = featureHeatmap;
			FeatureAR = featureAR;
		}
	}
}
