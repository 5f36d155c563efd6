/*
 * Client for a token-based login service that keeps the current access and refresh tokens as JSON
 * in one local file. The file's existence is what counts as logged in. Login, Refresh and
 * SetAccount overwrite it with the server's reply, and Logout deletes it only after the server
 * accepts the delete. IsAuthValid reads the access token's expiry and refreshes once it has
 * passed. Each request creates its own HttpClient and builds its URL by appending a path to
 * authUrl; most of these paths carry the refresh token.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System;

namespace BriraDor.Unity.Elements.Runtime.Auth
{
	[System.Serializable]
	public class ApiAuth
	{
		string authUrl;
		string filePath;

		public ApiAuth(string authUrl, string filePath)
		{
			this.authUrl = authUrl;
			this.filePath = filePath;
		}

		/// <summary>
		/// Checks only that the token file exists, not that it parses or is still valid.
		/// </summary>
		public bool IsAuthenticated { get { return File.Exists(filePath); } }

		/// <summary>
		/// An expired token triggers a single Refresh. A failed refresh returns false, and by then
		/// Refresh has already attempted a logout.
		/// </summary>
		public async Task<bool> IsAuthValid()
		{
			if (!IsAuthenticated)
				return false;

			if (IsJwtExp() && !(await Refresh()))
				return false;

			return true;
		}

		public AuthToken ReadAuthToken()
		{
			if (!IsAuthenticated)
				return null;

			return JsonConvert.DeserializeObject<AuthToken>(File.ReadAllText(filePath));
		}

		/// <summary>
		/// Posts the credentials as JSON. On any non-200 status it calls Logout, which tries to
		/// revoke and delete a token file left from an earlier session.
		/// </summary>
		public async Task<bool> Login(string email, string password)
		{
			Login login = new Login(email, password);

			HttpClient client = new HttpClient();
			var httpContent = new StringContent(JsonConvert.SerializeObject(login));
			HttpResponseMessage response = await client.PostAsync(authUrl + "/authenticate", httpContent);

			if (response.StatusCode == HttpStatusCode.OK)
			{
				WriteAuthToken(await response.Content.ReadAsStringAsync());
				return true;
			}
			else
			{
				await Logout();
				return false;
			}
		}

		public async Task<bool> Refresh()
		{
			if (!IsAuthenticated)
				return false;

			AuthToken authToken = ReadAuthToken();

			HttpClient client = new HttpClient();
			// The refresh token travels in the URL path. On success the reply replaces the whole
			// stored token file.
			HttpResponseMessage response = await client.GetAsync(authUrl + "/authenticate/" + authToken.RefreshToken);
			if (response.StatusCode == HttpStatusCode.OK)
			{
				WriteAuthToken(await response.Content.ReadAsStringAsync());
				return true;
			}
			else
			{
				await Logout();
				return false;
			}
		}

		public async Task<Account[]> GetAccounts()
		{
			if (!IsAuthenticated)
				return null;

			AuthToken authToken = ReadAuthToken();

			HttpClient client = new HttpClient();
			// Returns null both when not logged in and on a non-200 reply, so callers cannot tell
			// the two apart.
			HttpResponseMessage response = await client.GetAsync(authUrl + "/authenticate/" + authToken.RefreshToken + "/get-accounts/no-image");
			if (response.StatusCode == HttpStatusCode.OK)
				return JsonConvert.DeserializeObject<Account[]>(await response.Content.ReadAsStringAsync());

			return null;
		}

		public async Task<bool> SetAccount(Account account)
		{
			if (!IsAuthenticated)
				return false;

			AuthToken authToken = ReadAuthToken();

			HttpClient client = new HttpClient();
			var httpContent = new StringContent(JsonConvert.SerializeObject(account));
			// On success the reply is stored as the token file, so later reads use it. On failure
			// the existing file is left untouched and no logout happens.
			HttpResponseMessage response = await client.PutAsync(authUrl + "/authenticate/" + authToken.RefreshToken + "/update-account", httpContent);
			if (response.StatusCode == HttpStatusCode.OK)
			{
				WriteAuthToken(await response.Content.ReadAsStringAsync());
				return true;
			}

			return false;
		}

		public async Task<bool> Logout()
		{
			if (!IsAuthenticated)
				return false;

			AuthToken authToken = ReadAuthToken();

			HttpClient client = new HttpClient();
			HttpResponseMessage response = await client.DeleteAsync(authUrl + "/authenticate/" + authToken.RefreshToken);

			// If the server rejects the delete, the file stays and the client still counts as
			// logged in.
			if (response.StatusCode != HttpStatusCode.OK)
				return false;

			File.Delete(filePath);

			return true;
		}

		public JWT GetJwt()
		{
			if (!IsAuthenticated)
				return null;

			AuthToken authToken = ReadAuthToken();

			// Takes the payload, the second dot-separated part, and turns base64url into standard
			// base64 by mapping - back to + and _ back to /.
			string base64Token = authToken.AccessToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
			// Restores the padding that base64url drops. A 22-character payload has remainder 2,
			// so two '=' are appended to reach 24.
			int base64Mod = base64Token.Length % 4;
			if (base64Mod != 0)
				for (int i = 0; i < (4 - base64Mod); i++)
					base64Token += "=";
			byte[] base64Bytes = Convert.FromBase64String(base64Token);

			string jwt = Encoding.UTF8.GetString(base64Bytes);

			// Json.NET matches claim names to JWT fields case-insensitively by default and skips
			// claims with no matching field.
			return JsonConvert.DeserializeObject<JWT>(jwt);
		}

		/// <summary>
		/// Compares the exp claim, in Unix seconds, with the current time, and an expiry equal to
		/// now still counts as valid. Assumes a token file exists, because GetJwt returns null
		/// otherwise.
		/// </summary>
		bool IsJwtExp()
		{
			JWT jwt = GetJwt();
			long unix = DateTimeOffset.Now.ToUnixTimeSeconds();
			return jwt.Exp < unix;
		}

		/// <summary>
		/// Overwrites the file with the raw response body, which ReadAuthToken later parses as an
		/// AuthToken.
		/// </summary>
		void WriteAuthToken(string json)
		{
			File.WriteAllText(filePath, json);
		}
	}
}
