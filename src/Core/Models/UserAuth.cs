/*
 * Serializable record holding an email and a password as plain strings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class UserAuth
    {
        public string Email;
        public string Password;
    }
}
