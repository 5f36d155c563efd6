/*
 * Loads the deployment settings that give the service URIs for one server environment. InitAsync
 * raises GetConfigBegin and records the data path. It then reads any saved copy from StoragePath,
 * downloads a fresh copy, and saves the download over the saved copy when it succeeds. Finally it
 * picks the section for the chosen environment. InitEditorAsync and InitViewerAsync differ only in
 * the config address and key they pass. Results go into static fields (URIs, Environment,
 * DataPath, StoragePath), so every reader shares one configuration.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Config
{
    using System;
    using UnityEngine;
    using System.IO;
    using System.Net.Http;
    using System.Threading.Tasks;
    using System.Text;
    using Newtonsoft.Json;

    public class Config
    {
        public enum SERVER_ENVIROMENT
        {
            SERVER_CONFIG_LOCAL,
            SERVER_CONFIG_DEVELOPMENT,
            SERVER_CONFIG_STAGING,
            SERVER_CONFIG_PRODUCTION
        }

        /// <summary>
        /// Protected and static, so a subclass can replace these before calling InitAsync.
        /// </summary>
        protected static string editorConfigUri = "https://config.api.example/api/v1/deployment/editor";
        protected static string viewerConfigUri = "https://config.api.example/api/v1/deployment/viewer";

        /// <summary>
        /// Sent as the Authorization header value by GetConfigAsync.
        /// </summary>
        protected static string editorDeploymentKey = "YOUR_EDITOR_DEPLOYMENT_KEY";
        protected static string viewerDeploymentKey = "YOUR_VIEWER_DEPLOYMENT_KEY";

        /// <summary>
        /// Stays null until an init call succeeds; after a failed init it keeps its previous value.
        /// </summary>
        public static ConfigDeploymentURIs URIs;
        public static string DataPath;
        public static string Environment;
        public static string StoragePath;

        /// <summary>
        /// Null when StoragePath is unset, so no saved copy can be found.
        /// </summary>
        private static string ConfigFilePath => !string.IsNullOrEmpty(StoragePath) ? Path.Combine(StoragePath, "deploymentData.json") : null;
        /// <summary>
        /// File.Exists returns false for a null path, so this is false until StoragePath is set.
        /// </summary>
        public static bool ConfigFileExists => File.Exists(ConfigFilePath);
        public static Action GetConfigBegin;
        public static Action GetConfigEnd;
        /// <summary>
        /// Receives only the exception message; GetConfigEnd is not raised in that case.
        /// </summary>
        public static Action<string> GetConfigError;

        /// <summary>
        /// Returns null on any failure, including network errors and unparsable bodies, so callers
        /// can fall back to the stored copy. A response that is not a success, whatever its body,
        /// also ends here as null.
        /// </summary>
        protected static async Task<ConfigDeploymentData> GetConfigAsync(string uri, string key)
        {
            try
            {
                // Download Config Payload
                var httpClient = new HttpClient { DefaultRequestHeaders = { { "Authorization", key } } };
                var response = await httpClient.GetAsync(uri);
                // Turns any non-success status into an exception, so the catch below returns null.
                response.EnsureSuccessStatusCode();
                string responseString = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<ConfigDeploymentData>(responseString);
            }
            catch (Exception ex)
            {
                Debug.Log($"GetConfigAsync failed {ex}");
                return null;
            }
        }

        protected static async Task<ConfigDeploymentURIs> GetDeploymentConfigAsync(string configUri, string deploymentKey, string storagePath, SERVER_ENVIROMENT serverEnviroment)
        {
            // Must be set before ConfigFileExists and ConfigFilePath are read below, because both
            // derive from it.
            StoragePath = storagePath;
            ConfigDeploymentData deploymentData = null;
            try
            {
                // Load Deployment Config
                if (ConfigFileExists)
                    deploymentData = ReadDeploymentData(ConfigFilePath);

                // Download Deployment Config
                var config = await GetConfigAsync(configUri, deploymentKey);

                // Overwrite current config with downloaded config
                if (config != null)
                {
                    // A successful download always wins over the saved copy and is written back,
                    // so the next run can start offline from it.
                    deploymentData = config;
                    WriteDeploymentData(ConfigFilePath, deploymentData);
                }
            }
            catch (Exception ex)
            {
                // File read or write errors are wrapped, so InitAsync reports them through
                // GetConfigError.
                throw new Exception("Error retrieving config file from server", ex);
            }

            // Reached when there is no saved copy and the download returned null.
            if (deploymentData == null)
                throw new Exception("Error retrieving config file from server");

            // Process and Return Deployment Config
            switch (serverEnviroment)
            {
                case SERVER_ENVIROMENT.SERVER_CONFIG_LOCAL:
                    // A section missing from the JSON deserializes as null, so URIs can end up
                    // null without an exception.
                    return deploymentData.Local;
                case SERVER_ENVIROMENT.SERVER_CONFIG_DEVELOPMENT:
                    return deploymentData.Development;
                case SERVER_ENVIROMENT.SERVER_CONFIG_STAGING:
                    return deploymentData.Staging;
                case SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION:
                    return deploymentData.Production;
                default:
                    throw new Exception("invalid server config type");
            }
        }

        protected static ConfigDeploymentData ReadDeploymentData(string filePath)
        {
            // OpenOrCreate creates an empty file if the path is missing; an empty body
            // deserializes to null.
            using (var file = File.Open(filePath, FileMode.OpenOrCreate))
            {
                var readBytes = new byte[file.Length];
                file.Read(readBytes, 0, readBytes.Length);

                var fromReadBytes = new UTF8Encoding().GetString(readBytes);
                return JsonConvert.DeserializeObject<ConfigDeploymentData>(fromReadBytes);
            }
        }

        protected static void WriteDeploymentData(string filePath, ConfigDeploymentData deploymentURIs)
        {
            // FileMode.Create truncates the file before writing, so no bytes from a longer
            // previous file remain.
            using (var file = File.Open(filePath, FileMode.Create))
            {
                var serializedObject = JsonConvert.SerializeObject(deploymentURIs);
                var toWriteBytes = new UTF8Encoding().GetBytes(serializedObject);
                file.Write(toWriteBytes, 0, toWriteBytes.Length);
            }
        }

        /// <summary>
        /// The default branch only applies to enum values cast from integers outside the four named
        /// members.
        /// </summary>
        protected static string GetDeploymentType(Config.SERVER_ENVIROMENT serverConfigType)
        {
            switch (serverConfigType)
            {
                case Config.SERVER_ENVIROMENT.SERVER_CONFIG_LOCAL:
                    return "local";
                case Config.SERVER_ENVIROMENT.SERVER_CONFIG_DEVELOPMENT:
                    return "development";
                case Config.SERVER_ENVIROMENT.SERVER_CONFIG_STAGING:
                    return "staging";
                case Config.SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION:
                    return "production";
                default:
                    return "unknown";
            }
        }

        protected static async Task InitAsync(string configUri, string deploymentKey, string applicationPath, string storagePath, SERVER_ENVIROMENT serverConfigType)
        {
            // Obtain deployment config
            try
            {
                // Begin fires before any work, so listeners can show progress even if the fetch
                // then fails.
                GetConfigBegin?.Invoke();
                DataPath = applicationPath;
                URIs = await GetDeploymentConfigAsync(configUri, deploymentKey, storagePath, serverConfigType);
                // Set only after URIs were obtained, so Environment and URIs always come from the
                // same successful call.
                Environment = GetDeploymentType(serverConfigType);
                GetConfigEnd?.Invoke();
            }
            catch (Exception ex)
            {
                // All failures stop here, so the returned task completes normally and callers must
                // use GetConfigError to detect them.
                GetConfigError?.Invoke(ex.Message);
            }
        }

        public static async Task InitEditorAsync(string applicationPath, string tempDirectoryPath, SERVER_ENVIROMENT serverConfigType)
        {
            await InitAsync(editorConfigUri, editorDeploymentKey, applicationPath, tempDirectoryPath, serverConfigType);
        }

        public static async Task InitViewerAsync(string applicationPath, string tempDirectoryPath, SERVER_ENVIROMENT serverConfigType)
        {
            await InitAsync(viewerConfigUri, viewerDeploymentKey, applicationPath, tempDirectoryPath, serverConfigType);
        }
    }

    /// <summary>
    /// One environment's service addresses plus storage credentials, filled from the downloaded
    /// JSON by field name.
    /// </summary>
    [Serializable]
    public class ConfigDeploymentURIs
    {
        public string AnalyticURI;
        public string AssessmentURI;
        public string AuthURI;
        public string ContentURI;
        public string HeatmapURI;
        public string LobbyURI;
        public string StorageURI;
        public string TransferURI;

        // storage credentials
        public string StorageAccessKey;
        public string StorageSecretKey;
    }

    /// <summary>
    /// The saved and downloaded document, with one URI set per environment;
    /// GetDeploymentConfigAsync returns one of them.
    /// </summary>
    [Serializable]
    public class ConfigDeploymentData
    {
        public ConfigDeploymentURIs Local;
        public ConfigDeploymentURIs Development;
        public ConfigDeploymentURIs Staging;
        public ConfigDeploymentURIs Production;
    }
}
