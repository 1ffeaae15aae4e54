// Job tests start processes and share the engine: run them one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
