namespace Jaltatec.Bootstrapper
{
	using System;
	using System.Diagnostics.Contracts;
	using System.Linq;
	using System.Windows;
	using System.Windows.Markup;

	using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

	using Jaltatec.Bootstrapper.Configuration;
	using Jaltatec.Bootstrapper.Mainview;


	/// <summary>
	/// Result of detecting a package: absent, installed, or installed at a newer version.
	/// </summary>
	public enum DetectionState
	{
		Absent,
		Present,
		Newer
	}

	/// <summary>
	/// Stages of an installation run, from start through detect, wait, plan and apply, ending in
	/// Applied or Failed.
	/// </summary>
	public enum InstallationState
	{
		Initializing,
		Detecting,
		Waiting,
		Planning,
		Applying,
		Applied,
		Failed
	}

	/// <summary>
	/// Wrapper over the Burn engine; it also gives access to application data and condition
	/// evaluation.
	/// </summary>
	public interface IInstallerEngine : IApplicationDataProvider
	{
		Command Command { get; }
		bool IsElevated { get; set; }

		Engine Engine { get; }

		string EscapeString(string stringToEscape);

		/// <summary>
		/// Overloads match the variable types Burn supports: numeric, string and version.
		/// </summary>
		void SetVariable(string variableName, long value);

		void SetVariable(string variableName, string value);

		void SetVariable(string variableName, Version value);

		/// <summary>
		/// Detect, Plan and Apply are meant to run in that order, with the result of each step
		/// arriving through the bootstrapper events.
		/// </summary>
		void Detect(IntPtr hwndParent);

		void Plan(LaunchAction action);

		void Apply(IntPtr hwndParent);

		/// <summary>
		/// Sends embedded progress information to the UX.
		/// </summary>
		/// <param name="dwProgressPercentage">Progress of the embedded package.</param>
		/// <param name="dwOverallProgressPercentage">The progress, as a percentage, made from the start to finish of the embedded package</param>
		int SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage);
	}
}
