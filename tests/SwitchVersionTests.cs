/*
 * Tests SwitchVersion's edition switching on a throwaway install. Each test builds full Managed
 * and Resources folders plus a Lite folder, points the working directory at the install and
 * PERSISTENT_DATA_PATH at a data folder, then checks which files end up where and what the version
 * marker holds. Switching to lite keeps the full files in the persistent Full cache, and switching
 * back restores them. The reset methods act only when the marker says lite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs SwitchVersion in its own install root (the working directory) and persistent folder.
/// </summary>
public class SwitchVersionTests : IDisposable
{
    const string BinManaged = "install/Allmebel3d_bin/Jalsarex3d_Data/Managed";
    const string BinResources = "install/Allmebel3d_bin/Jalsarex3d_Data/Resources";
    const string LiteManaged = "install/Allmebel3d_bin/Lite/Managed";
    const string LiteResources = "install/Allmebel3d_bin/Lite/Resources";
    const string Marker = "data/Persistent/version.txt";

    readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly string previousDirectory = Environment.CurrentDirectory;
    readonly SwitchVersion switchVersion = new SwitchVersion();

    public SwitchVersionTests()
    {
        Write(BinManaged + "/Full.dll", "full");
        Write(BinManaged + "/Shared.dll", "full shared");
        Write(BinManaged + "/Config.json", "config");
        Write(BinResources + "/full.assets", "full resources");
        Write(LiteManaged + "/Shared.dll", "lite shared");
        Write(LiteResources + "/lite.assets", "lite resources");
        // The install paths are relative to the working directory, and
        // Application.persistentDataPath reads PERSISTENT_DATA_PATH, so these two lines keep every
        // file inside root.
        Environment.CurrentDirectory = Path.Combine(root, "install");
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(root, "data"));
    }

    public void Dispose()
    {
        // The old working directory comes back first so that the tree being deleted is not in use
        // as the current directory.
        Environment.CurrentDirectory = previousDirectory;
        Directory.Delete(root, true);
    }

    void Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
        File.WriteAllText(Path.Combine(root, path), text);
    }

    string Read(string path)
    {
        // Trim lets the marker match whether or not it ends with a line break.
        return File.ReadAllText(Path.Combine(root, path)).Trim();
    }

    string[] Names(string folder)
    {
        return Directory.GetFiles(Path.Combine(root, folder)).Select(Path.GetFileName).OrderBy(name => name).ToArray();
    }

    void AssertFullInstall()
    {
        Assert.Equal(new[] { "Config.json", "Full.dll", "Shared.dll" }, Names(BinManaged));
        Assert.Equal("full shared", Read(BinManaged + "/Shared.dll"));
        Assert.Equal(new[] { "full.assets" }, Names(BinResources));
    }

    void AssertLiteInstall()
    {
        // Config.json exists in neither Lite folder yet stays in place, while Full.dll and the
        // full Shared.dll move to the persistent cache.
        Assert.Equal(new[] { "Config.json", "Shared.dll" }, Names(BinManaged));
        Assert.Equal("lite shared", Read(BinManaged + "/Shared.dll"));
        Assert.Equal(new[] { "lite.assets" }, Names(BinResources));
        Assert.Equal(new[] { "Full.dll", "Shared.dll" }, Names("data/Persistent/Full/Managed"));
        Assert.Equal(new[] { "full.assets" }, Names("data/Persistent/Full/Resources"));
    }

    [Fact]
    public void SwitchLiteCachesFullFilesAndCopiesLiteThenSwitchFullRestoresThem()
    {
        switchVersion.SwitchLite();

        AssertLiteInstall();
        Assert.Equal("version:lite", Read(Marker));
        Assert.Equal(POVersion.LITE, switchVersion.GetVersion());

        switchVersion.SwitchFull();

        AssertFullInstall();
        Assert.Equal("version:full", Read(Marker));
        Assert.Equal(POVersion.FULL, switchVersion.GetVersion());
    }

    [Fact]
    public void SwitchLiteWhenMarkerSaysLiteChangesNothing()
    {
        Write(Marker, "version:lite");

        switchVersion.SwitchLite();

        AssertFullInstall();
        // Because the marker already reads lite, no full files are cached.
        Assert.False(Directory.Exists(Path.Combine(root, "data/Persistent/Full")));
    }

    [Fact]
    public void SwitchWithoutTheOtherEditionsFilesThrowsAndMovesNothing()
    {
        Directory.Delete(Path.Combine(root, "install/Allmebel3d_bin/Lite"), true);

        Assert.Equal("Not found files for lite version", Assert.Throws<Exception>(() => switchVersion.SwitchLite()).Message);
        AssertFullInstall();
        // The check happens before anything is written, so even the data folder and the marker are
        // absent.
        Assert.False(Directory.Exists(Path.Combine(root, "data")));

        Write(Marker, "version:lite");
        // With the marker at lite but no cached full files, switching back fails in the same way.
        Assert.Equal("Not found files for full version", Assert.Throws<Exception>(() => switchVersion.SwitchFull()).Message);
        AssertFullInstall();
    }

    [Fact]
    public void GetVersionIsFullWithoutMarkerOrForAnUnknownValue()
    {
        Assert.Equal(POVersion.FULL, switchVersion.GetVersion());

        Write(Marker, "version:demo");

        Assert.Equal(POVersion.FULL, switchVersion.GetVersion());
    }

    [Fact]
    public void ResetToFullKeepsLiteMarkerAndResetToLitePutsLiteFilesBack()
    {
        switchVersion.SwitchLite();

        switchVersion.ResetToFullVersionIfLite();

        AssertFullInstall();
        // The reset restores the files but not the marker, so GetVersion still reports lite.
        Assert.Equal(POVersion.LITE, switchVersion.GetVersion());

        switchVersion.ResetToLiteVersionIfLite();

        AssertLiteInstall();
    }

    [Fact]
    public void ResetsLeaveAFullInstallAlone()
    {
        switchVersion.ResetToLiteVersionIfLite();
        switchVersion.ResetToFullVersionIfLite();

        AssertFullInstall();
        Assert.False(Directory.Exists(Path.Combine(root, "data")));
    }

    [Fact]
    public void CacheLiteVersionFilesNamesListsBothLiteFoldersOnce()
    {
        // The list is fetched before the calls and read after them, so the method fills this same
        // list object. The two calls must still leave each name only once, in the order checked
        // here without sorting.
        var names = (List<string>)typeof(SwitchVersion).GetField("liteVersionFilesNames", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(switchVersion);

        switchVersion.CacheLiteVersionFilesNames();
        switchVersion.CacheLiteVersionFilesNames();

        Assert.Equal(new[] { "Shared.dll", "lite.assets" }, names);
    }
}
