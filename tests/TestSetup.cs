using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Points the save folder at a fresh temporary folder.
/// </summary>
public static class TestSetup
{
    public static string NewSaveFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "dm-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable(UnityEngine.Application.DataPathSetting, folder);
        return folder;
    }
}
