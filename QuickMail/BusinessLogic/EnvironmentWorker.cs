/*
 * Filesystem helpers for the rule folders. RecursiveCreateRules mirrors a directory tree into
 * nested RuleVm nodes and uses the instance flag ResultScanDirs to stop descending after the first
 * failure. The static helpers list a rule's top-level files, deleting any .lnk shortcuts first and
 * then applying the rule's type filter. Others check whether files are free of other processes'
 * locks, and move or copy files into a destination folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using QuickMail.DataModels;
using QuickMail.ViewModels;

namespace QuickMail.BusinessLogic
{
    class EnvironmentWorker
    {
        /// <summary>
        /// Must be set to true before calling RecursiveCreateRules. It stays false after any
        /// exception during the scan.
        /// </summary>
        public bool ResultScanDirs;
        
        public bool RecursiveCreateRules(string parentPath, RuleVm parentFolder)
        {
            try
            {
                // Once a failure clears the flag, every later call returns at once. For example,
                // if the second of three subfolders throws, the third is still added as a node but
                // its subfolders are not scanned.
                if (!ResultScanDirs) return false;
                //Получаем все каталоги в текущем каталоге
                var directories = Directory.GetDirectories(parentPath);

                foreach (var directory in directories)
                {
                    RuleVm folder = new RuleVm
                    {
                        Title = Path.GetFileName(directory),
                        DirectoryPath = directory
                    };

                    parentFolder.Childrens.Add(folder);
                    // Writing the child's result back to the shared flag is how one failure deep
                    // in the tree stops the rest of the scan.
                    ResultScanDirs = RecursiveCreateRules(directory, folder);
                }
                return ResultScanDirs;
            }
            catch (Exception ex)
            {
                // Shows the error to the user as well as logging it, then clears the flag.
                MessageBox.Show(ex.Message);
                StaticFields.Logger.Warn(" -- {0}.{1} -- {2}", GetType().FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                return ResultScanDirs = false;
            }
        }


        public static long GetDirectorySize(IEnumerable<string> filePaths)
        {
            // Sums the sizes of the given files, not the contents of a directory. A missing file
            // makes FileInfo.Length throw FileNotFoundException.
            return filePaths.Select(filePath => new FileInfo(filePath)).Select(info => info.Length).Sum();
        }

        public static string[] GetFiles(RuleVm ruleVm)
        {
            // Lists the top level only; files in subfolders are not included.
            var files = Directory.GetFiles(ruleVm.DirectoryPath);
            if (files.Any(filePath => string.Equals(Path.GetExtension(filePath), ".lnk", StringComparison.OrdinalIgnoreCase)))
            {
                StaticFields.Logger.Warn(" -- {0}.{1} -- {2}", typeof(EnvironmentWorker).FullName, MethodBase.GetCurrentMethod().Name, "You can not send the labels in the mail.");
                // Deletes shortcut files from the rule folder, matching the extension
                // case-insensitively. A failed delete is only logged.
                RemoveFiles(from filePath in files
                            where string.Equals(Path.GetExtension(filePath), ".lnk", StringComparison.OrdinalIgnoreCase)
                            select filePath);
                // Re-reads the folder so deleted shortcuts drop out of the list; any that could
                // not be deleted stay in it.
                files = Directory.GetFiles(ruleVm.DirectoryPath);
            }
            return files.Where(file => FitsFilesTypes(ruleVm, file)).ToArray();
        }

        /// <summary>
        /// An empty type list takes every file. The type filter is a substring match after
        /// removing stars: "*.rar" becomes ".rar" and matches any path containing it.
        /// </summary>
        public static bool FitsFilesTypes(RuleVm ruleVm, string filePath)
        {
            // Contains is case-sensitive, so "*.RAR" does not match "a.rar". The text can also
            // match anywhere in the path, including folder names.
            return ruleVm.FilesTypeList == null || !ruleVm.FilesTypeList.Any() ||
                   ruleVm.FilesTypeList.Any(ft => filePath.Contains(ft.Replace("*", "")));
        }

        public static bool IsFilesReady(IEnumerable<string> filePaths)
        {
            // An empty list counts as ready.
            return filePaths.All(filePath => !IsFileLocked(filePath));
        }

        private static bool IsFileLocked(string filePath)
        {
            try
            {
                // Opening with FileShare.None fails while any other handle to the file is open,
                // which is how a lock is detected. The handle is closed again at once.
                using (File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None)) { }
            }
            catch (IOException e)
            {
                StaticFields.Logger.Warn(" -- {0}.{1} -- {2}", typeof(EnvironmentWorker).FullName, MethodBase.GetCurrentMethod().Name, e.Message);
                // Keeps the low 16 bits of the HRESULT, which hold the Win32 error code. For
                // example, 0x80070020 becomes 0x20, which is 32.
                var errorCode = Marshal.GetHRForException(e) & ((1 << 16) - 1);

                // Other IO errors, such as a missing file, count as not locked. Non-IO exceptions
                // such as UnauthorizedAccessException are not caught and reach the caller.
                return errorCode == 32 || errorCode == 33;
            }

            return false;
        }

        private static void RemoveFiles(IEnumerable<string> filePaths)
        {
            foreach (var filePath in filePaths)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception e)
                {
                    StaticFields.Logger.Warn(" -- {0}.{1} -- {2}", typeof(EnvironmentWorker).FullName, MethodBase.GetCurrentMethod().Name, e.Message + "\nFailed to delete file: " + filePath);
                }
            }
        }

        public static void MoveFiles(IEnumerable<string> filePaths, string destPath)
        {
            if (!Directory.Exists(destPath)) Directory.CreateDirectory(destPath);

            //Перемещаем файлы
            foreach (var filePath in filePaths)
            {
                // destPath is joined by plain concatenation, so it must end with a separator:
                // "C:\Out" plus "a.txt" gives "C:\Outa.txt". File.Move throws if the target
                // exists, and files moved before the failure stay moved.
                File.Move(filePath, destPath + Path.GetFileName(filePath));
            }
        }

        public static void CopyFiles(IEnumerable<string> filePaths, string destPath)
        {
            if (!Directory.Exists(destPath)) Directory.CreateDirectory(destPath);

            foreach (var filePath in filePaths)
            {
                // File.Copy without overwrite throws IOException when a file of that name already
                // exists. The same trailing-separator rule as in MoveFiles applies.
                File.Copy(filePath, destPath + Path.GetFileName(filePath));
            }
        }
    }
}
