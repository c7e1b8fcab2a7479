/*
 * Parses the camera firmware file kept in the installation's Firmware folder. Header lines of
 * "key: value" give the program version and a checksum line with a start address, an end address
 * and two CRCs. The lines that follow are payload rows of 512 hex digits each.
 * ReadDiskVersionString only looks for the version line, while ReadOTOcamM2Firmware validates the
 * whole file and loads it into an OTOcamM2Firmware for the upgrade.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BriteMex.Diagnostics;
using BriteMex.Utility;

namespace BriteMex.Drivers.OTOcamJalvetro
{
	public class OTOcamM2Firmware
	{
		public string ProgramVersion;
		public string CRCStartAdd;
		public string CRCEndAdd;
		public string CRC1;
		public string CRC2;
		public List<string> Payload;

		/// <summary>
		/// The hex properties parse the stored strings on every access, and they throw if the
		/// header had no checksum line or held values that are not hex.
		/// </summary>
		public int CRC1Int { get { return int.Parse( this.CRC1, System.Globalization.NumberStyles.HexNumber ); } }
		public int CRC2Int { get { return int.Parse( this.CRC2, System.Globalization.NumberStyles.HexNumber ); } }
		public int CRCStartAddInt { get { return int.Parse( this.CRCStartAdd, System.Globalization.NumberStyles.HexNumber ); } }
		public int CRCEndAddInt { get { return int.Parse( this.CRCEndAdd, System.Globalization.NumberStyles.HexNumber ); } }
	}

	public static class OTOcamM2FirmwareHelper
	{
		public const string Filename = "OTOcam300M2.ot1";
		public static readonly string FilePath = Path.Combine( InstalledInfo.BaseDirectory, "Firmware", OTOcamM2FirmwareHelper.Filename );

		static void logVerbose( string s )
		{
			OdsTrace.Instance.WriteVerbose( "OTOcamM2FirmwareHelper: " + s );
		}

		/// <summary>
		/// Scans the whole file, and the last line containing "program version" wins. It returns
		/// the untrimmed text after the first colon, up to any second colon. Returns an empty
		/// string when no such line exists; a missing file throws.
		/// </summary>
		public static string ReadDiskVersionString()
		{
			if( !File.Exists( FilePath ) )
				throw new Exception( "ReadVersionString - file does not exists: " + OTOcamM2FirmwareHelper.FilePath );

			StreamReader sr = new StreamReader( OTOcamM2FirmwareHelper.FilePath );

			string s = "";
			while( s != null && !sr.EndOfStream )
			{
				string t = sr.ReadLine();
				if( t.ToLower().Contains( "program version" ) && t.Split( ':' ).Length > 1 )
					s = t.Split( ':' )[ 1 ];
			}
			sr.Dispose();

			logVerbose( "ReadDiskVersionString = " + s );
			return s;
		}

		private static bool IsHex( char c )
		{
			return ( ( ( c >= '0' ) && ( c <= '9' ) ) ||
				( ( c >= 'a' ) && ( c <= 'f' ) ) ||
				( ( c >= 'A' ) && ( c <= 'F' ) ) );
		}

		public static OTOcamM2Firmware ReadOTOcamM2Firmware()
		{
			OTOcamM2Firmware fw = new OTOcamM2Firmware();
			fw.Payload = new List<string>();

			if( !File.Exists( FilePath ) )
				throw new Exception( "ReadOTOcamM2Firmware - file does not exists: " + OTOcamM2FirmwareHelper.FilePath );

			StreamReader sr = new StreamReader( OTOcamM2FirmwareHelper.FilePath );

			// The header ends at the first line starting with a hex digit. Every line after that
			// is treated as payload, so a later header-style line throws. An empty line stops
			// reading.
			bool isHeaderPart = true;
			while( !sr.EndOfStream )
			{
				string s = sr.ReadLine();

				if( s.Length == 0 )
					break;

				if( s.Length < 1 )
					throw new Exception( "ReadOTOcamM2Firmware invalid line: " + s );

				isHeaderPart = isHeaderPart && !IsHex( s[ 0 ] );

				if( isHeaderPart )
				{
					// Keys and values are lowercased, so checksum values come out in lowercase
					// hex, which the hex parsers accept.
					string[] spl = s.ToLower().Split( ':' );
					if( spl.Length > 1 )
					{
						if( spl[ 0 ].Contains( "program version" ) )
							fw.ProgramVersion = spl[ 1 ];

						if( spl[ 0 ].Contains( "checksum" ) )
						{
							// Needs exactly four space-separated values, in this order: start
							// address, end address, CRC1 and CRC2.
							string[] c = spl[ 1 ].Trim().Split( ' ' );
							if( c.Length != 4 )
								throw new Exception( "ReadOTOcamM2Firmware invalid checksum line: " + s );
							fw.CRCStartAdd = c[ 0 ];
							fw.CRCEndAdd = c[ 1 ];
							fw.CRC1 = c[ 2 ];
							fw.CRC2 = c[ 3 ];
						}
					}
				}
				else
				{
					// Each row must be exactly 512 hex digits, the 256 bytes that one write
					// command sends.
					if( s.Length != 512 )
						throw new Exception( "ReadOTOcamM2Firmware invalid payload line (Not 512 chars): " + s );

					foreach( char c in s )
					{
						if( !IsHex( c ) )
							throw new Exception( "ReadOTOcamM2Firmware invalid payload line (Not Hex): " + s );
					}

					fw.Payload.Add( s );
				}
			}
			sr.Dispose();

			return fw;
		}
	}
}
