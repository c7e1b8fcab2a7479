// Support class for PluginCollection

using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Kernel.Data.Types
{
    /// <summary>
	/// Collection of Plugin objects 
    /// </summary>
	[System.Serializable()]
	public class PluginCollectionBase : List<Plugin> { }
}
