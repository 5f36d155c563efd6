/*
 * Serializable record of an assessment tied to a node: title, introduction, passing score, allowed
 * attempts and whether review is allowed.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class Assessment
    {
        public long id;
        public long nodeID;

        public string title;
        public string introduction;
        public int passingScore;
        public int allowedAttempts;
        public bool allowReview;
    }
}
