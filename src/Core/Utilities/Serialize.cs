using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Core.Utilities
{
    /// <summary>
    /// Static helpers that save and load objects as UTF-8 JSON files using Newtonsoft.Json,
    /// reporting failure through return values instead of exceptions.
    /// </summary>
    public static class Serialize
    {
        public static T Read<T>(string filePath)
        {
            try
            {
                // OpenOrCreate leaves an empty file behind when the path is missing, so a read of
                // a new path gives a zero-length body and a default result.
                using (var fileStream = File.Open(filePath, FileMode.OpenOrCreate))
                {
                    var data = new byte[fileStream.Length];
                    fileStream.Read(data, 0, data.Length);
                    return JsonConvert.DeserializeObject<T>(new UTF8Encoding(true).GetString(data));
                }
            }
            catch
            {
                // Any failure, whether file access or bad JSON, comes back as default(T), which is
                // null for reference types.
                return default(T);
            }
        }

        public static async Task<T> ReadAsync<T>(string filePath)
        {
            try
            {
                using (var fileStream = File.Open(filePath, FileMode.OpenOrCreate))
                {
                    var data = new byte[fileStream.Length];

                    // A single ReadAsync call is trusted to fill the whole buffer.
                    await fileStream.ReadAsync(data, 0, data.Length);

                    return JsonConvert.DeserializeObject<T>(new UTF8Encoding(true).GetString(data));
                }
            }
            catch
            {
                return default(T);
            }
        }

        public static async Task<bool> WriteAsync(object obj, string filePath)
        {
            try
            {
                // FileMode.Create truncates an existing file, so an earlier copy is lost even if
                // serialization then fails.
                using (var fileStream = File.Open(filePath, FileMode.Create))
                {
                    var utf8Encoding = new UTF8Encoding(true);
                    var stringJson = JsonConvert.SerializeObject(obj);
                    var data = utf8Encoding.GetBytes(stringJson);

                    await fileStream.WriteAsync(data, 0, data.Length);

                    return true;
                }
            }
            catch
            {
                // The caller sees only false here; the exception is dropped.
                return false;
            }
        }
    }
}
