using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;

namespace NorsaVel.BinarySerializer
{
	/// <summary>
	/// This class operates on zip archives. You can compress or decompress
	/// </summary>
	public class CompressPackage
	{
		IEnumerable<String> files;

        /// <summary>
        /// Compress Action Types
        /// </summary>
		public enum ActionType
		{
            /// <summary>
            /// Compress everything in a certain location
            /// </summary>
            Compress,
            /// <summary>
            /// Compress just one file
            /// </summary>
		    CompressFile,
            /// <summary>
            /// Uncompress one file to standard file system
            /// </summary>
            UnCompress,
            /// <summary>
            /// Uncompress in a way that's compatible with BinarySerializer
            /// </summary>
            UnCompressBinary,
            /// <summary>
            /// Uncompress one file to standard file system (the name the drivers use)
            /// </summary>
            Decompress = UnCompress,
            decompress = UnCompress
		}

		private ActionType Action { get; set; }

		private string CompressFileName { get; set; }

		private string CompressLocation { get; set; }

		private string ExtractToLocation { get; set; }
        
        private long BufferSize { get; set; }

		public CompressPackage(CompressPackage.ActionType action, string compressFileName, string compressLocation, string extractToLocation, long bufferSize = 4096) : this(action, compressFileName, compressLocation, null, extractToLocation, bufferSize)
		{
		}

		public CompressPackage(CompressPackage.ActionType action, string compressFileName, IEnumerable<string> sourceFiles, long bufferSize = 4096)
            : this(action, compressFileName, null, sourceFiles, null, bufferSize)
		{
			if(action != ActionType.Compress && action != ActionType.CompressFile)
				throw new ArgumentException("This constructor can only be used for compression");
		}

	    private CompressPackage(CompressPackage.ActionType action, string compressFileName, string compressLocation, IEnumerable<string> sourceFiles, string extractToLocation, long bufferSize)
		{
			Action = action;
			CompressFileName = compressFileName;
			CompressLocation = compressLocation;
			ExtractToLocation = extractToLocation;
			files = sourceFiles;
			BufferSize = bufferSize;
		}

        /// <summary>
        /// Method should be called last of all. Performs the compression or decompression
        /// </summary>
		public void RunPackage()
		{			
			switch (Action)
			{
				case ActionType.Compress:
					if(files == null)
					{
						files = GetFileList(CompressLocation);
					}
					using (Package zipFile = Package.Open(CompressFileName, FileMode.OpenOrCreate))
					{
						foreach (string file in files)
						{
							CreateZipPackage(zipFile, file);
						}
						break;
					}
				case ActionType.CompressFile:
					using (Package zipFile = Package.Open(CompressFileName, FileMode.OpenOrCreate))
					{
						if (files == null)
						{
							CreateZipPackage(zipFile, CompressLocation);
						}
						else
						{
							foreach (string file in files)
							{
								CreateZipPackage(zipFile, file);
							}
						}
						break;
					}
				case ActionType.UnCompress:
					UnCompressZipFile();
					break;
				case ActionType.UnCompressBinary:
					UnCompressBinaryZipFile();
					break;
			}
		}

        /// <summary>
        /// This method would normally be called if you only want to uncompress a 
        /// file for which you already know the name.
        /// </summary>
        /// <returns></returns>
		public StreamContainer GetStreams()
		{
			if(Action != ActionType.UnCompress)
				throw new InvalidOperationException("GetStreams can only be used in combination with ActionType.UnCompress");

			return new StreamContainer(CompressFileName);
		}

		internal void	UnCompressZipFile()
		{
			using (Package zipFile = Package.Open(CompressFileName, FileMode.Open))
			{
				foreach (PackagePart part in zipFile.GetParts())
				{
					using (Stream source = part.GetStream(FileMode.Open, FileAccess.Read))
					{
						using (Stream target = new FileStream(Path.Combine(ExtractToLocation, Path.GetFileName(part.Uri.OriginalString)), FileMode.Create, FileAccess.Write))
						{
							source.CopyTo(target);
						}
					}
				}
			}
		}

		internal void UnCompressBinaryZipFile()
		{
			using (Package zipFile = Package.Open(CompressFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				foreach (PackagePart part in zipFile.GetParts())
				{
					using (BinaryReader source = new BinaryReader(part.GetStream(FileMode.Open, FileAccess.Read)))
					{
						using (Stream fs = new FileStream(Path.Combine(ExtractToLocation, Path.GetFileName(part.Uri.OriginalString)), FileMode.Create, FileAccess.Write))
						{
							using (BinaryWriter target = new BinaryWriter(fs))
							{
								byte[] bytes = new byte[16384];
								int count;
								while ((count = source.Read(bytes, 0, bytes.Length)) > 0)
									target.Write(bytes, 0, count);
							}
						}
					}
				}
			}
		}

		public static Stream UnCompressZipFile(string zipFileName, string fileName)
		{
			using (Package zipFile = Package.Open(zipFileName, FileMode.Open))
			{
				System.Uri packUri = PackUriHelper.CreatePartUri(new System.Uri(fileName, UriKind.Relative));
				Stream source = zipFile.GetPart(packUri).GetStream();

				Stream target = new MemoryStream();
				source.CopyTo(target);

				target.Position = 0;
				return target;
			}
		}

		internal void CreateZipPackage(Package zipFile, string fileToAdd)
		{
			try
			{
				// Named by the file name alone: Mono keeps a ".\\" prefix in the part name, which .NET drops.
				System.Uri partUri = PackUriHelper.CreatePartUri(new System.Uri(Path.GetFileName(fileToAdd), UriKind.Relative));
				if (zipFile.PartExists(partUri))
				{
					zipFile.DeletePart(partUri);
				}
				PackagePart part = zipFile.CreatePart(partUri, "", CompressionOption.Normal);
				using (FileStream source = new FileStream(fileToAdd, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					using (Stream target = part.GetStream())
					{
						CopyStream(source, target);
					}
				}
			}
			catch (Exception) when (fileToAdd.EndsWith("/"))
			{
				// An empty folder's entry (GetFileList) holds no data and a package has no part for it, so it is left out;
				// a file that cannot be added goes to the caller rather than leaving the archive without it.
			}
		}

		private static void CopyStream(Stream source, Stream target)
		{
			const int bufSize = 0x1000;
			byte[] buf = new byte[bufSize];
			int bytesRead = 0;
			while ((bytesRead = source.Read(buf, 0, bufSize)) > 0)
				target.Write(buf, 0, bytesRead);
		}

		private static IEnumerable<string> GetFileList(string path)
		{
			List<string> fileList = new List<string>();
			bool no_files = true;
			foreach (string fileName in Directory.GetFiles(path))
			{
				fileList.Add(fileName);
				no_files = false;
			}
			if (no_files && Directory.GetDirectories(path).Length == 0)
			{
				fileList.Add(path + "/");
			}
			foreach (string directory in Directory.GetDirectories(path))
			{
				foreach (string fileName in GetFileList(directory))
				{
					fileList.Add(fileName);
				}
			}
			return fileList;
		}

		public static void CreateLogZipFile(string logPath, string zipFileName, IEnumerable<string> logNames)
		{
			List<string> files = new List<string>();
			foreach(string logName in logNames)
			{
				files.Add(System.IO.Path.Combine(logPath,logName));
			}
			CompressPackage logZip = new CompressPackage(ActionType.Compress,zipFileName,files);
			logZip.RunPackage();
		}
	}

}
