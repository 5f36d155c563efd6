/*
 * Serializable lobby participant record used by BaseLobby's user calls; ToString gives Name, which
 * is null when Name is unset.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class RemoteUser
    {
        public int ID;
        public int UserID;
        public int RoomID;
        public string Name;
        public bool IsHost;

        public override string ToString()
        {
            return Name;
        }
    }
}
