/*
 * Serializable lobby room record sent to and returned by BaseLobby's room calls; its ID forms the
 * last segment of the room URI.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class RemoteRoom
    {
        public int ID;
        public int NodeID;
        public string Creator;
        public string Name;
        public int MaxPlayers;
        public int CurrentPlayers;
        public bool PasswordProtected;
        public int ExperienceType;
    }
}
