/*
 * Reads an MSI database to list its public directories, each with the chain of parent directories
 * that builds its path. GetTableRecords streams every record of a table, and GetPublicNames keeps
 * only the key values that match the public naming pattern. ScrubDirectories looks up each public
 * Directory row through an installer session and resolves its target path. It then links each
 * directory to its public ancestors.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Deployment.WindowsInstaller;
using System.Linq;

namespace Jaltatec.Bootstrapper.Configuration
{
    public static class Msihelper
    {
        public static bool IsPublicNameMatch(string name) { return _matchPublicPattern.IsMatch(name ?? ""); }

        /// <summary>Returns all names that match the Public naming convention.</summary>
        public static IEnumerable<string> GetPublicNames(this Database msi, string tableName)
        {
            foreach (var record in msi.GetTableRecords(tableName))
        {
                // Reads the field named like the table, which for the Directory table is its
                // Directory key. Values that are not strings become null and are skipped.
                var value = record[tableName] as string;
                if (!IsPublicNameMatch(value ?? "")) continue;
                yield return value;
            }
        }

        public static IEnumerable<Record> GetTableRecords(this Database msi, string tableName)
        {
            var tableInfo = msi.Tables.FirstOrDefault(t => t.Name == tableName);
            // An unknown table yields no records instead of failing.
            if (tableInfo == null) yield break;

            // Fix the sql indirectly so it can work on old versions of MSI too because it does not like if a field name is appended an empty string
            // Maybe not ideal but it solves our problem; we need the field names in a table
            var view = msi.OpenView(tableInfo.SqlSelectString.Replace(", ``", string.Empty));
            view.Execute();

            Record record;
            // Fetch returns null once the view has no more rows, which ends the stream.
            while ((record = view.Fetch()) != null)
            {
                yield return record;
            }
        }

        public static IEnumerable<DirectoryRecord> ScrubDirectories(this Session session, Database msi)
        {
            // Each public name gets its own parameterized query. Fields 0, 1 and 2 of the returned
            // row are the directory, its parent and its DefaultDir, in the order of the SELECT.
            var result =
                msi.GetPublicNames("Directory")
                    .ToList()
                    .Select(d => new
                    {
                        d,
                        rows =
                            session.Database.ExecuteQuery(
                                "SELECT `Directory`, `Directory_Parent`, `DefaultDir` FROM `Directory` WHERE `Directory` = ?",
                                new Record(d))
                    })
                    .Select(a => new { a, directory = a.rows[0] })
                    .Select(a => new { a, directory_parent = a.a.rows[1] })
                    .Select(a => new { a, defaultDir = a.a.a.rows[2] })
                    .Select(a => new DirectoryRecord(a.a.a.directory as string,
                                                        a.a.directory_parent as string,
                                                        a.defaultDir as string,
                                                        session.GetTargetPath(a.a.a.directory as string)))
                    .ToList();


            foreach (var folder in result)
            {
                // A directory with parent ROOTDIR and DefaultDir App gets "[ROOTDIR]\App". A
                // directory without a parent keeps just its DefaultDir.
                folder.defaultValue = string.IsNullOrEmpty(folder.directory_parent) ? folder.defaultDir : "[" + folder.directory_parent + "]\\" + folder.defaultDir;

                
                // Walks up parent links, but only through directories that are themselves in the
                // public result. When the direct parent is not public, no path variables are
                // added.
                var parent = result.FirstOrDefault(f => !string.IsNullOrEmpty(folder.directory_parent) && f.directory == folder.directory_parent);

                DirectoryRecord missingdir = parent;

                while (parent != null)
                {
                    folder.PathPropertyVariables.Add(new PathPropertyVariable(parent.directory, parent.directory_parent, parent.defaultDir)
                    {
                        TargetFolder = session.GetTargetPath(parent.directory)
                    });

                    missingdir = parent;

                    parent = result.FirstOrDefault(f => !string.IsNullOrEmpty(parent.directory_parent) && f.directory == parent.directory_parent);
                }

                // Check if parent has a property
                if (!string.IsNullOrEmpty(missingdir?.directory_parent))
                {
                    folder.PathPropertyVariables.Add(new WixPathVariable(missingdir.directory_parent, session.GetTargetPath(missingdir.directory_parent)));
                }
            }

            return result;
        }

        public static IEnumerable<DirectoryRecord> ScrubDirectories(this Database msi)
        {
            using (var session = Microsoft.Deployment.WindowsInstaller.Installer.OpenPackage(msi, true))
            {
                // The result is already a built list, so it stays usable after the session and
                // database are closed.
                var result = session.ScrubDirectories(msi);
                session.Close();
                return result;
            }
        }

        public static IEnumerable<DirectoryRecord> ScrubDirectories(string msifilename)
        {
            using (var database = new Database(msifilename))
            {
                return database.ScrubDirectories();
            }
        }


        /// <summary>
        /// Matches names of uppercase letters, digits, underscores and periods that do not start
        /// with an underscore. "INSTALLDIR" matches, but "_TEMP", "AppDir" and "" do not.
        /// </summary>
        static readonly Regex _matchPublicPattern = new Regex(@"^(?!_)[A-Z0-9_.]+$");
    }
}
