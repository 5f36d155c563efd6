/*
 * Payload fields decoded from the access token by JwtFile. Newtonsoft matches them by name, and
 * Exp holds the expiry in Unix seconds.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Auth
{
    using System;

    [Serializable]
    public class JwtClaims
    {
        public long Exp;
        public int? LastOrganizationID;
        public int LoginID;
        public int OrganizationID;
        public int UserID;
        public string Email;
        public string FirstName;
        public string LastName;
        public string StorageName;
        public bool MultipleAccounts;
        public bool FeatureHeatmap;
    }
}
