using Xunit;

// The engine stand-in is one static world, so tests run one at a time; each starts with EngineLoop.Reset().
[assembly: CollectionBehavior(DisableTestParallelization = true)]
