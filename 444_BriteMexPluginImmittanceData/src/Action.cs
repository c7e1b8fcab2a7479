/*
 * Converts plug-in actions between managed ActionData and LocalModuleServerAction. The abstract
 * base holds an action's metadata and its raw measurement object, and subclasses expose that
 * object through MeasurementData. The static converter serializes the measurement object into the
 * unmanaged action's PublicData bytes, then copies the metadata fields.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Utility;
using System;
using System.IO;

namespace BriteMex.Plugin.Immittance.Data
{
	[CLSCompliant(false)]
	public abstract class Action : IAction
	{
		#region Fields

		[CLSCompliant(false)]
		protected ActionData actionData;
		protected IPluginMeasurementData measurementData;
		protected object pluginMeasurementData;
		
		#endregion

		#region Constructors

		public Action(ActionData actionData, object pluginMeasurementData)
		{
			this.actionData = actionData;
			// A PluginMeasurementData wrapper is unwrapped to its Cloneable, so
			// pluginMeasurementData holds the raw object that subclasses later clone; any other
			// object, including null, is stored as given.
			PluginMeasurementData pmd = pluginMeasurementData as PluginMeasurementData;
			object o = (pmd == null) ? pluginMeasurementData : pmd.Cloneable;
			this.pluginMeasurementData = o; 
		}

		public Action() { }
		#endregion

		#region Methods	
		/// <summary>
		/// The hash depends only on the ActionId, so two actions with the same id give the same
		/// value.
		/// </summary>
		public int GetHashCode()
		{
			return actionData.ActionId.GetHashCode();
		}
		#endregion

		#region Accessor Methods

		public ActionData ActionData
		{
			get { return this.actionData; }
		}

		virtual public IPluginMeasurementData MeasurementData
		{			
			// The base has no measurement data; AudiogramAction and ImpedanceAction override this
			// getter.
			get{ throw new NotImplementedException(); }
		}

		#endregion

		#region Convert Methods

		[CLSCompliant(false)]
		public static void ConvertActionFromManaged2UnManaged(IAction managedAction, LocalModuleServerAction unmanagedAction)
		{
			if (managedAction == null) return;
			object publicData = new object();
			object privateData = new object();
			// Only the two known action types fill publicData. For any other type the plain object
			// created above is serialized, and privateData is never used.
			if (managedAction is AudiogramAction)
			{
				AudiogramAction.ToNoah(managedAction.MeasurementData, out publicData, out privateData);
			}
			else if (managedAction is ImpedanceAction)
			{
				ImpedanceAction.ToNoah(managedAction.MeasurementData, out publicData, out privateData);
			}
			BinarySerializer serializer = new BinarySerializer();			
			// The whole serialized stream is copied into a byte array, which becomes PublicData
			// before the metadata is copied.
			Stream serializedDataStream = new MemoryStream();
			serializer.Serialize(serializedDataStream, publicData);
			byte[] tempBuffer = new byte[serializedDataStream.Length];
			serializedDataStream.Position = 0;
			serializedDataStream.Read(tempBuffer, 0, (int)serializedDataStream.Length);
			unmanagedAction.PublicData = (object)tempBuffer;
			ConvertActionDataFromManaged2UnManaged(managedAction.ActionData, unmanagedAction);
		}

		[CLSCompliant(false)]
		public static void ConvertActionDataFromManaged2UnManaged(ActionData managedActionData, LocalModuleServerAction unmanagedAction)
		{
			unmanagedAction.ActionGroup = managedActionData.ActionGroup;
			// CreateDate is taken from the ActionId's timestamp.
			unmanagedAction.CreateDate = managedActionData.ActionId.DateTime;
			int moduleId;

			short format = managedActionData.Format;
			short formatExt = managedActionData.FormatExt;
			moduleId = managedActionData.ModuleId;
			unmanagedAction.ModuleID = moduleId;
			unmanagedAction.DataType.Format = format;
			unmanagedAction.DataType.FormatExt = formatExt;

			unmanagedAction.Description = managedActionData.Description;
			unmanagedAction.DeviceType = managedActionData.DeviceType;
			unmanagedAction.LastModifiedDate = managedActionData.LastModifiedDate;
		}
		
		#endregion
	}
}
