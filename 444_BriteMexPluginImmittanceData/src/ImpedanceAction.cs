/*
 * Represents an impedance action, kept as an XPort session inside the plug-in and converted to the
 * stored Noah session form at the edges. ToNoah turns an XPort session into a new Noah
 * TImpedanceSession for saving. ConvertActionFromUnManaged2Managed does the reverse: it
 * deserializes PublicData as a Noah session, converts it back with FromNoah, and builds an action
 * around the result. The constructor may substitute a corrected ActionData for one module id.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Impedance100_2;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Utility;
using System;
using System.IO;
using System.Reflection;

namespace BriteMex.Plugin.Immittance.Data
{
	[CLSCompliant(false)]
	public class ImpedanceAction : Action
	{
		public ImpedanceAction(ActionData actionData, object pluginMeasurementData)
			: base(actionData, pluginMeasurementData)
		{
			// fix wrong formatExt for imp data from TiPro
			if (actionData.ModuleId == 9651 && actionData.FormatExt > 2)
			{
				this.actionData = actionData.Clone() as ActionData;
				this.actionData.FormatExt = 2;
				this.actionData.WriteProtected = true;
			}
		}

		/// <summary>
		/// Built on first access and cached, as the audiogram action's.
		/// </summary>
		public override IPluginMeasurementData MeasurementData
		{
			get
			{
				if( this.measurementData == null )
				{
					// The stored object must implement ICloneable, and the wrapper is built from a
					// clone of it.
					this.measurementData = PluginMeasurementData.CreateFrom((ICloneable)((ICloneable)this.pluginMeasurementData).Clone());
				}
				return this.measurementData;
			}
		}

		public static void ToNoah(ICloneable measurementData, out object publicData, out object privateData)
		{
			OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

			if( measurementData == null )
			{
				throw new ArgumentNullException("measurementData");
			}

			TImpedanceSession noahSession = new TImpedanceSession();
			// The clone is cast with as, so input that is not an XPort session reaches the
			// conversion as null.
			var xportSession = measurementData.Clone() as BriteMex.Data.Impedance100_2_XPort.TImpedanceSession;
			BriteMex.Data.Impedance100_2_XPort.TImpedanceSession.ToNoah(noahSession, xportSession);
			publicData = noahSession;
			// This version of Noah does not have a private data member
			privateData = null;
		}
		public static IAction ConvertActionFromUnManaged2Managed(LocalModuleServerAction unmanagedAction)
		{
			BinarySerializer serializer = new BinarySerializer();			
			MemoryStream ms = new MemoryStream((byte[])unmanagedAction.PublicData, false);
			ms.Seek(0, SeekOrigin.Begin);
			object sessionData;
			short format = 0;
			short formatExt = 0;
			ushort moduleId = 0;
			// These values are read before deserializing and written back afterwards. ModuleID
			// passes through ushort, so in an unchecked context values outside 0–65535 wrap.
			moduleId = (ushort)unmanagedAction.ModuleID;
			format = unmanagedAction.DataType.Format;
			formatExt = unmanagedAction.DataType.FormatExt;
			try
			{
				sessionData = serializer.Deserialize(ms, typeof(TImpedanceSession));
			}
			catch (Exception)
			{
				ActionData emptyActionData = new ActionData();
				return new ImpedanceAction(emptyActionData, new object());
			}
			// The plug-in works on the XPort session (ToNoah and the print objects take it), as its logic
			// converts a stored session (ImmittanceMeasurement.FromNoah).
			BriteMex.Data.Impedance100_2_XPort.TImpedanceSession xPort = new BriteMex.Data.Impedance100_2_XPort.TImpedanceSession();
			BriteMex.Data.Impedance100_2_XPort.TImpedanceSession.FromNoah(xPort, (TImpedanceSession)sessionData);
			sessionData = xPort;
			unmanagedAction.ModuleID = moduleId;
			unmanagedAction.DataType.Format = format;
			unmanagedAction.DataType.FormatExt = formatExt;
			// A fresh ActionData receives the metadata; unlike the audiogram path, ActionId is not
			// set.
			ActionData managedActionData = new ActionData();
			ConvertActionDataFromUnManaged2Managed(managedActionData, unmanagedAction);
			return new ImpedanceAction(managedActionData, sessionData);
		}

		private static void ConvertActionDataFromUnManaged2Managed(ActionData managedActionData, LocalModuleServerAction unmanagedAction)
		{
			managedActionData.ActionGroup = unmanagedAction.ActionGroup;
			short format = 0;
			short formatExt = 0;
			ushort moduleId = 0;
			moduleId = (ushort)unmanagedAction.ModuleID;
			format = (short)unmanagedAction.DataType.Format;
			formatExt = (short)unmanagedAction.DataType.FormatExt;
			managedActionData.Format = format;
			managedActionData.FormatExt = formatExt;
			// The module id is narrowed to ushort and then widened to int; for example, 70000
			// arrives as 4464.
			managedActionData.ModuleId = (int)moduleId;

			managedActionData.DeviceType = unmanagedAction.DeviceType;
			managedActionData.LastModifiedDate = unmanagedAction.LastModifiedDate;
			managedActionData.Description = unmanagedAction.Description;
		}

		public static void ConvertActionFromManaged2UnManaged(IAction managedAction, LocalModuleServerAction unmanagedAction)
		{
			// Delegates to the base converter, which selects ImpedanceAction.ToNoah by runtime
			// type.
			Action.ConvertActionFromManaged2UnManaged(managedAction, unmanagedAction);
		}
	}
}
