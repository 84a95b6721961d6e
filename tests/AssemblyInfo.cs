using System;
using System.Runtime.CompilerServices;

// The engine stand-in's loop and the game's settings are static: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    /// <summary>In-process tests keep their saved files and PlayerPrefs in a fresh folder, not the user's.</summary>
    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", HostRun.NewFolder());
    }
}
