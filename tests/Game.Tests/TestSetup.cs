using Xunit;

// The engine stand-in keeps one scene and one clock, as the player does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
