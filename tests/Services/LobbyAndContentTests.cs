/*
 * Runs BaseLobby and Node calls against the signed-in test Backend, and checks the embedded
 * metadata JSON helpers offline. The lobby test takes a room and its members from creation to
 * deletion and checks that CurrentPlayers follows the member count. The node test checks which
 * nodes a metadata type returns, and the last test round-trips metadata through Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Core.Lobby;
using BriraDor.Unity.Elements.Runtime.Core.Models;
using Newtonsoft.Json;
using Xunit;
using CoreAuth = BriraDor.Unity.Elements.Runtime.Core.Auth.Auth;

namespace BriraDor.Unity.Elements.Runtime.Tests.Services
{
    public class LobbyAndContentTests
    {
        [Fact]
        public async Task LobbyRoomsAndMembersGoThroughTheirWholeLife()
        {
            await using Backend backend = await Backend.StartAsync();
            var auth = new CoreAuth();
            Assert.True(await auth.LoginAsync(Backend.Email, Backend.Password));
            var lobby = new BaseLobby();

            RemoteRoom room = await lobby.CreateRemoteRoomAsync(new RemoteRoom { Name = "Pump drill", NodeID = 2, MaxPlayers = 4, Creator = "Zoë" });
            // The server assigns the room an id, so a nonzero ID shows creation went through.
            Assert.NotEqual(0, room.ID);
            Assert.Equal("Pump drill", (await lobby.GetRemoteRoomAsync(room.ID)).Name);
            room.Name = "Pump drill, evening";
            await lobby.UpdateRemoteRoomAsync(room);
            Assert.Equal(new[] { "Pump drill, evening" }, (await lobby.GetAllRemoteRoomsAsync()).Select(r => r.Name));

            RemoteUser host = await lobby.AddRemoteUserAsync(new RemoteUser { RoomID = room.ID, UserID = 11, Name = "Zoë", IsHost = true });
            RemoteUser guest = await lobby.AddRemoteUserAsync(new RemoteUser { RoomID = room.ID, UserID = 12, Name = "Omar" });
            // CurrentPlayers counts the members in the room: two after the host and guest join,
            // one after the host is removed.
            Assert.Equal(2, (await lobby.GetRemoteRoomAsync(room.ID)).CurrentPlayers);
            guest.Name = "Omar H.";
            await lobby.UpdateRemoteUserAsync(guest);
            Assert.Equal(new[] { "Zoë", "Omar H." }, (await lobby.GetAllRemoteUsersAsync(room.ID)).Select(u => u.Name));
            await lobby.DeleteRemoteUserAsync(host.ID);
            Assert.Equal(1, (await lobby.GetRemoteRoomAsync(room.ID)).CurrentPlayers);

            // Deleting a room returns the deleted room.
            Assert.Equal(room.ID, (await lobby.DeleteRemoteRoomAsync(room.ID)).ID);
            Assert.Empty(await lobby.GetAllRemoteRoomsAsync());

            auth.Logout();
            // After Logout, lobby calls are expected to fail with an HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => lobby.GetAllRemoteRoomsAsync());
        }

        [Fact]
        public async Task NodeQueriesGiveTheOrganizationsNodesAndThrowWhenNoneMatch()
        {
            await using Backend backend = await Backend.StartAsync();
            Assert.True(await new CoreAuth().LoginAsync(Backend.Email, Backend.Password));

            List<Node> courses = await Node.GetNodesByMetaDataAsync(CourseMetaData.DataType);

            // Both course nodes come back in this order with their metadata parsed, and only the
            // first is public.
            Assert.Equal(new[] { "Pump overhaul", "Valve inspection" }, courses.Select(n => n.Name));
            Assert.Equal(new[] { "pump-overhaul", "valve-inspection" }, courses.Select(n => n.MetaData.IdString));
            Assert.Equal(new[] { true, false }, courses.Select(n => n.MetaData.IsPublic));
            Assert.Equal(1, (await Node.GetNodeByMetaDataAsync(CategoryMetaData.DataType)).Id);
            // Assert.ThrowsAsync checks the exact type, so a query with no match must raise a
            // plain Exception rather than a subclass.
            await Assert.ThrowsAsync<Exception>(() => Node.GetNodeByMetaDataAsync(BundleMetaData.DataType));
        }

        [Fact]
        public void MetaDataHelpersAndEmbeddedMetaDataRoundTrip()
        {
            var exportedOn = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            // GetJson and GetMetaData must round-trip every course field, the export time
            // included.
            CourseMetaData.InternalCourseMetaData course = CourseMetaData.GetMetaData(CourseMetaData.GetJson("c1", true, "Zoë", exportedOn));
            Assert.Equal(("COURSE", "c1", true, "Zoë", exportedOn), (course.DataType, course.IdString, course.IsPublic, course.LastExportBy, course.LastExportOn));
            Assert.True(CategoryMetaData.GetMetaData(CategoryMetaData.GetJson(true)).IsPublic);
            Assert.Equal("BUNDLE_STANDALONE", MetaDataBase.GetMetaData(BundleStandaloneWinMetaData.GetJson()).DataType);

            string nodeJson = JsonConvert.SerializeObject(new NodeCreate { Name = "Pump", MetaData = new NodeMetaData { DataType = "COURSE", IdString = "c1" } });
            // MetaData is written as a JSON string inside the node JSON, and ParentID is left out
            // of a NodeCreate.
            Assert.Contains("\"MetaData\":\"{", nodeJson);
            Assert.DoesNotContain("ParentID", nodeJson);
            Assert.Equal("c1", JsonConvert.DeserializeObject<Node>(nodeJson).MetaData.IdString);
            // A node serialised without metadata deserialises with MetaData null.
            Assert.Null(JsonConvert.DeserializeObject<Node>(JsonConvert.SerializeObject(new Node { Name = "Pump" })).MetaData);

            string assetJson = JsonConvert.SerializeObject(new AssetCreate { Name = "bundle", MetaData = new AssetMetaData { DataType = "BUNDLE_IOS" } });
            // Assets embed their metadata the same way and parse it back.
            Assert.Contains("\"MetaData\":\"{", assetJson);
            Assert.Equal("BUNDLE_IOS", JsonConvert.DeserializeObject<Asset>(assetJson).MetaData.DataType);
        }
    }
}
