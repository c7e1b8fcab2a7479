namespace IxbeVel.XmlActionSerializer.Interface
{
    /// <summary>
    /// Interface class that handles all the serializable public action data.
    /// </summary>
	public interface IFriendlyConverter
	{
        /// <summary>
        /// Convert the data to serializable.
        /// </summary>
        /// <returns>Serializable data.</returns>
        object Convert();
	}
}
