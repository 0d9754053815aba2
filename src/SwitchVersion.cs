/*
 * Switches an installed build between a full and a lite file set, recording the active one in a
 * text file. Going to lite moves the full build's Managed .dll files and all Resources files into
 * a cache under Application.persistentDataPath, then copies the lite files in. Going to full
 * deletes those same file groups and moves the cached files back. Every path is a root plus a
 * backslash-prefixed relative path, joined by string concatenation; single-argument Path.Combine
 * returns its argument unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SwitchVersion : MonoBehaviour
{
    /// <summary>
    /// These relative paths start with a backslash because they are appended to a root by plain
    /// concatenation.
    /// </summary>
    [SerializeField] private string binManaged = @"\Allmebel3d_bin\Jalsarex3d_Data\Managed";
    [SerializeField] private string cashManaged = @"\Persistent\Full\Managed";
    [SerializeField] private string binResources = @"\Allmebel3d_bin\Jalsarex3d_Data\Resources";
    [SerializeField] private string cashResources = @"\Persistent\Full\Resources";

    [SerializeField] private string liteManaged = @"\Allmebel3d_bin\Lite\Managed";
    [SerializeField] private string liteResourses = @"\Allmebel3d_bin\Lite\Resources";

    [SerializeField] private string persistent = @"\Persistent";
    [SerializeField] private string fileName = @"version.txt";

    /// <summary>
    /// Filled by CacheLiteVersionFilesNames with bare names from the lite Managed folder, then the
    /// lite Resources folder; a name present in both appears twice.
    /// </summary>
    [SerializeField] private List<string> liteVersionFilesNames = new List<string>();

    [ContextMenu(nameof(CacheLiteVersionFilesNames))]
    public void CacheLiteVersionFilesNames()
    {
        liteVersionFilesNames.Clear();
        foreach (var file in new DirectoryInfo(Path.Combine(Environment.CurrentDirectory) + Path.Combine(liteManaged)).GetFiles())//no resourses
        {
            liteVersionFilesNames.Add(file.Name);
        }
        foreach (var file in new DirectoryInfo(Path.Combine(Environment.CurrentDirectory) + Path.Combine(liteResourses)).GetFiles())//resourses
        {
            liteVersionFilesNames.Add(file.Name);
        }
    }

    [ContextMenu(nameof(CopyFromLite))]
    public void CopyFromLite()
    {
        Debug.Log("CopyFromLite");
        //no recources
        string oldP = Path.Combine(Environment.CurrentDirectory) + Path.Combine(liteManaged);
        string newP = Path.Combine(Environment.CurrentDirectory) + Path.Combine(binManaged);
        // Copies rather than moves, so the Lite folder stays intact for later switches; every file
        // is copied whatever its extension, overwriting same-named files.
        var files = new DirectoryInfo(oldP).GetFiles();//no resourses
        if (!Directory.Exists(newP))
        {
            Directory.CreateDirectory(newP);
        }
        foreach (var file in files)
        {
            Debug.Log(file.Name + "::" + file.Extension);
            file.CopyTo(newP + @"\" + file.Name, true);
        }
        
        //recources

        oldP = Path.Combine(Environment.CurrentDirectory) + Path.Combine(liteResourses);
        newP = Path.Combine(Environment.CurrentDirectory) + Path.Combine(binResources);
        var files2 = new DirectoryInfo(oldP).GetFiles();//resourses
        if (!Directory.Exists(newP))
        {
            Directory.CreateDirectory(newP);
        }
        foreach (var file in files2)
        {
            Debug.Log(file.Name + "::" + file.Extension);
            file.CopyTo(newP + @"\" +file.Name, true);
        }
    }

    public void RemoveLite()
    {
        Debug.Log("RemoveLite");

        var files = new DirectoryInfo(Path.Combine(Environment.CurrentDirectory) + Path.Combine(binManaged)).GetFiles();//no recource

        foreach (var file in files)
        {
            // Only .dll files leave Managed, while every Resources file is deleted, matching what
            // MoveFullToCash moved out; the other Managed files stay in place.
            if (file.Extension == @".dll")
            {
                file.Delete();
            }
        }
        //recources

        var files2 = new DirectoryInfo(Path.Combine(Environment.CurrentDirectory) + Path.Combine(binResources)).GetFiles();// recource

        foreach (var file in files2)
        {
            file.Delete();
        }

    }


    public void MoveFullToCash()
    {
        Debug.Log("MoveFullToCash");
        //no resources
        string oldP = Path.Combine(Environment.CurrentDirectory) + Path.Combine(binManaged);
        string newP = Path.Combine(Application.persistentDataPath) + Path.Combine(cashManaged);
        // Only files whose extension is exactly .dll leave Managed; Resources gets no filter, so
        // all its top-level files move. With root R, the Managed cache is
        // R\Persistent\Full\Managed.
        MoveFiles(oldP, newP, ".dll");


        //resources
        
        oldP = Path.Combine(Environment.CurrentDirectory) + Path.Combine(binResources);
        newP = Path.Combine(Application.persistentDataPath) + Path.Combine(cashResources);
        MoveFiles(oldP, newP);
    }

    public void MoveFullFromCash()
    {
        Debug.Log("MoveFullFromCash");
        //no resourses
        string oldP = Path.Combine(Environment.CurrentDirectory) + Path.Combine(binManaged);
        string newP = Path.Combine(Application.persistentDataPath) + Path.Combine(cashManaged);
        // Throws before anything moves if the Managed cache is missing; a missing Resources cache
        // instead makes MoveFiles throw after the Managed files have already moved back.
        if (!Directory.Exists(newP))
        {
            throw new Exception();
        }
        MoveFiles(newP, oldP, ".dll");

        //resources

        oldP = Path.Combine(Environment.CurrentDirectory) + Path.Combine(binResources);
        newP = Path.Combine(Application.persistentDataPath) + Path.Combine(cashResources);
        MoveFiles(newP, oldP);
    }

    public void MoveFiles(string oldPath, string newPath, string extension = null)
    {
        var files = new DirectoryInfo(oldPath).GetFiles();
        if (!Directory.Exists(newPath))
        {
            Directory.CreateDirectory(newPath);
        }
        foreach (var file in files)
        {
            Debug.Log(file.Name + "::" + file.Extension);
            // A null or empty extension moves every file; otherwise the match is exact,
            // case-sensitive and includes the dot, so ".dll" matches a.dll but not a.DLL.
            if (string.IsNullOrEmpty(extension) || file.Extension == extension)
            {
                Debug.Log(file.FullName);
                // FileInfo.MoveTo throws if a same-named file already exists at the destination.
                // After the move, the same FileInfo reports its new path, so the next log shows
                // the destination.
                file.MoveTo(newPath + Path.Combine(@"\" + file.Name));
                Debug.Log(file.FullName);
            }
        }
    }

    public void ToCashVersion(POVersion version)
    {
        // StreamWriter needs the Persistent folder to exist already; the cache folders made by
        // MoveFullToCash lie inside it.
        string path = Path.Combine(Application.persistentDataPath) + Path.Combine(persistent) + @"\" + Path.Combine(fileName);
        Debug.Log(path);
        // Writes one line such as version:lite, overwriting the file. The lowercased enum name is
        // what GetVersion matches.
        string text = "version:" + version.ToString().ToLower();
        using (StreamWriter sw = new StreamWriter(path, false))
        {
            sw.WriteLine(text);
        }
    }
    public POVersion GetVersion()
    {
        string path = Path.Combine(Application.persistentDataPath) + Path.Combine(persistent) + @"\" + Path.Combine(fileName);
        if (!File.Exists(path))
        {
            return POVersion.FULL;
        }

        using (StreamReader sr = new StreamReader(path))
        {
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                if(line.Contains("version:"))
                {
                    // Takes the text after the first colon and trims it, so "version: lite" gives
                    // lite. Matching is case-sensitive, and an unrecognized value is skipped so
                    // later lines are still read.
                    string version = line.Split(':')[1].Trim();
                    switch(version)
                    {
                        case ("lite"): return POVersion.LITE;
                        case ("full"): return POVersion.FULL;
                        default: break;
                    }
                }
            }
        }

        // A missing file, or no recognized line, counts as FULL.
        return POVersion.FULL;
    }
    public bool IsExistPersistentFull()
    {
        //no resourses
        string path = Path.Combine(Application.persistentDataPath) + Path.Combine(cashManaged);
        // Both cache folders must exist and each must hold at least one top-level file; an empty
        // folder counts as absent.
        if (!Directory.Exists(path))
        {
            return false;
        }
        
        var files = new DirectoryInfo(path).GetFiles();
        if (files.Length < 1)
        {
            return false;
        }
        //resources
        path = Path.Combine(Application.persistentDataPath) + Path.Combine(cashResources);
        if (!Directory.Exists(path))
        {
            return false;
        }

        var files2 = new DirectoryInfo(path).GetFiles();
        if (files2.Length < 1)
        {
            return false;
        }
        return true;
    }
    public bool IsExistLite()
    {
        //no resourses
        string path = Path.Combine(Environment.CurrentDirectory) + Path.Combine(liteManaged);
        // Same rule as IsExistPersistentFull, applied to the Lite folders under the working
        // directory.
        if (!Directory.Exists(path))
        {
            return false;
        }
        var files = new DirectoryInfo(path).GetFiles();
        if (files.Length < 1)
        {
            return false;
        }
        //resources
        path = Path.Combine(Environment.CurrentDirectory) + Path.Combine(liteResourses);
        if (!Directory.Exists(path))
        {
            return false;
        }

        var files2 = new DirectoryInfo(path).GetFiles();
        if (files2.Length < 1)
        {
            return false;
        }
        return true;
    }

   [ContextMenu(nameof(SwitchLite))]
    public void SwitchLite()
    {
        POVersion version = GetVersion();
        Debug.Log(version);
        if (version == POVersion.LITE)
        {
            Debug.Log("'Lite' already in use");
            return;
        }
        // The lite files are checked before any file is touched, so a missing Lite folder leaves
        // the full build unchanged.
        if(!IsExistLite())
        {
            Debug.Log("Not found lite");
            throw new Exception("Not found files for lite version");
        }

        // Full files go to the cache first, so CopyFromLite's overwrite cannot destroy them. The
        // marker is written last, so a failure partway leaves the old version recorded.
        MoveFullToCash();
        CopyFromLite();
        ToCashVersion(POVersion.LITE);

    }

    [ContextMenu(nameof(SwitchFull))]
    public void SwitchFull()
    {

        POVersion version = GetVersion();
        Debug.Log(version);
        if (version == POVersion.FULL)
        {
            Debug.Log("'FULL' already in use");
            return; 
        }
        if(!IsExistPersistentFull())
        {
            Debug.Log("Not found full");

            throw new Exception("Not found files for full version");
        }

        // RemoveLite clears the target names first because the moves in MoveFullFromCash will not
        // overwrite existing files.
        RemoveLite();
        MoveFullFromCash();
        ToCashVersion(POVersion.FULL);
    }

    public void ResetToFullVersionIfLite()
    {
        try
        {
            // Restores the full files without rewriting the marker, so it still reads LITE
            // afterwards; exceptions are logged rather than rethrown.
            if (GetVersion() == POVersion.LITE)
            {
                ResetFullVersion();
            }
        }catch(Exception e) { Debug.Log("[ResetToFullVersionIfLite] " + e); }
    }
    /// <summary>
    /// Runs SwitchFull's file steps without its version check, its cache check or the marker
    /// update.
    /// </summary>
    public void ResetFullVersion()
    {
        RemoveLite();
        MoveFullFromCash();

    }
    public void ResetToLiteVersionIfLite()
    {
        try
        {
            // When the marker says LITE, moves the current bin files to the cache and copies the
            // lite files in again, leaving the marker as it is.
            if (GetVersion() == POVersion.LITE)
            {
                ResetLiteVersion();
            }
        } catch (Exception e) { Debug.Log("[ResetToLiteVersionIfLite] " + e); }

    }
    public void ResetLiteVersion()
    {
        MoveFullToCash();
        CopyFromLite();
    }
}
