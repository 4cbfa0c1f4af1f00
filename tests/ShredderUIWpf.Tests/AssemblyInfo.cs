using Xunit;

// Tests point the profile folders (HOME, XDG_*) of the whole process at their own temporary
// folders, so they must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
