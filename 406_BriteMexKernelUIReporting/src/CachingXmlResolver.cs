/*
 * Resolves XML entities by opening local files directly and caching every non-file URI as a file
 * in a per-application folder under the temp directory. Each cache file is named from the absolute
 * URI with reserved characters replaced by underscores. Lookups, downloads and ClearCache all lock
 * tempPath, so a download cannot overlap a deletion.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using BriteMex.Diagnostics;

namespace BriteMex.Kernel.UI.Reporting
{
	class CachingXmlResolver : XmlUrlResolver
	{
		//last component is the application name, so that there is no sharing across applications
		static readonly string tempPath = Path.Combine(Path.GetTempPath(), folder);
		static readonly char[] invalidChars = @":/""\!<>".ToCharArray();

		internal static void ClearCache()
		{
			lock (tempPath)
			{
				if (Directory.Exists(tempPath))
					Directory.Delete(tempPath, true);
			}
		}

		static void EnsurePath()
		{
			if (!Directory.Exists(tempPath))
				Directory.CreateDirectory(tempPath);
		}

		static void DownloadFile(Stream remoteStream, string localFileName)
		{
			// The content is copied as text through a reader and a writer, not byte for byte.
			using (FileStream fs = new FileStream(localFileName, FileMode.Create))
			using (StreamReader sr = new StreamReader(remoteStream))
			using (StreamWriter sw = new StreamWriter(fs))
      {

        OdsTrace.Instance.WriteDebug("CachingXmlUrlResolver.DownloadFile is writing to disk");
        OdsTrace.Instance.WriteDebug("The file name is: " + localFileName);

        sw.Write(sr.ReadToEnd());

      }        
		}

		public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
		{
			string localFileName;

			if (absoluteUri.IsFile)
			{
				// Local paths containing "DTD XHTML" resolve to an empty stream instead of the
				// file.
				if (absoluteUri.LocalPath.Contains("DTD XHTML"))
					return new MemoryStream(0);
				else
					localFileName = absoluteUri.LocalPath;
			}
			else
				lock (tempPath)
				{
					localFileName = Path.Combine(tempPath, GetLocalFileName(absoluteUri));
					// An existing cache file is reused with no freshness check.
					if (!File.Exists(localFileName))
					{
						EnsurePath();
						try
						{
							using (Stream remoteStream = (Stream)base.GetEntity(absoluteUri, role, ofObjectToReturn))
							{
								DownloadFile(remoteStream, localFileName);
							}
						}
						catch
						{
							// A partly written file is removed after a failed download so that the
							// next call tries again.
							if (File.Exists(localFileName))
								File.Delete(localFileName);
							throw;
						}
					}
				}
			// The caller owns the returned read-only stream and must dispose it.
			return new FileStream(localFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
		}

		//flaten the URI so that nothing problematic with path separators
		static string GetLocalFileName(Uri uri)
		{
			StringBuilder s = new StringBuilder(uri.AbsoluteUri);
			int n = invalidChars.Length;
			for (int i = 0; i < n; i++)
				s.Replace(invalidChars[i], validPathChar);
			return s.ToString();
		}

		const string folder = "~ZalriVioSchemas";
		const char validPathChar = '_';
	}
}
