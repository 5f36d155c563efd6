/*
 * Contract for an object that holds a cached value of type T and refreshes it asynchronously,
 * returning a typed task result.
 */
using System.Threading.Tasks;

namespace BriraDor.Unity.Elements.Runtime.Caching
{
	public interface ICacheProvider<T>
	{
		T Cache { get; set; }

		Task<CacheProviderTaskResult<ICacheProvider<T>, T, bool>> Refresh();
	}
}
