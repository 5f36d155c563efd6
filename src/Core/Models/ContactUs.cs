/*
 * Serializable contact form payload: topic, first and last name, email, phone number and a
 * free-text description.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class ContactUs
    {
        public string Topic;
        public string FirstName;
        public string LastName;
        public string Email;
        public string PhoneNumber;
        public string Description;
    }
}
