global using Xunit;

// The tests share one running site and database, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
