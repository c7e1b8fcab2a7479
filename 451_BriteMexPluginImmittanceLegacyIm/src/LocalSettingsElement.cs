namespace BriteMex.Plugin.Immittance.LegacyImporter
{
	/// <summary>
	/// <para>Implementation of ILocalSettingsElement.</para>
	/// </summary>
	internal class LocalSettingsElement : ILocalSettingsElement
	{
		/// <summary>
		/// Value holds an int, a string or a nested collection, fixed by the constructor used.
		/// </summary>
		private string myName;
		private object myValue;

		/// <summary>
		/// <para> Create object if int.</para>
		/// </summary>
		public LocalSettingsElement(string name, int value)
		{
			myName = name;
			// The int is boxed, so callers must unbox Value as int.
			myValue = value;
		}

		/// <summary>
		/// <para>Create object if string.</para>
		/// </summary>
		public LocalSettingsElement(string name, string value)
		{
			myName = name;
			myValue = value;
		}

		/// <summary>
		/// <para> Create object if collection.</para>
		/// </summary>
		public LocalSettingsElement(string name, LocalSettingsElementCollection lsc)
		{
			myName = name;
			// A nested collection groups the values of one registry subkey under its name.
			myValue = lsc;
		}

		#region ILocalSettingsElement Members

		/// <summary>
		/// <para>Name of element.</para>
		/// </summary>
		public string Name
		{
			get
			{
				return (myName);
			}
		}

		/// <summary>
		/// <para>Value of element.</para>
		/// </summary>
		public object Value
		{
			get
			{
				return (myValue);
			}
		}

		#endregion
	}
}
