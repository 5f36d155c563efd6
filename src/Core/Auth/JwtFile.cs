/*
 * Holds the current token and its decoded claims in static fields and keeps them in a Jwt.json
 * file. Init must run first, because it sets the file path that every other member uses, then
 * loads any saved token. SaveJWT and DeleteJWT keep memory and disk in step, and claims are always
 * rebuilt from the access token rather than stored on their own.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Auth
{
    using System;
    using System.IO;
    using Newtonsoft.Json;
    using UnityEngine;
    using System.Text;

    public static class JwtFile
    {
        public static JwtToken JwtToken;

        public static JwtClaims JwtClaims;

        private static string filePath;

        public static void Init(string fileLocation)
        {
            // Clearing first means a second Init with another directory drops the previous session
            // before loading.
            JwtToken = null;
            JwtClaims = null;

            filePath = Path.Combine(fileLocation, "Jwt.json");

            JwtToken = ReadJWT();
            if (JwtToken != null)
                JwtClaims = GetJwtClaims(JwtToken);
        }

        /// <summary>
        /// Depends on filePath, so it reflects only the directory given to the last Init.
        /// </summary>
        public static bool Exists => File.Exists(filePath);

        public static bool Expired
        {
            get
            {
                if (Exists)
                {
                    var now = DateTime.UtcNow;
                    // Exp counts seconds since the Unix epoch in UTC; for example, Exp 0 is
                    // 1970-01-01, so any current time compares greater and the token is expired.
                    return now.CompareTo(DateTimeOffset.FromUnixTimeSeconds(JwtClaims.Exp).DateTime) > 0;
                }

                // With no token file the session counts as expired.
                return true;
            }
        }

        public static bool Authenticated => Exists;

        public static void SaveJWT(JwtToken jwtToken)
        {
            // Fields are cleared before the write, so if File.Open or Write throws, memory holds
            // no token rather than one that is not on disk.
            JwtToken = null;
            JwtClaims = null;

            // FileMode.Create truncates any existing file, so the new token fully replaces the old
            // one.
            using (var file = File.Open(filePath, FileMode.Create))
            {
                var serializedObject = JsonConvert.SerializeObject(jwtToken);
                var toWriteBytes = new UTF8Encoding().GetBytes(serializedObject);
                file.Write(toWriteBytes, 0, toWriteBytes.Length);
            }

            JwtToken = jwtToken;
            JwtClaims = GetJwtClaims(JwtToken);
        }

        public static void DeleteJWT()
        {
            JwtToken = null;
            JwtClaims = null;

            if (File.Exists(filePath))
                File.Delete(filePath);
        }

        private static JwtToken ReadJWT()
        {
            if (!File.Exists(filePath)) return null;

            using (var file = File.Open(filePath, FileMode.OpenOrCreate))
            {
                var readBytes = new byte[file.Length];
                file.Read(readBytes, 0, readBytes.Length);

                var fromReadBytes = new UTF8Encoding().GetString(readBytes);
                return JsonConvert.DeserializeObject<JwtToken>(fromReadBytes);
            }
        }

        private static JwtClaims GetJwtClaims(JwtToken jwtToken)
        {
            // The payload is the second dot-separated part of the access token, in base64url; '-'
            // and '_' are mapped back to the standard base64 '+' and '/'.
            var base64 = jwtToken.AccessToken.Split('.')[1].Replace('-', '+').Replace('_', '/');

            // Base64url drops the padding; for example, a 22-character payload gives 22 % 4 = 2,
            // so two '=' are added to reach 24.
            var paddingNeeded = base64.Length % 4;

            if (paddingNeeded > 0)
                base64 += new string('=', 4 - paddingNeeded);

            var bytes = Convert.FromBase64String(base64);

            return JsonConvert.DeserializeObject<JwtClaims>(System.Text.Encoding.UTF8.GetString(bytes));
        }
    }
}
