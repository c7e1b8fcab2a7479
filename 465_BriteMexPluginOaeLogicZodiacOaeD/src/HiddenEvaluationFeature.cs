/*
 * Enables the development device only when ReleaseInfo.ReleaseVersion is false and a file named
 * ZodiacOaeDevelopment, with or without a .txt extension, sits in the executing assembly's folder;
 * each allowed call logs an info line.
 */
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using System.IO;
using System.Reflection;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
	public static class HiddenEvaluationFeature
	{
		public static bool AllowZodiacOaeDevice()
		{
			if (IsFileThere("ZodiacOaeDevelopment") && !ReleaseInfo.ReleaseVersion)
			{
				OdsTrace.Instance.WriteInfo("ZodiacOaeDevelopment Allowed");
				return true;
			}

			return false;
		}

		private static bool IsFileThere(string file)
		{
			string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), file);
			return File.Exists(path) || File.Exists(path+".txt");
		}
	}
}
