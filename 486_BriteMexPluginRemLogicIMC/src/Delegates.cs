namespace BriteMex.Plugin.Rem.Logic.IMC
{
	/// <summary>
	/// Called when data is ready
	/// </summary>
	public delegate void DataReadyDelegate(object data);
}
