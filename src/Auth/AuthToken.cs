/*
 * Serializable pair of access and refresh tokens, the JSON shape ApiAuth reads from its token
 * file.
 */
namespace BriraDor.Unity.Elements.Runtime.Auth
{
	[System.Serializable]
	public class AuthToken
	{
		public string AccessToken;
		public string RefreshToken;

		public AuthToken()
		{
		}

		public AuthToken(string accessToken, string refreshToken)
		{
			AccessToken = accessToken;
			RefreshToken = refreshToken;
		}
	}
}
