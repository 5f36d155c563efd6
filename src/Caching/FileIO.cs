/*
 * Async helpers for deleting, reading and writing whole files as bytes or UTF-8 text. Reads and
 * writes log failures with Debug.Log and return null or false rather than throwing. The string
 * helpers are thin wrappers over the byte versions.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Caching
{
	public static class FileIO
	{
		public static async Task DeleteFileAtPathAsync(string path)
		{
			// Runs the delete on the thread pool. It catches nothing, so exceptions from
			// File.Delete surface when the task is awaited.
			await Task.Run(() =>
			{
				File.Delete(path);
			});
		}

		public static async Task<byte[]> ReadDataFromPathAsync(string path, CancellationToken cancellationToken)
		{
			// Failure normally means the file doesn't exist;
			// any non-existing file is a "failure" in this context.
			if (!File.Exists(path))
			{
				Debug.Log("BriraDor.FileIO.ReadDataFromPathAsync - Failed to read data from " + path + ", file does not exist.");
				return null;
			}

			try
			{
				using (var file = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					var data = new byte[file.Length];
					// Cancellation raises an exception that the catch below handles, so a
					// cancelled read also returns null.
					await file.ReadAsync(data, 0, data.Length, cancellationToken);
					return data;
				}
			}
			catch (Exception e)
			{
				Debug.Log(string.Format("BriraDor.FileIO.ReadDataFromPathAsync - Failed to read data from {0}, {1}.", path, e));
				return null;
			}
		}

		public static async Task<bool> WriteDataToPathAsync(byte[] data, string path, CancellationToken cancellationToken)
		{
			try
			{
				// Creates any missing parent folders first. FileMode.Create then truncates an
				// existing file before writing.
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				using (var file = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					await file.WriteAsync(data, 0, data.Length, cancellationToken);
					return true;
				}
			}
			catch (Exception e)
			{
				Debug.Log(string.Format("BriraDor.FileIO.WriteDataToPathAsync - Failed to write data to {0}, {1}.", path, e));
				return false;
			}
		}

		public static async Task<string> ReadStringFromPathAsync(string filePath, CancellationToken cancellationToken)
		{
			var dataFromFile = await ReadDataFromPathAsync(filePath, cancellationToken);
			// A null from the byte read, whether from a missing file or an error, passes through
			// as null rather than an empty string.
			if (dataFromFile == null)
				return null;
			return Encoding.UTF8.GetString(dataFromFile);
		}

		public static async Task<bool> WriteStringToPathAsync(string contents, string filePath, CancellationToken cancellationToken)
		{
			// Null contents make GetBytes throw here, before the write's try block can catch it.
			var dataToWrite = Encoding.UTF8.GetBytes(contents);
			return await FileIO.WriteDataToPathAsync(dataToWrite, filePath, cancellationToken);
		}
	}
}
