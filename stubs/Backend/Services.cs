// Stand-in for the platform's lobby and content services (see BackendServer.cs). Every route takes
// the caller's Bearer token and refuses a request without a valid one.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackendStandIn
{
    public partial class BackendServer
    {
        private readonly ConcurrentDictionary<int, JObject> rooms = new ConcurrentDictionary<int, JObject>();
        private readonly ConcurrentDictionary<int, JObject> members = new ConcurrentDictionary<int, JObject>();
        private int lastID;
        private int refused;

        /// <summary>
        /// How many service requests were refused for want of a valid token.
        /// </summary>
        public int Refused => refused;

        partial void MapServices()
        {
            MapLobby();
            MapContent();
            MapHeatmaps();
            MapTransfers();
        }

        partial void MapHeatmaps();
        partial void MapTransfers();

        /// <summary>
        /// Runs the handler only for a caller with a valid token.
        /// </summary>
        private Func<HttpContext, Task<IResult>> Signed(Func<HttpContext, JObject, Task<IResult>> handler)
        {
            return async context =>
            {
                JObject caller = Caller(context.Request);
                if (caller == null)
                    Interlocked.Increment(ref refused);
                return caller == null ? Results.Unauthorized() : await handler(context, caller);
            };
        }

        private static int RouteID(HttpContext context, string name)
        {
            return int.Parse((string)context.Request.RouteValues[name]);
        }

        private JObject WithPlayers(JObject room)
        {
            room["CurrentPlayers"] = members.Values.Count(m => (int)m["RoomID"] == (int)room["ID"]);
            return room;
        }

        private void MapLobby()
        {
            app.MapGet("/lobby/remote-room", Signed((context, caller) =>
                Task.FromResult(Json(rooms.Values.OrderBy(r => (int)r["ID"]).Select(WithPlayers).ToList()))));

            app.MapPost("/lobby/remote-room", Signed(async (context, caller) =>
            {
                JObject room = await ReadJson(context.Request);
                room["ID"] = Interlocked.Increment(ref lastID);
                rooms[(int)room["ID"]] = room;
                return Json(WithPlayers(room));
            }));

            app.MapGet("/lobby/remote-room/{id}", Signed((context, caller) =>
                Task.FromResult(rooms.TryGetValue(RouteID(context, "id"), out JObject room) ? Json(WithPlayers(room)) : Results.NotFound())));

            app.MapPut("/lobby/remote-room/{id}", Signed(async (context, caller) =>
            {
                int id = RouteID(context, "id");
                JObject room = await ReadJson(context.Request);
                if (!rooms.ContainsKey(id))
                    return Results.NotFound();
                room["ID"] = id;
                rooms[id] = room;
                return Json(WithPlayers(room));
            }));

            app.MapDelete("/lobby/remote-room/{id}", Signed((context, caller) =>
            {
                int id = RouteID(context, "id");
                if (!rooms.TryRemove(id, out JObject room))
                    return Task.FromResult(Results.NotFound());
                foreach (JObject member in members.Values.Where(m => (int)m["RoomID"] == id).ToList())
                    members.TryRemove((int)member["ID"], out _);
                room["CurrentPlayers"] = 0;
                return Task.FromResult(Json(room));
            }));

            app.MapGet("/lobby/remote-user/{roomID}", Signed((context, caller) =>
            {
                int roomID = RouteID(context, "roomID");
                return Task.FromResult(Json(members.Values.Where(m => (int)m["RoomID"] == roomID).OrderBy(m => (int)m["ID"]).ToList()));
            }));

            app.MapPost("/lobby/remote-user", Signed(async (context, caller) =>
            {
                JObject member = await ReadJson(context.Request);
                if (!rooms.ContainsKey((int)member["RoomID"]))
                    return Results.NotFound();
                member["ID"] = Interlocked.Increment(ref lastID);
                members[(int)member["ID"]] = member;
                return Json(member);
            }));

            app.MapPut("/lobby/remote-user/{id}", Signed(async (context, caller) =>
            {
                int id = RouteID(context, "id");
                JObject member = await ReadJson(context.Request);
                if (!members.ContainsKey(id))
                    return Results.NotFound();
                member["ID"] = id;
                members[id] = member;
                return Json(member);
            }));

            app.MapDelete("/lobby/remote-user/{id}", Signed((context, caller) =>
                Task.FromResult(members.TryRemove(RouteID(context, "id"), out JObject member) ? Json(member) : Results.NotFound())));
        }

        /// <summary>
        /// Nodes go out with their MetaData as an embedded JSON string, as the clients read it.
        /// </summary>
        private void MapContent()
        {
            app.MapGet("/content/node-meta-query/datatype:{dataType}", Signed((context, caller) =>
            {
                string dataType = (string)context.Request.RouteValues["dataType"];
                var nodes = data["Nodes"].Children<JObject>()
                    .Where(n => (int)n["OrganizationId"] == (int)caller["OrganizationID"] && (string)n["MetaData"]["DataType"] == dataType)
                    .Select(n =>
                    {
                        var node = (JObject)n.DeepClone();
                        node["MetaData"] = n["MetaData"].ToString(Formatting.None);
                        return node;
                    });
                return Task.FromResult(Json(nodes.ToList()));
            }));
        }
    }
}
