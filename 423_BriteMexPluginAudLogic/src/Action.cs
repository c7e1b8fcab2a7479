/*
 * Wraps an ActionData and its IPluginMeasurementData as an IAction, rejecting null for either and
 * stamping the given public format onto the action data during construction. Both are exposed only
 * through explicit IAction properties, and DebugString gives the debugger display the action's
 * timestamp.
 */
using System;
using System.Diagnostics;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.Logic
{
	[DebuggerStepThrough]
	[DebuggerDisplay("{DebugString}")]
	sealed class Action : IAction
	{
		readonly ActionData actionData;
		readonly IPluginMeasurementData measurementData;

		public Action(ActionData actionData, IPluginMeasurementData measurementData, Int16 publicFormat)
		{
			if (actionData == null)
			{
				throw new ArgumentNullException("actionData");
			}
			if (measurementData == null)
			{
				throw new ArgumentNullException("measurementData");
			}

			this.actionData = actionData;
			// This sets Format on the passed ActionData itself, so anyone else holding that object
			// sees the new Format too.
			this.actionData.Format = publicFormat;
			this.measurementData = measurementData;
		}

		ActionData IAction.ActionData
		{
			get
			{
				return actionData;
			}
		}

		IPluginMeasurementData IAction.MeasurementData
		{
			get
			{
				return measurementData;
			}
		}

		public string DebugString
		{
			get
			{
				if (actionData == null)
				{
					return "actionData null";
				}
				return "DateTime: " + actionData.ActionId.DateTime;
			}
		}
	}
}
