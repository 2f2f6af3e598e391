// The engine stand-in (objects, clock, scenes, persistent folder, PlayerPrefs) and the game's singletons are static:
// tests that touch them must not run at the same time, so the test collections run one after another.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
