/*
 * Reads and writes the Actors record as XML in actors.config, under a folder in the common
 * application data directory. Load deserialises the file. When the full format does not match, it
 * falls back to reading only the Client and UserInitials elements, and when the file cannot be
 * opened it returns blank actors. Save creates the folder if needed, blanks the client and then
 * overwrites the file. Both lock on the instance, so calls through one instance do not overlap.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using BriteMex.Utility;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.Logic.ActionHandler
{
	/// <summary>
	/// Helper Method to persist and retrieve actors
	/// </summary>
	internal class ActorPersistence
	{
		#region Constants
		/// <summary>
		/// Static initialisers run in textual order, so JalvetroPath is still null at this point
		/// and only CommonApplicationData is used.
		/// </summary>
		public static readonly string DefaultPrivatePath = Path.Combine(InstalledInfo.CommonApplicationData, JalvetroPath);
		/// <summary>
		/// As a const this is fixed at compile time, so DefaultPrivatePath does end in this folder.
		/// </summary>
		private const string JalvetroPath = "Jaltatec";
		private const string ActorsFile = "actors.config";
		#endregion

		#region Persistence

		/// <summary>
		/// Loads the actors from file or return empty actors if failed
		/// </summary>
		/// <returns>Actors</returns>
		internal Actors Load()
		{
			Actors actors;
			try
			{
				lock (this)
				{
					using (var fileStream = new FileStream(FullActorsFilePath, FileMode.Open))
					{
						var serializer = new XmlSerializer(typeof (Actors));
						try
						{
							actors = (Actors)serializer.Deserialize(fileStream);
						}
						catch (InvalidOperationException)
						{
							// ad hoc backward compatibility
							fileStream.Seek(0, SeekOrigin.Begin);
							// A full Actors parse failed, so the older layout is read element by
							// element from the rewound stream, and other fields keep what the
							// parameterless constructor sets.
							actors = new Actors();
							var xmlReader = new XmlTextReader(fileStream);
							xmlReader.XmlResolver = null;
							MoveTo(xmlReader, "Client");
							serializer = new XmlSerializer(typeof (Client), "urn:schemas-gnjaltatec-com:plugin");
                            actors.Client = (Client)serializer.Deserialize(xmlReader);
							MoveTo(xmlReader, "UserInitials");
							actors.UserInitials = xmlReader.ReadElementString();
						}
					}
				}
				OdsTrace.Instance.WriteInfo("Loaded Actors from " + FullActorsFilePath);
				OdsTrace.Instance.WriteVerbose(actors.ToString());
			}
			catch (IOException)
			{
				// Only IOException is caught, such as a missing file or folder; a missing element
				// in the fallback path still propagates.
				actors = new Actors(string.Empty, new Client(string.Empty, string.Empty, string.Empty, string.Empty, default(Gender)));
				OdsTrace.Instance.WriteWarning("Using blank actors. File not found " + FullActorsFilePath);
			}
			return actors;
		}

		private static void MoveTo(XmlReader reader, string elementName)
		{
			while (reader.Read())
				if (reader.NodeType == XmlNodeType.Element && reader.Name == elementName)
					return;
			// Reaching the end of the document with no matching start element ends the search
			// here.
			throw new Exception(elementName + " element not found");
		}

		private static string FullActorsFilePath
		{
			get { return Path.Combine(DefaultPrivatePath, ActorsFile); }
		}

		/// <summary>
		/// Saves the actors.
		/// </summary>
		/// <param name="actors">The actors.</param>
		internal void Save(Actors actors)
		{
			if (!Directory.Exists(DefaultPrivatePath))
				Directory.CreateDirectory(DefaultPrivatePath);
			
            // The client on the caller's object is replaced with a blank one before writing, so
            // the stored file never carries client details.
            actors.Client = new Client(string.Empty, string.Empty, string.Empty, string.Empty, default(Gender));
			
            lock (this)
			{
				using (var fileStream = new FileStream(FullActorsFilePath, FileMode.Create, FileAccess.Write))
				{
					var serializer = new XmlSerializer(typeof (Actors));
					serializer.Serialize(fileStream, actors);
				}
			}
			
		}
		#endregion
	}
}
