/*
 * Exposes login state and account calls on top of the static JwtFile, so every Auth instance reads
 * the same token and claims. Login posts the credentials, saves the returned token through
 * JwtFile.SaveJWT, and then starts an account fetch that it does not wait for. Every server call
 * is built from Config.URIs.AuthURI, so Config must finish initializing before any of them runs.
 * Most failures are caught and turned into false, null or an empty string rather than thrown.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Auth
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using BriraDor.Unity.Elements.Runtime.Auth;
    using BriraDor.Unity.Elements.Runtime.Core.Config;
    using BriraDor.Unity.Elements.Runtime.Core.Models;
    using BriraDor.Unity.Elements.Runtime.Core.Utilities;
    using Sirenix.Serialization;
    using UnityEngine;

    public class Auth
    {
        /// <summary>
        /// Filled by RetrieveAccounts or GetAccounts; a failed fetch sets it to null, not to an
        /// empty list.
        /// </summary>
        [OdinSerialize]
        public List<Account> Accounts = new List<Account>();

        /// <summary>
        /// True whenever the token file exists, even if the token has expired; expiry is checked
        /// separately through JwtFile.Expired.
        /// </summary>
        public bool IsAuthenticated => JwtFile.Authenticated;

        public string RefreshToken
        {
            get
            {
                // Returns empty rather than null when no token is loaded, for example before
                // JwtFile.Init or after Logout.
                if (JwtFile.JwtToken?.RefreshToken != null)
                    return JwtFile.JwtToken.RefreshToken;
                return string.Empty;
            }
        }

        public bool MultipleAccounts
        {
            get
            {
                // Claims are null until a token is read or saved, so each claim getter falls back
                // to false, 0 or an empty string.
                if (JwtFile.JwtClaims != null)
                    return JwtFile.JwtClaims.MultipleAccounts;
                return false;
            }
        }

        public int UserID
        {
            get
            {
                if (JwtFile.JwtClaims != null)
                    return JwtFile.JwtClaims.UserID;
                return 0;
            }
        }

        public int LoginID
        {
            get
            {
                if (JwtFile.JwtClaims != null)
                    return JwtFile.JwtClaims.LoginID;
                return 0;
            }
        }

        public string Email
        {
            get
            {
                if (JwtFile.JwtClaims != null)
                    return JwtFile.JwtClaims.Email;

                return string.Empty;
            }
        }

        public string FirstName
        {
            get
            {
                if (JwtFile.JwtClaims != null)
                    return JwtFile.JwtClaims.FirstName;

                return string.Empty;
            }
        }

        public string LastName
        {
            get
            {
                if (JwtFile.JwtClaims != null)
                    return JwtFile.JwtClaims.LastName;

                return string.Empty;
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and get no exception from it; Accounts changes
        /// later, when the request completes.
        /// </summary>
        public async void RetrieveAccounts()
        {
            // GetAccounts already assigns Accounts, and this line assigns the same list again, or
            // null if the request failed.
            Accounts = await GetAccounts(JwtFile.JwtToken?.RefreshToken);
        }

        public async Task<bool> LoginAsync(string email, string password)
        {
            try
            {
                var authPayload = new UserAuth
                {
                    Email = email,
                    Password = password
                };

                // The credentials go in the request body; the reply is typed as a JwtToken.
                var jwt = await API.PostAsync<JwtToken>(Config.URIs.AuthURI + "/authenticate", authPayload);

                if (jwt.Equals(null)) return false;

                // Persisting the token here also decodes new claims, so UserID, Email and the
                // other getters reflect the new login at once.
                JwtFile.SaveJWT(jwt);

                // Not awaited, so LoginAsync can return true before Accounts is filled.
                RetrieveAccounts();

                return true;
            }
            catch (Exception)
            {
                // Any exception in the steps above, including while saving the token, removes the
                // stored token, so a failed login leaves the user logged out.
                JwtFile.DeleteJWT();
                return false;
            }
        }

        public async Task<List<Account>> GetAccounts(string refreshToken)
        {
            try
            {
                // The refresh token becomes a path segment; if it is null, string concatenation
                // treats it as an empty segment.
                Accounts = await API.GetAsync<List<Account>>(Config.URIs.AuthURI + "/authenticate/" + refreshToken + "/get-accounts?hideLogo=True");
                return Accounts;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> GetOrganizationImage(int organizationID)
        {
            try
            {
                // An empty string is returned on any failure, so callers cannot tell a missing
                // logo from a request error.
                return await API.GetAsync<string>($"{Config.URIs.AuthURI}/white-label/{organizationID}/logo");
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public async Task<Account> UpdateAccount(string refreshToken, Account account)
        {
            try
            {
                // The server's reply replaces the stored token, so the claims now describe the
                // updated account; the method returns the account it was given, not data from the
                // server.
                JwtFile.SaveJWT(await API.PutAsync<JwtToken>(Config.URIs.AuthURI + "/authenticate/" + refreshToken + "/update-account", account));
                return account;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<bool> ForgotPassword(string email)
        {
            // The email is escaped with Uri.EscapeDataString so characters such as '@' or '+' stay
            // inside one path segment; unlike the other calls, exceptions here reach the caller.
            return await API.GetAsync<bool>(Config.URIs.AuthURI + "/password/request/" + Uri.EscapeDataString(email));
        }

        public void Logout()
        {
            // Clears the token and claims in memory and on disk; Accounts keeps its last value.
            JwtFile.DeleteJWT();
        }
    }
}
