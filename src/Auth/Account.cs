/*
 * Serializable account record that GetAccounts reads and SetAccount sends back. All fields are
 * hidden in the inspector, and ToString returns Name.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Auth
{
	[System.Serializable]
	public class Account
	{
		[HideInInspector] public string Name;
		[HideInInspector] public int OrganizationID;
		[HideInInspector] public int UserID;

		[HideInInspector] public string LogoImageURL;
		[HideInInspector] public int CourseCount;
		[HideInInspector] public int OwnerLoginID;
		[HideInInspector] public string Role;
		[HideInInspector] public string Type;

		public Account()
		{
		}

		/// <summary>
		/// Sets only the logo URL, user, organization and name; the other fields keep their
		/// defaults.
		/// </summary>
		public Account(string logoImageURL, int userID, int organizationID, string name)
		{
			LogoImageURL = logoImageURL;
			UserID = userID;
			OrganizationID = organizationID;
			Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
