using Xunit;

// The app keeps its state in statics and in files of the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
