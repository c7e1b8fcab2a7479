using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Net.Mime;

namespace NorvoVex
{
    /// <summary>
    /// Zipped log files: a zip package with one part per log file, named after the file.
    /// </summary>
    public static class Compression
    {
        public static void CreateZipPackage(IEnumerable<string> files, string zipFileName)
        {
            using (Package package = Package.Open(zipFileName, FileMode.Create))
            {
                foreach (var file in files)
                {
                    var partUri = PackUriHelper.CreatePartUri(new Uri(Path.GetFileName(file), UriKind.Relative));
                    PackagePart part = package.CreatePart(partUri, MediaTypeNames.Text.Xml, CompressionOption.Normal);
                    // The log may still be open for writing by the suite.
                    using (var source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var target = part.GetStream())
                    {
                        source.CopyTo(target);
                    }
                }
            }
        }

        /// <summary>
        /// Reads every log of the package into memory, so the streams outlive the package.
        /// </summary>
        public static Stream[] GetStreams(string zipFileName)
        {
            using (Package package = Package.Open(zipFileName, FileMode.Open, FileAccess.Read))
            {
                return package.GetParts().Select(part =>
                {
                    var memory = new MemoryStream();
                    using (var source = part.GetStream())
                    {
                        source.CopyTo(memory);
                    }
                    memory.Position = 0;
                    return (Stream)memory;
                }).ToArray();
            }
        }
    }
}
