/*
 * Wraps the lobby's remote room and remote user endpoints as async calls. Each method builds a URI
 * from Config.Config.URIs.LobbyURI and hands it, with any body, to the matching API verb helper,
 * then returns that helper's typed result. The class holds no state, so its methods can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Core.Config;
using BriraDor.Unity.Elements.Runtime.Core.Exceptions;
using BriraDor.Unity.Elements.Runtime.Core.Models;
using BriraDor.Unity.Elements.Runtime.Core.Utilities;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Core.Lobby
{
    public class BaseLobby
    {
        public async Task<List<RemoteRoom>> GetAllRemoteRoomsAsync()
        {
            string uri = Config.Config.URIs.LobbyURI + "/remote-room";
            return await API.GetAsync<List<RemoteRoom>>(uri);
        }
        
        public async Task<RemoteRoom> GetRemoteRoomAsync(long id)
        {
            // If id is 7, the request goes to LobbyURI followed by /remote-room/7.
            string uri = String.Format("{0}/remote-room/{1}", Config.Config.URIs.LobbyURI, id);
            return await API.GetAsync<RemoteRoom>(uri);
        }

        public async Task<RemoteRoom> CreateRemoteRoomAsync(RemoteRoom remoteRoom)
        {
            string uri = Config.Config.URIs.LobbyURI + "/remote-room";
            return await API.PostAsync<RemoteRoom>(uri, remoteRoom);
        }

        public async Task<RemoteRoom> UpdateRemoteRoomAsync(RemoteRoom remoteRoom)
        {
            // The room's own ID picks the URI, so an object whose ID was never set is sent to
            // /remote-room/0.
            string uri = String.Format("{0}/remote-room/{1}", Config.Config.URIs.LobbyURI, remoteRoom.ID);
            return await API.PutAsync<RemoteRoom>(uri, remoteRoom);
        }

        public async Task<RemoteRoom> DeleteRemoteRoomAsync(long roomID)
        {
            string uri = String.Format("{0}/remote-room/{1}", Config.Config.URIs.LobbyURI, roomID);
            return await API.DeleteAsync<RemoteRoom>(uri);
        }

        public async Task<List<RemoteUser>> GetAllRemoteUsersAsync(long roomID)
        {
            // Here the trailing number is a room ID, while the same /remote-user/{n} shape in
            // update and delete carries a remote user ID.
            string uri = String.Format("{0}/remote-user/{1}", Config.Config.URIs.LobbyURI, roomID);
            return await API.GetAsync<List<RemoteUser>>(uri);
        }

        public async Task<RemoteUser> AddRemoteUserAsync(RemoteUser remoteUser)
        {
            // No ID is placed in the URI; the user, including its RoomID, goes only in the body.
            string uri = Config.Config.URIs.LobbyURI + "/remote-user";
            return await API.PostAsync<RemoteUser>(uri, remoteUser);
        }

        public async Task<RemoteUser> UpdateRemoteUserAsync(RemoteUser remoteUser)
        {
            string uri = String.Format("{0}/remote-user/{1}", Config.Config.URIs.LobbyURI, remoteUser.ID);
            return await API.PutAsync<RemoteUser>(uri, remoteUser);
        }

        public async Task<RemoteUser> DeleteRemoteUserAsync(long remoteUserID)
        {
            string uri = String.Format("{0}/remote-user/{1}", Config.Config.URIs.LobbyURI, remoteUserID);
            return await API.DeleteAsync<RemoteUser>(uri);
        }
    }
}
