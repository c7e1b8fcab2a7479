/*
 * Turns a left-ear session, a right-ear session and actor data, all passed in as unmanaged
 * pointers, into one XML file. Export copies each pointed-to structure into managed form, wraps
 * them in a TImpedanceRoot and hands that to XmlPersister.
 */
using System;
using System.Runtime.InteropServices;
using BriteMex.Immitance.Session;
using BriteMex.Immitance.Actors;

namespace BriteMex.Immitance
{
	/// <summary>
	/// CExport is the class used to export a session to disk.
	///</summary>
	[
	ComVisible(true),
	CLSCompliant(false),
	Guid("4B1A0D1E-BE85-4e70-8D51-6D1A1FC96540")
	]
	public class CExport:IExport
	{
		public void Export([MarshalAs(UnmanagedType.BStr)] string fileName, IntPtr pSessionLeft, IntPtr pSessionRight, IntPtr pActors)
		{
			ODSImpDef.TImpedanceSession sessionLeftHeader = (ODSImpDef.TImpedanceSession)Marshal.PtrToStructure(pSessionLeft, typeof(ODSImpDef.TImpedanceSession));
			ODSImpDef.TImpedanceSession sessionRightHeader = (ODSImpDef.TImpedanceSession)Marshal.PtrToStructure(pSessionRight, typeof(ODSImpDef.TImpedanceSession));
			TActors actors = (TActors)Marshal.PtrToStructure(pActors, typeof(TActors));

			// Each session constructor also reads reflex tests through the pReflexTest address
			// inside its header, so that memory must still be valid at this point.
			TImpedanceRoot theRoot = new TImpedanceRoot(new BriteMex.Immitance.Session.TImpedanceSession(sessionLeftHeader, TSide.Left), new BriteMex.Immitance.Session.TImpedanceSession(sessionRightHeader, TSide.Right), actors);

			XmlPersister.WriteObjectToFile(theRoot, fileName, "urn:schemas-jaldera-com:impedancemodule");
		}
	}
}
