/*
 * Static calls that send heatmap data to endpoints under Config.URIs.HeatmapURI through
 * Core.Utilities.API. Each call catches exceptions and reports failure through its return value,
 * false or null, instead of throwing. This lets callers such as the upload queue treat a failed
 * request as something to retry.
 */
using System;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Core.Config;
using BriraDor.Unity.Elements.Runtime.Core.Utilities;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    public class API
    {
        public static async Task<bool> CreateHeatmapAsync(Heatmap heatmap)
        {
            var url = Config.URIs.HeatmapURI + "/session";

            try
            {
                // The response is discarded. Success means only that no exception was thrown.
                await Core.Utilities.API.PostAsync(url, heatmap);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
                return false;
            }           
        }

        
        public static async Task<Scene> CreateSceneAsync(Scene scene)
        {
            var url = Config.URIs.HeatmapURI + "/scene";

            try
            {
                return await Core.Utilities.API.PostAsync(url, scene);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
                return null;
            }
        }


        /// <summary>
        /// Uploads a local OBJ-style text file as the contents of a scene. The file is deleted only
        /// if the API raises ApiResponseOK with ok true while this call is pending.
        /// </summary>
        public static async Task<bool> PutObjWithPathForScene(string filePath, Scene scene)
        {
            try
            {           
                if (System.IO.File.Exists(filePath) == false)
                    return false;

                void DeleteLocal(object sender, bool ok)
                {
                    if (ok)
                        System.IO.File.Delete(filePath);
                }

                try
                {
                    var objContents = System.IO.File.ReadAllText(filePath);

                    // A file of zero or one character counts as empty, so it is neither uploaded
                    // nor deleted.
                    if (objContents.Length <= 1)
                        return false;

                    var endpoint = Config.URIs.HeatmapURI + "/scene/" + scene.ID;
                    
                    // The handler is attached just before the upload and detached in the finally
                    // block. It can therefore delete the file only during this request.
                    Core.Utilities.API.ApiResponseOK += DeleteLocal;

                    await Core.Utilities.API.StreamPutAsync(endpoint, objContents);
                    return true;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    // The rethrow reaches the outer catch after the finally block has
                    // unsubscribed, and the outer catch turns it into false.
                    throw;
                }
                finally
                {
                    Core.Utilities.API.ApiResponseOK -= DeleteLocal;
                }
            }
            catch(Exception e)
            {
                // Any failure ends here, including a null scene failing at scene.ID.
                return false;
            }

        }
    }
}
