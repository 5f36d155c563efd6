/*
 * Cache path fragments, each starting with a slash so they can be appended to StoragePath, Unity's
 * persistent data folder.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Caching
{
	public static class Constants
	{
		public static class Paths
		{
			public const string CacheRootPath = "/cache";
			public const string CacheDatabasePath = "/database";
			public const string CacheFilesPath = "/files";
			public const string CacheTempPath = "/temp";
			/// <summary>
			/// Read once, when the class's static fields are first initialized.
			/// </summary>
			public static readonly string StoragePath = Application.persistentDataPath;
		}
	}
}
