using Xunit;

// The engine stand-in's scene, Config, JwtFile and the cache folder are process-wide, so the tests
// run one at a time and each sets up its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
