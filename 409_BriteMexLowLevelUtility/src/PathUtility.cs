using System;
using System.IO;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Path helpers: relative and absolute paths, directories of file paths.
    /// </summary>
    public static class PathUtility
    {
        private static readonly char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        /// <summary>
        /// The path relative to basePath when it lies inside basePath (compared without case), e.g.
        /// "C:\Base" and "C:\Base\Sub\File.xml" give "Sub\File.xml"; any other path is returned
        /// unchanged.
        /// </summary>
        public static string MakeRelative(string basePath, string path)
        {
            if (string.IsNullOrEmpty(basePath) || string.IsNullOrEmpty(path))
                return path;
            string root = basePath.TrimEnd(separators);
            if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return path;
            if (path.Length == root.Length)
                return string.Empty;
            if (Array.IndexOf(separators, path[root.Length]) < 0)
                return path;
            return path.Substring(root.Length).TrimStart(separators);
        }

        /// <summary>
        /// relativePath placed under basePath; a rooted path is returned unchanged.
        /// </summary>
        public static string MakeAbsolute(string basePath, string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath))
                return basePath;
            if (Path.IsPathRooted(relativePath) && Array.IndexOf(separators, relativePath[0]) < 0)
                return relativePath;
            return Path.Combine(basePath, relativePath.TrimStart(separators));
        }

        /// <summary>
        /// The full (rooted) name of the directory holding the file path.
        /// </summary>
        public static string GetRootedDirectoryName(string filePath)
        {
            return Path.GetDirectoryName(Path.GetFullPath(filePath));
        }

        /// <summary>
        /// The path itself when it names a directory, else the directory of the file it names.
        /// </summary>
        public static string GetDirectoryPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            return IsDirectoryPath(path) == false ? Path.GetDirectoryName(path) : path;
        }

        /// <summary>
        /// True for an existing directory, false for an existing file, null when neither exists or
        /// the path is not valid.
        /// </summary>
        public static bool? IsDirectoryPath(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                    return null;
                if (Directory.Exists(path))
                    return true;
                if (File.Exists(path))
                    return false;
            }
            catch (ArgumentException)
            {
            }
            return null;
        }

        /// <summary>
        /// True when child lies inside the directory ancestor (at any depth).
        /// </summary>
        public static bool AreAncestorAndChild(string ancestor, string child)
        {
            if (string.IsNullOrEmpty(ancestor) || string.IsNullOrEmpty(child))
                return false;
            string relative = MakeRelative(Path.GetFullPath(ancestor), Path.GetFullPath(child));
            return relative.Length > 0 && !Path.IsPathRooted(relative);
        }
    }
}
