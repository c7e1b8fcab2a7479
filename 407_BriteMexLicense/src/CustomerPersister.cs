using System;
using System.IO;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.License
{
	/// <summary>
	/// Reads and writes the Customer record as XML in a single file.
	/// </summary>
	public static class CustomerPersister
	{
        const string fileName = "license.config";
        const string jalvetroPath = "Jaltatec";

        static readonly string DefaultSharedPath = Path.Combine(InstalledInfo.CommonApplicationData, jalvetroPath);
        static readonly string defaultFilePath = Path.Combine(DefaultSharedPath, fileName);
        /// <summary>
        /// Stays at the shared default unless the FilePath setter accepts another local path.
        /// </summary>
        static string filePath = defaultFilePath;
        /// <summary>
        /// Gets or sets the filepath to use, should normally be left alone
        /// </summary>
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                if (!IsPathLocal(value))
                {
                    throw new ArgumentException("path must be a local path, on a fixed drive. Network path's or path's on removable disks are not allowed!");
                }
                filePath = value;
            }
        }

        /// <summary>
        /// Returns true if a given path is referring to a drive on the client computer and not on the network
        /// </summary>
        /// <param name="value">The path to check</param>
        /// <returns></returns>
        static bool IsPathLocal(string value)
        {
            try
            {
                // Relative paths resolve against the current directory. A null, malformed or
                // network path makes one of these calls throw, which counts as not local.
                DriveInfo di = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(value)));
                if (di.DriveType != DriveType.Fixed)
                {
                    // Routes a non-fixed drive into the same catch, so every rejection returns
                    // false from one place.
                    throw new Exception();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
		
		/// <summary>
		/// Loads the Customer object stored in a local file, if the file cannot be found or opened, a new Customer is created
		/// </summary>
		/// <returns>The customer from file or a newly created on</returns>
		internal static Customer Load()
		{
			OdsTrace.Instance.WriteVerbose("CustomerPersister.Load says: Trying to load from the file " + FilePath);
			Customer c;
			try
			{
				// Load and Save lock the same static string, so a read and a write in this process
				// never overlap, even if FilePath was changed.
				lock (defaultFilePath)
				{
					using (Stream readStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(Customer));
						c = (Customer)serializer.Deserialize(readStream);
					}
				}
			}
			catch (Exception e)
			{
				OdsTrace.Instance.WriteWarning(
					"CustomerPersister.Load says: Got this exception while loading from the file " + FilePath 
					+ " :");
				OdsTrace.Instance.WriteWarning(e.Message);
				OdsTrace.Instance.WriteWarning("Stack trace:");
				OdsTrace.Instance.WriteWarning(e.StackTrace);
				// A missing, locked or malformed file gives an empty Customer instead of an error.
				c = new Customer();
			}
			return c;
		}

        /// <summary>
        /// Saves a Customer object in a local file, the file is overwritten if it already exists
        /// </summary>
        /// <returns></returns>
        internal static void Save(Customer customer)
        {
            lock (defaultFilePath)
            {
                // Create truncates any existing file. Exceptions are not caught here and reach the
                // caller.
                using (Stream writeStream = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Customer));
                    serializer.Serialize(writeStream, customer);
                }
            }
        }

	}
}
