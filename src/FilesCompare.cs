/*
 * Compares the top-level files of two folders by name, MD5 hash and size, and builds a list of
 * files for CopyFiles to copy into a third folder. FillFilesToCompare clears and rebuilds both
 * lists each run. CopyFiles acts on whatever filesNeedToCopy holds from the last run, which the
 * asset keeps serialized.
 */
using System;
using System.IO;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
[CreateAssetMenu(menuName = "Create/FilesCompareConfig")]
public class FilesCompare : ScriptableObject
{
    public string folderToCompareFiles1;
    public string folderToCompareFiles2;
    public string directoryForLiterVersionFiles;
    
    public List<FilesToCompare> filesToCompares = new List<FilesToCompare>();
    public List<FileToCompareInfo> filesNeedToCopy = new List<FileToCompareInfo>();

    /// <summary>
    /// Compares folderToCompareFiles1 with folderToCompareFiles2, replacing the results of an
    /// earlier run.
    /// </summary>
    [ContextMenu(nameof(FillFilesToCompare))]
    public void FillFilesToCompare()
    {
        filesToCompares.Clear();
        filesNeedToCopy.Clear();
        // Directory.GetFiles without a search option lists only the top level, so files in
        // subfolders are never compared.
        string[] filesInFolder1 = Directory.GetFiles(folderToCompareFiles1);
        string[] filesInFolder2 = Directory.GetFiles(folderToCompareFiles2);

        foreach (string file in filesInFolder1)
        {
            var fileInfo = new FileInfo(file);

            var fc = new FilesToCompare();
            fc.fileToCompareInfo1.name = fileInfo.Name;
            fc.fileToCompareInfo1.path = fileInfo.FullName;
            fc.fileToCompareInfo1.size = fileInfo.Length;
            fc.fileToCompareInfo1.hash = CalculateMD5(fileInfo.FullName);
            filesToCompares.Add(fc);
            // Pairing is by exact, case-sensitive file name, scanning folder 2 once per folder-1
            // file; a.txt pairs with a.txt but not with A.TXT.
            string pairFile = filesInFolder2.FirstOrDefault(x => Path.GetFileName(file) == Path.GetFileName(x));
            if(pairFile != null)
            {
                var secondFileInfo = new FileInfo(pairFile);
                fc.fileToCompareInfo2.name = secondFileInfo.Name;
                fc.fileToCompareInfo2.path = pairFile;
                fc.fileToCompareInfo2.size = secondFileInfo.Length;
                fc.fileToCompareInfo2.hash = CalculateMD5(secondFileInfo.FullName);

                // CompareFileHash must run before hashEquals is read below; until then the flag
                // keeps its default of false.
                fc.CompareFileHash();
                fc.CompareFileSize();
                if(fc.hashEquals)
                {
                    // Only identical files are collected, taking the folder-2 copy; files whose
                    // hashes differ are not.
                    filesNeedToCopy.Add(fc.fileToCompareInfo2);
                }
            }
            else
            {
                fc.noPair = true;
            }
        }

        // Second pass over folder-2 files with no same-named folder-1 file: their data goes into
        // the fileToCompareInfo1 slot although they come from folder 2, and fileToCompareInfo2
        // keeps null strings and size 0.
        foreach (var file in filesInFolder2)
        {
            if (filesInFolder1.FirstOrDefault(x=>Path.GetFileName(file) == Path.GetFileName(x)) is null)
            {
                var fileInfo = new FileInfo(file);

                var fc = new FilesToCompare();
                
                fc.fileToCompareInfo1.name = fileInfo.Name;
                fc.fileToCompareInfo1.path = fileInfo.FullName;
                fc.fileToCompareInfo1.size = fileInfo.Length;
                fc.fileToCompareInfo1.hash = CalculateMD5(fileInfo.FullName);
                fc.noPair = true;
                filesToCompares.Add(fc);

                filesNeedToCopy.Add(fc.fileToCompareInfo1);
            }
        }
    }

    [ContextMenu(nameof(CopyFiles))]
    public void CopyFiles()
    {
        foreach (var file in filesNeedToCopy)
        {
            // Overwrites any same-named file; File.Copy does not create the destination folder, so
            // it must already exist.
            File.Copy(file.path, directoryForLiterVersionFiles + "\\" + file.name, true);
        }
    }

    /// <summary>
    /// Reads the whole file and returns its MD5 digest as 32 lowercase hex characters; bytes AB 01
    /// become "AB-01" from BitConverter, then "ab01".
    /// </summary>
    static string CalculateMD5(string filename)
    {
        using (var md5 = MD5.Create())
        {
            using (var stream = File.OpenRead(filename))
            {
                var hash = md5.ComputeHash(stream);
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}






[Serializable]
public class FileToCompareInfo
{
    public string name;
    public string path;
    public long size;
    public string hash;

}



[Serializable]
public class FilesToCompare
{
    public FileToCompareInfo fileToCompareInfo1 = new FileToCompareInfo();
    public FileToCompareInfo fileToCompareInfo2 = new FileToCompareInfo();
    public bool hashEquals;
    public bool sizeEquals;
    public bool noPair;

    /// <summary>
    /// With noPair set, both compare methods return false without touching their flag, so the flag
    /// keeps its earlier value.
    /// </summary>
    public bool CompareFileHash()
    {
        if (noPair)
        {
            return false;
        }
        hashEquals = fileToCompareInfo1.hash == fileToCompareInfo2.hash;
        return hashEquals;
    }

    public bool CompareFileSize()
    {
        if (noPair)
        {
            return false;
        }
        sizeEquals = fileToCompareInfo1.size == fileToCompareInfo2.size;
        return sizeEquals;
    }
}
