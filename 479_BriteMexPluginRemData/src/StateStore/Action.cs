/*
 * Action carries an action's metadata record together with the measurement data it belongs to, as
 * the plugin's IAction. Both are given to the constructor and can be swapped later through their
 * properties.
 */
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.LowLevelUtility;
using System;
using ActionData = IxbeVel.MeasurementMetaData.Interface.ActionData;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
	public class Action : Plugin.IAction
	{
		private ActionData actionData;
		private IPluginMeasurementData measurementData;
		/// <summary>
		/// Starts false; callers set it directly.
		/// </summary>
		public bool EditAllowed;

		public Action (ActionData actionData, IPluginMeasurementData measurementData)
		{
			this.actionData = actionData;
			this.measurementData = measurementData;
		}

		public ActionData ActionData
		{
			get { return actionData; }
			set { actionData = value; }
		}

		public IPluginMeasurementData MeasurementData
		{
			get { return measurementData; }
			set { measurementData = value; }
		}
	}
}
