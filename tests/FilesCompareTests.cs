/*
 * Checks FilesCompare against real folders under a fresh random temp directory: which files are
 * paired, which count as equal by hash and by size, which are picked for copying, and that a
 * missing folder throws. Each test gets its own instance and folder tree, which are deleted
 * recursively on dispose.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class FilesCompareTests : IDisposable
{
    readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly FilesCompare filesCompare = new FilesCompare();

    public FilesCompareTests()
    {
        filesCompare.folderToCompareFiles1 = Path.Combine(root, "build1");
        filesCompare.folderToCompareFiles2 = Path.Combine(root, "build2");
        filesCompare.directoryForLiterVersionFiles = Path.Combine(root, "lite");
        // Only the lite target folder is made here. The build folders appear when Write puts files
        // in them, so a test can leave one out.
        Directory.CreateDirectory(filesCompare.directoryForLiterVersionFiles);
    }

    public void Dispose()
    {
        Directory.Delete(root, true);
    }

    void Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, path)));
        File.WriteAllText(Path.Combine(root, path), text);
    }

    void WriteLength(string path, long length)
    {
        using (var stream = File.Create(Path.Combine(root, path)))
        {
            // SetLength gives a file an exact size without writing its content, which lets the
            // test make sizes too large to spell out as text.
            stream.SetLength(length);
        }
    }

    [Fact]
    public void FillFilesToCompareCollectsIdenticalAndSecondOnlyFilesThenCopyFilesCopiesThem()
    {
        Write("build1/Same.dll", "same");
        Write("build2/Same.dll", "same");
        Write("build1/OnlyFirst.dll", "first");
        Write("build2/OnlySecond.dll", "second");
        // Lengths 2^24 and 2^24 + 1 are one number as a float.
        WriteLength("build1/Large.assets", 16777216);
        WriteLength("build2/Large.assets", 16777217);

        filesCompare.FillFilesToCompare();
        // Filling twice must not add entries a second time, because the assertion below expects
        // exactly four.
        filesCompare.FillFilesToCompare();

        Assert.Equal(
            new[] { "Large.assets False False False", "OnlyFirst.dll False False True", "OnlySecond.dll False False True", "Same.dll True True False" },
            filesCompare.filesToCompares.Select(x => x.fileToCompareInfo1.name + " " + x.hashEquals + " " + x.sizeEquals + " " + x.noPair).OrderBy(x => x));
        // Only files from the second build are copied: the identical one and the one without a
        // pair. OnlyFirst.dll and the differing Large.assets are not copied.
        Assert.Equal(
            new[] { Path.Combine(root, "build2/OnlySecond.dll"), Path.Combine(root, "build2/Same.dll") },
            filesCompare.filesNeedToCopy.Select(x => x.path).OrderBy(x => x));

        filesCompare.CopyFiles();

        Assert.Equal(new[] { "OnlySecond.dll", "Same.dll" }, Directory.GetFiles(filesCompare.directoryForLiterVersionFiles).Select(Path.GetFileName).OrderBy(x => x));
        Assert.Equal("second", File.ReadAllText(Path.Combine(root, "lite/OnlySecond.dll")));
    }

    [Fact]
    public void FillFilesToCompareThrowsForAMissingFolder()
    {
        Directory.CreateDirectory(filesCompare.folderToCompareFiles2);

        Assert.Throws<DirectoryNotFoundException>(() => filesCompare.FillFilesToCompare());
    }
}
