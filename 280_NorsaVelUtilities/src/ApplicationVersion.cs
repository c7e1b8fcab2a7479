/*
 * Looks up the version of an installed Windows Installer product by its product name. It walks the
 * installed product codes and reads each one's name, and on a match its version string. The result
 * is built from the raw string or from a reformatted one. When no version is found, the entry
 * assembly's version is returned with 999000 added to its major part.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;

namespace NorsaVel.Utilities
{
	public class ApplicationVersion
	{
		private const int NonInstalledMarker = 999000;
		
		[ DllImport("msi.dll", CharSet = CharSet.Unicode)]
		private static extern int MsiGetProductInfo( string product, string property, [Out] StringBuilder valueBuf, ref int len);
		
		[DllImport("msi.dll", SetLastError = true)]
		private static extern int MsiEnumProducts(int iProductIndex, StringBuilder lpProductBuf);

		public static Version GetInstalledProductVersion(string productName, bool ignoreCase)
		{
			return GetProductInstalledProductVersionString(productName, ignoreCase, true);
		}
		
		public static Version GetInstalledUnFromattedProductVersion(string productName, bool ignoreCase)
		{
			return GetProductInstalledProductVersionString(productName, ignoreCase, false);
		}

		private static Version GetProductInstalledProductVersionString(string productName, bool ignoreCase, bool applyFormatting)
		{
			Version returnValue = null;
			
			 int i = 0;
			 // Product codes are 38-character braced GUIDs, so 39 leaves room for the terminator.
			 StringBuilder sbProductCode = new StringBuilder(39);
			 // MsiEnumProducts returns 0 while index i names a product; any other result ends the
			 // walk.
			 while (MsiEnumProducts(i++, sbProductCode) == 0) 
			 {
				 StringBuilder sb = new StringBuilder(512);
				 // len passes the buffer size in and receives the length of the value out; a
				 // result of 0 means success.
				 int len = sb.Capacity;
				if (MsiGetProductInfo(sbProductCode.ToString(),
				 	                          "ProductName",
				 	                          sb, ref len) == 0 &&
				    string.Compare(sb.ToString(), productName, ignoreCase) == 0)
				{
					// get version here
					 len = 64;
					 StringBuilder version = new StringBuilder(len);
					 if (MsiGetProductInfo(sbProductCode.ToString(),
					                          "VersionString",
					                          version, ref len) == 0)
					{
						if (applyFormatting == true)
						{
							returnValue = new System.Version(FormatVersion(version.ToString()));
						}
						else
						{
							returnValue = new System.Version(version.ToString());
						}

						break;
					}
				}
			 }
			if (returnValue == null)
			{
				Version ver = null;
				Assembly exeAssembly = Assembly.GetEntryAssembly();
				if (exeAssembly == null)
				ver = new Version(99,99,99,99);
				else
				ver = exeAssembly.GetName().Version;
				
				returnValue = new System.Version(ver.Major + NonInstalledMarker, ver.Minor, ver.Build, ver.Revision);	
			}
			
 			return returnValue;
		}

		private static string FormatVersion(string text)
		{
			string[] text2 = text.Split(new char[] {'.'});
			
			if (text2.Length == 3)
			{
				string major = text2[0];
				string minor = FormatString(text2[1]);
				string build = "";
				string revision = "";
				
				if (text2[2].Length <= 2)
				{
					build = "00";
					revision = FormatString(text2[2]);
				}
				else
				{
					build = FormatString(text2[2].Remove(text2[2].Length - 2));
					revision = FormatString(text2[2].Substring(text2[2].Length - 2));
				}
				
				return major + "." + minor + "." + build + "." + revision ;
	
			}
			
			return text;
		}
		
		/// <summary>
		/// Pads a single character with a leading zero; longer or empty text is returned unchanged.
		/// </summary>
		private static string FormatString(string text)
		{
			if (text.Length == 1)
			{
				return "0" + text;
			}
			return text;
		}
	}
}
