using System;
using System.Collections.Generic;
using System.IO;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Directory helpers.
    /// </summary>
    public static class DirectoryEx
    {
        /// <summary>
        /// The files below <paramref name="path"/> that match <paramref name="searchPattern"/>, like
        /// Directory.EnumerateFiles, but a folder that cannot be read does not end the search: the
        /// folder and the error go to <paramref name="onError"/>, which returns true to go on (the
        /// folder is skipped) or false to stop.
        /// </summary>
        public static IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption, Func<string, Exception, bool> onError)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            return EnumerateFilesIterator(path, searchPattern ?? "*", searchOption, onError);
        }

        private static IEnumerable<string> EnumerateFilesIterator(string path, string searchPattern, SearchOption searchOption, Func<string, Exception, bool> onError)
        {
            var folders = new Stack<string>();
            folders.Push(path);
            while (folders.Count > 0)
            {
                string folder = folders.Pop();
                string[] files = null;
                string[] subFolders = null;
                try
                {
                    files = Directory.GetFiles(folder, searchPattern);
                    if (searchOption == SearchOption.AllDirectories)
                        subFolders = Directory.GetDirectories(folder);
                }
                catch (Exception ex)
                {
                    if (ex is UnauthorizedAccessException || ex is IOException || ex is System.Security.SecurityException)
                    {
                        if (onError == null || !onError(folder, ex))
                            yield break;
                        continue;
                    }

                    throw;
                }

                foreach (var file in files)
                    yield return file;
                if (subFolders != null)
                {
                    for (int i = subFolders.Length - 1; i >= 0; i--)
                        folders.Push(subFolders[i]);
                }
            }
        }
    }
}
