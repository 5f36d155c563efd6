// Stand-in for the course platform's backend services, which cannot be had here: one small web
// server on 127.0.0.1 with one path prefix a service (deployment config, auth, lobby, content,
// heatmaps, transfers, storage). Its state is kept in memory, seeded from data.json; access tokens
// are real JWTs signed with a key made at start.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public partial class BackendServer
    {
        private readonly JObject data;
        private readonly byte[] signingKey = RandomNumberGenerator.GetBytes(32);
        private readonly ConcurrentDictionary<string, (int UserID, int OrganizationID)> sessions = new ConcurrentDictionary<string, (int, int)>();
        private WebApplication app;

        private BackendServer(JObject data)
        {
            this.data = data;
        }

        /// <summary>
        /// The address the services hang under, such as http://127.0.0.1:5080.
        /// </summary>
        public string BaseUrl { get; private set; }

        /// <summary>
        /// How long an access token made from now on stays valid; a test can make it short.
        /// </summary>
        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromHours(1);

        public string EditorDeploymentKey => (string)data["DeploymentKeys"]["editor"];
        public string ViewerDeploymentKey => (string)data["DeploymentKeys"]["viewer"];

        /// <summary>
        /// Starts on 127.0.0.1; port 0 takes a free one.
        /// </summary>
        public static async Task<BackendServer> StartAsync(int port = 0, string dataFile = null)
        {
            dataFile ??= Path.Combine(AppContext.BaseDirectory, "data.json");
            var server = new BackendServer(JObject.Parse(File.ReadAllText(dataFile)));

            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            server.app = builder.Build();
            server.MapDeployment();
            server.MapAuth();
            server.MapServices();

            await server.app.StartAsync();
            server.BaseUrl = server.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return server;
        }

        public async Task StopAsync()
        {
            if (app == null)
                return;
            await app.StopAsync();
            await app.DisposeAsync();
            app = null;
        }

        partial void MapServices();

        private static IResult Json(object value)
        {
            return Results.Content(JsonConvert.SerializeObject(value), "application/json");
        }

        /// <summary>
        /// Bodies are read whatever their content type, as some clients send JSON as plain text.
        /// </summary>
        private static async Task<JObject> ReadJson(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
                return JObject.Parse(await reader.ReadToEndAsync());
        }

        private JObject Organization(int id)
        {
            return data["Organizations"].Children<JObject>().FirstOrDefault(o => (int)o["ID"] == id);
        }

        private JObject User(int id)
        {
            return data["Users"].Children<JObject>().First(u => (int)u["UserID"] == id);
        }

        private void MapDeployment()
        {
            app.MapGet("/api/v1/deployment/{kind}", (string kind, HttpRequest request) =>
            {
                string key = (string)data["DeploymentKeys"][kind];
                if (key == null || request.Headers.Authorization.ToString() != key)
                    return Results.Content("{\"error\":\"Unknown deployment key\"}", "application/json", null, 401);

                var uris = new JObject
                {
                    ["AnalyticURI"] = BaseUrl + "/analytic",
                    ["AssessmentURI"] = BaseUrl + "/assessment",
                    ["AuthURI"] = BaseUrl + "/auth",
                    ["ContentURI"] = BaseUrl + "/content",
                    ["HeatmapURI"] = BaseUrl + "/heatmap",
                    ["LobbyURI"] = BaseUrl + "/lobby",
                    ["StorageURI"] = BaseUrl + "/storage",
                    ["TransferURI"] = BaseUrl + "/transfer"
                };
                return Json(new JObject { ["Local"] = uris, ["Development"] = uris, ["Staging"] = uris, ["Production"] = uris });
            });
        }

        private void MapAuth()
        {
            app.MapPost("/auth/authenticate", async (HttpRequest request) =>
            {
                JObject login = await ReadJson(request);
                JObject user = data["Users"].Children<JObject>().FirstOrDefault(u =>
                    string.Equals((string)u["Email"], (string)login["Email"], StringComparison.OrdinalIgnoreCase));
                if (user == null || (string)user["Password"] != (string)login["Password"])
                    return Results.Unauthorized();
                return Json(NewTokenPair((int)user["UserID"], (int)user["Accounts"][0]["OrganizationID"]));
            });

            app.MapGet("/auth/authenticate/{refresh}", (string refresh) =>
                sessions.TryGetValue(refresh, out var session) ? Json(NewTokenPair(session.UserID, session.OrganizationID)) : Results.Unauthorized());

            app.MapGet("/auth/authenticate/{refresh}/get-accounts", (string refresh, string hideLogo) => Accounts(refresh, hideLogo != "True"));
            app.MapGet("/auth/authenticate/{refresh}/get-accounts/no-image", (string refresh) => Accounts(refresh, false));

            app.MapPut("/auth/authenticate/{refresh}/update-account", async (string refresh, HttpRequest request) =>
            {
                JObject account = await ReadJson(request);
                if (!sessions.TryGetValue(refresh, out var session))
                    return Results.Unauthorized();
                int organizationID = (int)account["OrganizationID"];
                if (!User(session.UserID)["Accounts"].Any(a => (int)a["OrganizationID"] == organizationID))
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                return Json(NewTokenPair(session.UserID, organizationID));
            });

            app.MapDelete("/auth/authenticate/{refresh}", (string refresh) =>
                sessions.TryRemove(refresh, out _) ? Results.Ok() : Results.Unauthorized());

            app.MapGet("/auth/white-label/{organizationID}/logo", (int organizationID) =>
                Organization(organizationID) is JObject organization ? Json((string)organization["LogoImageURL"]) : Results.NotFound());

            app.MapGet("/auth/password/request/{email}", (string email) =>
                Json(data["Users"].Any(u => string.Equals((string)u["Email"], email, StringComparison.OrdinalIgnoreCase))));
        }

        private IResult Accounts(string refresh, bool withLogo)
        {
            if (!sessions.TryGetValue(refresh, out var session))
                return Results.Unauthorized();
            JObject user = User(session.UserID);
            return Json(user["Accounts"].Select(a =>
            {
                JObject organization = Organization((int)a["OrganizationID"]);
                return new JObject
                {
                    ["Name"] = organization["Name"],
                    ["OrganizationID"] = organization["ID"],
                    ["UserID"] = user["UserID"],
                    ["LogoImageURL"] = withLogo ? organization["LogoImageURL"] : null,
                    ["CourseCount"] = data["Nodes"].Count(n => (int)n["OrganizationId"] == (int)organization["ID"] && (string)n["MetaData"]["DataType"] == "COURSE"),
                    ["OwnerLoginID"] = user["LoginID"],
                    ["Role"] = a["Role"],
                    ["Type"] = "Organization"
                };
            }));
        }

        private JObject NewTokenPair(int userID, int organizationID)
        {
            string refresh = Guid.NewGuid().ToString("N");
            sessions[refresh] = (userID, organizationID);

            JObject user = User(userID);
            JObject organization = Organization(organizationID);
            JObject account = (JObject)user["Accounts"].First(a => (int)a["OrganizationID"] == organizationID);
            var claims = new JObject
            {
                ["Exp"] = DateTimeOffset.UtcNow.Add(TokenLifetime).ToUnixTimeSeconds(),
                ["LoginID"] = user["LoginID"],
                ["UserID"] = userID,
                ["OrganizationID"] = organizationID,
                ["OrganizationName"] = organization["Name"],
                ["StorageName"] = organization["StorageName"],
                ["Email"] = user["Email"],
                ["FirstName"] = user["FirstName"],
                ["LastName"] = user["LastName"],
                ["MultipleAccounts"] = user["Accounts"].Count() > 1,
                ["IsSysAdmin"] = false,
                ["Role"] = account["Role"]
            };
            foreach (string feature in new[] { "FeatureAnalytic", "FeatureMultiplayer", "FeatureAssessment", "FeatureHeatmap", "FeatureAR" })
                claims[feature] = organization[feature];

            string unsigned = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." +
                              Base64Url(Encoding.UTF8.GetBytes(claims.ToString(Formatting.None)));
            return new JObject { ["AccessToken"] = unsigned + "." + Sign(unsigned), ["RefreshToken"] = refresh };
        }

        private string Sign(string unsigned)
        {
            using (var hmac = new HMACSHA256(signingKey))
                return Base64Url(hmac.ComputeHash(Encoding.ASCII.GetBytes(unsigned)));
        }

        private static string Base64Url(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// The claims of the request's Bearer token, or null when it is missing, forged or expired.
        /// </summary>
        private JObject Caller(HttpRequest request)
        {
            string header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer "))
                return null;
            string[] parts = header.Substring(7).Split('.');
            if (parts.Length != 3 || !CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Sign(parts[0] + "." + parts[1])), Encoding.ASCII.GetBytes(parts[2])))
                return null;
            string payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload += new string('=', (4 - payload.Length % 4) % 4);
            JObject claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            return (long)claims["Exp"] >= DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? claims : null;
        }
    }
}
