/*
 * Token pair that JwtFile saves as JSON and reads back.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Auth
{
using System;

    [Serializable]
    public class JwtToken
    {
        public string AccessToken;
        public string RefreshToken;
    }
}
