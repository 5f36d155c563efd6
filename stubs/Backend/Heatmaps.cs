// Stand-in for the platform's heatmap service (see BackendServer.cs): it keeps the recorded
// sessions and the scenes with their OBJ text in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public partial class BackendServer
    {
        private readonly ConcurrentQueue<JObject> heatmaps = new ConcurrentQueue<JObject>();
        private readonly ConcurrentDictionary<string, JObject> scenes = new ConcurrentDictionary<string, JObject>();
        private readonly ConcurrentDictionary<string, string> sceneObjs = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// The heatmap sessions received, oldest first.
        /// </summary>
        public IReadOnlyList<JObject> Heatmaps => heatmaps.ToList();

        /// <summary>
        /// The OBJ text stored for a scene, or null.
        /// </summary>
        public string SceneObj(string sceneID)
        {
            return sceneObjs.TryGetValue(sceneID, out string obj) ? obj : null;
        }

        partial void MapHeatmaps()
        {
            app.MapPost("/heatmap/session", Signed(async (context, caller) =>
            {
                JObject heatmap = await ReadJson(context.Request);
                heatmaps.Enqueue(heatmap);
                return Json(heatmap);
            }));

            app.MapPost("/heatmap/scene", Signed(async (context, caller) =>
            {
                JObject scene = await ReadJson(context.Request);
                scene["ID"] = Guid.NewGuid().ToString("N");
                scenes[(string)scene["ID"]] = scene;
                return Json(scene);
            }));

            app.MapPut("/heatmap/scene/{id}", Signed(async (context, caller) =>
            {
                string id = (string)context.Request.RouteValues["id"];
                if (!scenes.ContainsKey(id))
                    return Results.NotFound();
                using (var reader = new StreamReader(context.Request.Body))
                    sceneObjs[id] = await reader.ReadToEndAsync();
                return Json(true);
            }));
        }
    }
}
