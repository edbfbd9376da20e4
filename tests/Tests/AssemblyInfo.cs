using Xunit;

// Windows Forms tests share one message loop per thread; running them one at a time keeps their
// windows apart.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
