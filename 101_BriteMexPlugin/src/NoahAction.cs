using System.Xml.Serialization;
using IxbeVel.MeasurementMetaData.Interface;
using System;
using BriteMex.LowLevelUtility;
using ActionData = IxbeVel.MeasurementMetaData.Interface.ActionData;

namespace BriteMex.Plugin
{
    /// <summary> The SessionAction contains all relevant action information: test, session, meta and subject </summary>
    [Serializable]
    [XmlType("Action")]
    public class NoahAction : IAction
    {
        /// <summary> Max length of public data </summary>
        public const Int32 PublicDataMaxLength = 65536;

        /// <summary> Max length of private data </summary>
        public const Int32 PrivateDataMaxLength = 8192;

        /// <summary>
        /// Serializable action record. XmlType names it "Action" in XML, and both payloads are
        /// untyped object references supplied by the caller.
        /// </summary>
        private Object _publicData;
        private Object _privateData;

        /// <summary>An action without private data.</summary>
        public NoahAction( ActionData actionData, Object publicData )
            : this( actionData, publicData, null )
        {
        }

        /// <summary> Constructs a SessionAction with the specified data </summary>
        /// <param name="actionData"> The action information of this action </param>
        /// <param name="publicData"> The public data </param>
        /// <param name="privateData"> The private data </param>
        public NoahAction( ActionData actionData, Object publicData, Object privateData )
        {
            PublicData = publicData;
            PrivateData = privateData;
            // The order of these assignments has no effect, because none of the setters reads
            // another property.
            ActionData = actionData;
        }

        /// <summary> The public data in the action. Only this data is saved for Action data in sessions. </summary>
        public object PublicData
        {
            get { return _publicData; }
            set
            {
                _publicData = value;
            }
        }

        /// <summary> The private data in the action. Only this data is not saved for Action data in sessions. </summary>
        public object PrivateData
        {
            get { return _privateData; }
            set
            {
                _privateData = value;
            }
        }

        /// <summary>
        /// Gets the action information and data.
        /// </summary>
        /// <value>
        /// The action data.
        /// </value>
        public ActionData ActionData { get; set;}

        /// <summary>
        /// The measurement data referenced by the action information
        /// </summary>
        [XmlIgnore] // Ignored by serialization. When it is wrongly deserialized we do not want the boomerang effect with a regular action to occur
        public IPluginMeasurementData MeasurementData
        { get { throw new NotSupportedException("Measurement data has been removed from action. Meta data is now handled seperately"); } }

        /// <summary>
        /// Returns the action id. 
        /// </summary>
        /// <returns>Returns action info</returns>
        public override string ToString()
        {
            // When ActionData is missing, the fixed text below is returned instead of throwing, so
            // an incomplete action can still be logged.
            if(ActionData != null)
                return ActionData.ActionId.ToString();

            return "No Identifier";
        }
    }

    /// <summary>
    /// Data structure for Action data
    /// </summary>
    public class Action : IAction
    {
        /// <summary>
        /// Plain holder for the pair. Both values are fixed at construction, and either may be
        /// null.
        /// </summary>
        private readonly ActionData actionData;
        private readonly IPluginMeasurementData measurementData;
        /// <summary>
        /// Initialises a new instance of the <see cref="Action"/> class.
        /// </summary>
        /// <param name="actionData">The action data.</param>
        /// <param name="measurementData">The measurement data.</param>
        public Action(ActionData actionData, IPluginMeasurementData measurementData)
        {
            this.actionData = actionData;
            this.measurementData = measurementData;
        }

        /// <summary>
        /// These members are implemented explicitly, so they are reachable only through an IAction
        /// reference, not through an Action variable.
        /// </summary>
        ActionData IAction.ActionData
        {
            get { return actionData; }
        }

        /// <summary>
        /// Returns the instance given to the constructor. NoahAction's MeasurementData getter, by
        /// contrast, always throws NotSupportedException.
        /// </summary>
        IPluginMeasurementData IAction.MeasurementData
        {
            get
            {
                return measurementData;
            }
        }
    }
}
