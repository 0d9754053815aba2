/*
 * Runs one SwitchVersion, FilesCompare or RuLocalization operation chosen by the first
 * command-line argument and prints its result to standard output. A missing first argument becomes
 * the empty string, which, like any unknown command, falls through to the usage text and exit code
 * 1. Every handled command returns 0.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Does Unity's part for the scripts: creates them, sets the asset's fields, runs the context-menu
/// items and the updater's calls that the command names, and prints what the Inspector would show.
/// Run it from the install root.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var switchVersion = new SwitchVersion();
        switch (args.Length > 0 ? args[0] : "")
        {
            case "switch-lite":
                switchVersion.SwitchLite();
                Console.WriteLine(switchVersion.GetVersion());
                return 0;
            case "switch-full":
                switchVersion.SwitchFull();
                Console.WriteLine(switchVersion.GetVersion());
                return 0;
            case "version":
                Console.WriteLine(switchVersion.GetVersion());
                return 0;
            // The reset commands print nothing, so run version afterwards to see which edition is
            // recorded.
            case "reset-full":
                switchVersion.ResetToFullVersionIfLite();
                return 0;
            case "reset-lite":
                switchVersion.ResetToLiteVersionIfLite();
                return 0;
            case "lite-names":
                switchVersion.CacheLiteVersionFilesNames();
                // liteVersionFilesNames is private, so reflection reads the list once
                // CacheLiteVersionFilesNames has run.
                var field = typeof(SwitchVersion).GetField("liteVersionFilesNames", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (var name in (List<string>)field.GetValue(switchVersion))
                {
                    Console.WriteLine(name);
                }
                return 0;
            // The guard needs exactly three folder arguments; with fewer or more, compare is not
            // matched and the usage text is printed instead.
            case "compare" when args.Length == 4:
                var filesCompare = new FilesCompare();
                filesCompare.folderToCompareFiles1 = args[1];
                filesCompare.folderToCompareFiles2 = args[2];
                filesCompare.directoryForLiterVersionFiles = args[3];
                // FillFilesToCompare fills both filesToCompares and filesNeedToCopy, so it has to
                // run before they are printed and before CopyFiles copies the listed files into
                // the lite folder.
                filesCompare.FillFilesToCompare();
                foreach (var entry in filesCompare.filesToCompares)
                {
                    Console.WriteLine(entry.fileToCompareInfo1.name + " hashEquals:" + entry.hashEquals + " sizeEquals:" + entry.sizeEquals + " noPair:" + entry.noPair);
                }
                foreach (var file in filesCompare.filesNeedToCopy)
                {
                    Console.WriteLine("to copy: " + file.name);
                }
                filesCompare.CopyFiles();
                return 0;
            case "ru":
                foreach (var entry in RuLocalization.GetRuLanguage())
                {
                    Console.WriteLine(entry.Key + ": " + entry.Value);
                }
                return 0;
            default:
                Console.WriteLine("Commands: switch-lite, switch-full, version, reset-full, reset-lite, lite-names, compare FOLDER1 FOLDER2 LITE_FOLDER, ru");
                return 1;
        }
    }
}
