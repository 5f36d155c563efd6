/*
 * Signs in against the test Backend with both CoreAuth and ApiAuth and checks what each stores,
 * decodes and clears. CoreAuth keeps the profile and writes the JWT file under the folder JwtFile
 * was initialised with. ApiAuth uses the token file passed to it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Auth;
using BriraDor.Unity.Elements.Runtime.Core.Auth;
using BriraDor.Unity.Elements.Runtime.Core.Config;
using Xunit;
using CoreAuth = BriraDor.Unity.Elements.Runtime.Core.Auth.Auth;

namespace BriraDor.Unity.Elements.Runtime.Tests.Services
{
    public class AuthTests
    {
        [Fact]
        public async Task LoginFillsTheProfileAndAccountsAndUpdateAccountSwitchesOrganization()
        {
            await using Backend backend = await Backend.StartAsync();
            var auth = new CoreAuth();

            Assert.True(await auth.LoginAsync(Backend.Email, Backend.Password));

            // JwtFile was initialised with the Backend's folder, so the login writes Jwt.json
            // there.
            Assert.True(File.Exists(Path.Combine(backend.Folder, "Jwt.json")));
            Assert.Equal(Backend.Email, auth.Email);
            // The names hold non-ASCII letters, which must come through unchanged.
            Assert.Equal("Zoë", auth.FirstName);
            Assert.Equal("Weiß", auth.LastName);
            Assert.Equal(11, auth.UserID);
            Assert.Equal(101, auth.LoginID);
            Assert.True(auth.MultipleAccounts);
            // Accounts are filled after LoginAsync returns, so the test polls up to 100 × 20 ms
            // for both.
            for (int i = 0; i < 100 && auth.Accounts?.Count != 2; i++)
                await Task.Delay(20);
            Assert.Equal(new[] { "Harbour Works", "Northfield Clinic" }, auth.Accounts.Select(a => a.Name));

            Assert.Equal("https://logos.invalid/northfield-clinic.png", await auth.GetOrganizationImage(2));
            Account clinic = auth.Accounts[1];
            // UpdateAccount hands back the same Account object and moves the stored claims to
            // organization 2.
            Assert.Same(clinic, await auth.UpdateAccount(auth.RefreshToken, clinic));
            Assert.Equal(2, JwtFile.JwtClaims.OrganizationID);

            Assert.True(await auth.ForgotPassword(Backend.Email));
            Assert.False(await auth.ForgotPassword("nobody@harbour.test"));

            // Logout deletes the JWT file and resets Email to an empty string.
            auth.Logout();
            Assert.False(File.Exists(Path.Combine(backend.Folder, "Jwt.json")));
            Assert.Equal(string.Empty, auth.Email);
        }

        [Fact]
        public async Task WrongPasswordGivesFalseAndSignsOutAnEarlierSession()
        {
            await using Backend backend = await Backend.StartAsync();
            var auth = new CoreAuth();
            Assert.True(await auth.LoginAsync(Backend.Email, Backend.Password));

            // A failed login after a successful one clears the token and the profile instead of
            // keeping the earlier session.
            Assert.False(await auth.LoginAsync(Backend.Email, "wrong"));

            Assert.False(auth.IsAuthenticated);
            Assert.Null(JwtFile.JwtToken);
            Assert.Equal(0, auth.UserID);
        }

        [Fact]
        public async Task ApiAuthLogsInDecodesRefreshesSwitchesAccountAndLogsOut()
        {
            await using Backend backend = await Backend.StartAsync();
            string tokenFile = Path.Combine(backend.Folder, "token.json");
            var apiAuth = new ApiAuth(Config.URIs.AuthURI, tokenFile);
            // A negative lifetime makes the server issue a token that has already expired.
            backend.Server.TokenLifetime = TimeSpan.FromMinutes(-5);

            Assert.True(await apiAuth.Login(Backend.Email, Backend.Password));
            Assert.True(File.Exists(tokenFile));
            string payload = apiAuth.ReadAuthToken().AccessToken.Split('.')[1];
            // The payload must contain '-' or '_', so decoding it exercises base64url rather than
            // plain base64.
            Assert.True(payload.Contains('-') || payload.Contains('_'), "the payload holds base64url's own characters");
            JWT jwt = apiAuth.GetJwt();
            Assert.Equal("Weiß", jwt.LastName);
            Assert.Equal(1u, jwt.OrganizationID);
            Assert.Equal("Admin", jwt.Role);
            Assert.True(jwt.Exp < DateTimeOffset.UtcNow.ToUnixTimeSeconds());

            backend.Server.TokenLifetime = TimeSpan.FromHours(1);
            // With a one-hour lifetime, IsAuthValid replaces the expired token, as the new Exp in
            // the future shows.
            Assert.True(await apiAuth.IsAuthValid());
            Assert.True(apiAuth.GetJwt().Exp > DateTimeOffset.UtcNow.ToUnixTimeSeconds());

            Account[] accounts = await apiAuth.GetAccounts();
            Assert.Equal(new[] { 1, 2 }, accounts.Select(a => a.OrganizationID));
            Assert.Null(accounts[0].LogoImageURL);
            // Switching to the second account carries its claims, organization 2 and the AR
            // feature, into the JWT.
            Assert.True(await apiAuth.SetAccount(accounts[1]));
            Assert.Equal(2u, apiAuth.GetJwt().OrganizationID);
            Assert.True(apiAuth.GetJwt().FeatureAR);

            // Logout removes the token file, after which IsAuthValid is false.
            Assert.True(await apiAuth.Logout());
            Assert.False(File.Exists(tokenFile));
            Assert.False(await apiAuth.IsAuthValid());
        }
    }
}
