/*
 * Generic cache type that adds no members to Cache<T>.
 */
namespace BriraDor.Unity.Elements.Runtime.Caching
{
	public class RecordCache<T> : Cache<T>
	{
	}
}
