using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One temporary persistent data folder for the whole run: saveMsgPack reads the path once.
public static class TestEnv
{
    public static readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    static TestEnv()
    {
        Directory.CreateDirectory(Dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Dir);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Dir, "data"));
    }

    // Clears the saves so the next start is a new game.
    public static void FreshSave()
    {
        foreach (var f in Directory.GetFiles(Dir)) File.Delete(f);
    }
}
