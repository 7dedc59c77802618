using Xunit;

// The engine stand-in's state is global: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
