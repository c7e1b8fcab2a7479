/*
 * Opens an existing package file and keeps a read-only stream for each of its parts, in the order
 * GetParts yields them. Dispose closes the package these streams belong to.
 */
using System.IO.Packaging;
using System.IO;
using System.Collections.Generic;
using System.IO.Compression;
using System;

namespace NorsaVel.BinarySerializer
{
	public class StreamContainer : List<Stream>,IDisposable
	{
		Package container;
		internal StreamContainer(string CompressFileName)
		{
			container = Package.Open(CompressFileName, FileMode.Open);

            foreach (PackagePart part in container.GetParts())
            {
            	Add(part.GetStream(FileMode.Open, FileAccess.Read)
            		);
            }
		}
		
		public void Dispose()
		{
			container.Close();
		}
	}
}
