namespace Jaltatec.Bootstrapper.Configuration.Interfaces
{
	using System;
	using System.Diagnostics.Contracts;

	using Jaltatec.Bootstrapper.Configuration.Editors;

	using SolviVan;

	/// <summary>
	/// Common contract for every configurable package property; Value is what reaches the
	/// installer.
	/// </summary>
	public interface IPropertyBase : ICloneable
	{
		/// <summary>
		/// Call before use so the property can set up its state.
		/// </summary>
		void Initialize();

		/// <summary>
		/// Type of editor used to manage this property see EditorType.
		/// </summary>
		EditorType EditorType { get; set; }

		/// <summary>
		/// The name of the variable name and also the name displayed to the user.
		/// </summary>
		string PropertyName { get; set; }

		/// <summary>
		/// Displayed value. If no display value is found in the file it will default to the value property.
		/// </summary>
		string DisplayValue { get; set; }

		/// <summary>
		/// Html descriptiion of the property
		/// </summary>
		string Description { get; set; }

		/// <summary>
		/// Package this property belongs to.
		/// </summary>
		string PackageId { get; set; }

        /// <summary>
        /// Expression which evaluates to true or false
        /// </summary>
        string IsVisible { get; set; }

        /// <summary>
        /// Raw condition text behind IsVisible.
        /// </summary>
        string IsVisibleExpression { get; set; }

        /// <summary>
        /// Expression which evaluates to true or false
        /// </summary>
        string IsReadonly { get; set; }

		/// <summary>
		/// Raw condition text behind IsReadonly.
		/// </summary>
		string IsReadonlyExpression { get; set; }

		/// <summary>
		/// Retrieves the original default value from the config file
		/// </summary>
		string DefaultValue { get; }

		/// <summary>
		/// Return Value used by MSI
		/// </summary>
		string Value { get; }
	}
}
