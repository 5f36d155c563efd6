/*
 * Reads and writes objects as UTF-8 JSON files with Newtonsoft.Json, and turns every failure into
 * a return value instead of an exception: the readers give default(T), which is null for reference
 * types, and the writer gives false. Asset and Node use it for sidecar asset metadata files.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Core.Utilities
{
    public static class Serialize
    {
        public static T Read<T>(string filePath)
        {
            try
            {
                // Opened for reading only; a missing path throws and gives a default result.
                using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The whole file goes into one buffer sized from its length, so a large file
                    // is held entirely in memory.
                    var data = new byte[fileStream.Length];
                    fileStream.Read(data, 0, data.Length);
                    return JsonConvert.DeserializeObject<T>(new UTF8Encoding(true).GetString(data));
                }
            }
            catch
            {
                // Failures to open, read or parse are not told apart; all of them end here.
                return default(T);
            }
        }

        /// <summary>
        /// Same steps as Read, except that the read is awaited.
        /// </summary>
        public static async Task<T> ReadAsync<T>(string filePath)
        {
            try
            {
                using (var fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    var data = new byte[fileStream.Length];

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
                // Serialized before FileMode.Create truncates an existing file, so a failed
                // serialization keeps the earlier copy.
                var stringJson = JsonConvert.SerializeObject(obj);
                using (var fileStream = File.Open(filePath, FileMode.Create))
                {
                    var utf8Encoding = new UTF8Encoding(true);
                    // GetBytes emits no byte-order mark; the true flag only sets what GetPreamble
                    // returns.
                    var data = utf8Encoding.GetBytes(stringJson);

                    await fileStream.WriteAsync(data, 0, data.Length);

                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
