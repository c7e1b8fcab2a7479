/*
 * Represents an audiogram action. ToNoah hands the measurement object to the Noah side unchanged.
 * ConvertActionFromUnManaged2Managed rebuilds an action by deserializing PublicData as an audio
 * session and copying the unmanaged metadata into a new ActionData. The managed-to-unmanaged
 * direction is left to the base converter.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.Impedance100_2;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Utility;
using System;
using System.IO;
using System.Reflection;

namespace BriteMex.Plugin.Immittance.Data
{
	[CLSCompliant(false)]
	public class AudiogramAction : Action
	{
		public AudiogramAction
			(
			ActionData actionData
			, object pluginMeasurementData
			)	
			: base(actionData, pluginMeasurementData)
		{		
		}

		public AudiogramAction() { }

		public static void ToNoah(ICloneable measurementData, out object publicData, out object privateData)
		{
			OdsTrace.Instance.WriteVerbose(MethodBase.GetCurrentMethod().Name);

			if( measurementData == null )
			{
				throw new ArgumentNullException("measurementData");
			}

			// The same object reference, not a clone, becomes publicData.
			publicData = measurementData;
			// This version of Noah does not have a private data member
			privateData = null;
		}

		public override IPluginMeasurementData MeasurementData
		{
			get
			{
				// Wraps a clone rather than the stored object, and caches the wrapper so later
				// reads return the same instance.
				if( this.measurementData == null )
				{
					ICloneable cloneable = (ICloneable)(this.pluginMeasurementData as ICloneable).Clone();
					this.measurementData = PluginMeasurementData.CreateFrom(cloneable);
					return this.measurementData;
				}
				else
					return this.measurementData;
			}
		}
		public static IAction ConvertActionFromUnManaged2Managed(LocalModuleServerAction unmanagedAction)
		{
			BinarySerializer serializer = new BinarySerializer();			
			// PublicData must be a byte array, which is read through a read-only stream.
			MemoryStream ms = new MemoryStream((byte[])unmanagedAction.PublicData, false);
			ms.Seek(0, SeekOrigin.Begin);
			object sessionData;
			short format = 0;
			short formatExt = 0;
			ushort moduleId = 0;
			// ModuleID passes through ushort and is written back below, so in an unchecked context
			// a value outside 0–65535 wraps; for example, 70000 becomes 4464.
			moduleId = (ushort)unmanagedAction.ModuleID;
			format = unmanagedAction.DataType.Format;
			formatExt = unmanagedAction.DataType.FormatExt;
			try
			{
				sessionData = serializer.Deserialize(ms, typeof(BriteMex.Data.Audiogram.Aud200_2.TAudioSession));
			}
			catch (Exception)
			{
				ActionData emptyActionData = new ActionData();
				return new AudiogramAction(emptyActionData, new object());
			}
			unmanagedAction.ModuleID = moduleId;
			unmanagedAction.DataType.Format = format;
			unmanagedAction.DataType.FormatExt = formatExt;
			ActionData managedActionData = new ActionData();
			ConvertActionDataFromUnManaged2Managed(managedActionData, unmanagedAction);
			return new AudiogramAction(managedActionData, sessionData);
		}

		private static void ConvertActionDataFromUnManaged2Managed(ActionData managedActionData, LocalModuleServerAction unmanagedAction)
		{
			managedActionData.ActionGroup = unmanagedAction.ActionGroup;
			short format = 0;
			short formatExt = 0;
			int moduleId = 0;
			moduleId = unmanagedAction.ModuleID;
			format = (short)unmanagedAction.DataType.Format;
			formatExt = (short)unmanagedAction.DataType.FormatExt;
			managedActionData.Format = format;
			managedActionData.FormatExt = formatExt;
			managedActionData.ModuleId = moduleId;
			managedActionData.DeviceType = unmanagedAction.DeviceType;
			managedActionData.LastModifiedDate = unmanagedAction.LastModifiedDate;
			managedActionData.Description = unmanagedAction.Description;

			// ActionId is changed on a local and stored back. Its DateTime takes LastModifiedDate,
			// so a later managed-to-unmanaged pass writes that date as CreateDate.
			ActionId actionId = managedActionData.ActionId;
			actionId.DateTime = unmanagedAction.LastModifiedDate;
			managedActionData.ActionId = actionId;
		}

		public static void ConvertActionFromManaged2UnManaged(IAction managedAction, LocalModuleServerAction unmanagedAction)
		{
			// Same behaviour as the base converter, which picks AudiogramAction.ToNoah by the
			// action's runtime type.
			Action.ConvertActionFromManaged2UnManaged(managedAction, unmanagedAction);
		}
	}
}
