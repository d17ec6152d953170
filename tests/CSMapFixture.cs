using System;
using System.IO;
using Xunit;

namespace CSMap.Tests;

/// <summary>
/// The tests share the static CSMapNET and the native library's state, so they run in one
/// collection, on the stand-in's dictionary copied beside them.
/// </summary>
[CollectionDefinition("CSMap")]
public class CSMapCollection : ICollectionFixture<CSMapFixture> { }

public class CSMapFixture
{
    public static readonly string Dict = Path.Combine(AppContext.BaseDirectory, "dict");

    public CSMapFixture()
    {
        Assert.True(CSMapNET.InitCSMap(Dict), CSMapNET.ErrMsg());
    }

    /// <summary>A new temporary directory, holding a copy of the dictionary when asked.</summary>
    public static string TempDir(bool withDict)
    {
        string dir = Path.Combine(Path.GetTempPath(), "csmap-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        if (withDict)
            foreach (string file in Directory.GetFiles(Dict))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        return dir;
    }
}
