/*
 * Serializable registration record holding a user's first and last name, company, email and
 * password.
 */
using System;
using Newtonsoft.Json;

namespace BriraDor.Unity.Elements.Runtime.Core
{
    [Serializable]
    public class UserRegistration
    {
        public string firstName;
        public string lastName;
        public string companyName;
        public string email;
        public string password;
    }
}
