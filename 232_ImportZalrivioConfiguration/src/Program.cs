/*
 * Takes a .otoconfig file name and an optional /a flag from one or two arguments, passes them to
 * ConfigExport.Import and reports the result by message and exit code: 0 after a successful
 * import, -1 on every other path, usage text included.
 */
using System;
using System.IO;
using System.Reflection;

using BriteMex.Kernel.Logic.Service;

namespace ImportZalrivioConfiguration
{
	class Program
	{
		static void Main(string[] args)
		{
			if (args.Length > 0 && args.Length <= 2)
			{
				string fileName = string.Empty;
				bool importAll = false;

				// Arguments may come in either order, and a later .otoconfig argument replaces an
				// earlier one; unrecognised arguments are reported but do not stop the run.
				foreach (string arg in args)
				{
					if (arg.ToLower().EndsWith(".otoconfig"))
						fileName = arg.ToLower();
					else if (arg.ToLower().Equals("/a"))
						importAll = true;
					else
						Console.WriteLine($"Invalid argument: \"{arg}\"");
				}

				if (fileName != string.Empty)
				{
					if (File.Exists(fileName))
					{
						// Any exception from the import becomes exit code -1, and its details are
						// not shown.
						try
						{
							ConfigExport.Import(fileName, importAll);
							Console.WriteLine($"ZalriVio configuration imported successfully \"{fileName}\" ImportAll={importAll.ToString()}");
							Environment.Exit(0);
						}
						catch
						{
							Console.WriteLine($"Import failed!\"{fileName}\"");
							Environment.Exit(-1);
						}
					}
					else
					{
						Console.WriteLine($"ZalriVio configuration file not found! \"{fileName}\"");
						Environment.Exit(-1);
					}
				}
				else
				{
					Console.WriteLine($"Not a valid ZalriVio configuration file! \"{fileName}\"");
					Environment.Exit(-1);
				}
			}
			else
			{
				// With no arguments only the usage text appears, while three or more add the count
				// error first.
				if(args.Length > 2)
					Console.WriteLine("Invalid number of arguments!");

				Console.WriteLine();
				Console.WriteLine("\tImport ZalriVio Configuration Utility");
				Console.WriteLine();
				Console.WriteLine($"\tUsage: {Assembly.GetExecutingAssembly().GetName().Name} filename [/a]");
				Console.WriteLine();
				Console.WriteLine("The optional argument '/a' indicates that ALL settings including device selection etc. is overwritten");

				Environment.Exit(-1);
			}
		}
	}
}
