// Tests touch static engine state, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
