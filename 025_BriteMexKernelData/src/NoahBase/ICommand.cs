/*
 * Defines the abstract command types that version-neutral code works against, and a factory that
 * loads the concrete command for a chosen version at run time. The caller passes an abstract type.
 * CommandFactory maps it to a same-named class in a version-specific assembly and namespace and
 * constructs it with the given arguments. The caller then calls Execute and reads the result
 * properties that the subclass fills in.
 */
using System;
using System.Reflection;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Data.NoahBase
{
    internal class CommandFactory
    {
        internal static ICommand CreateCommand(NoahMainVersion noahMainVersion, Type type, params object[] args)
        {
            Type icommandType = typeof(ICommand);
            // Only the name part of the base assembly's display name is rewritten, so the version
            // assembly must share its version, culture and key token. For a version value named V
            // and type IGetLcidCommand, the type sought is
            // "BriteMex.Kernel.Data.V.IGetLcidCommand".
            string signature = icommandType.Assembly.FullName.Replace("BriteMex.Kernel.Data.NoahBase", "BriteMex.Kernel.Data." + noahMainVersion.ToString());
            string fullName = icommandType.FullName;
            fullName = fullName.Replace("BriteMex.Kernel.Data.NoahBase", "BriteMex.Kernel.Data." + noahMainVersion.ToString());
            fullName = fullName.Replace(icommandType.Name, type.Name);
            // Assembly.Load throws if the assembly is absent, and GetType returns null for a
            // missing type, which then makes CreateInstance throw.
            Type signatureType = Assembly.Load(signature).GetType(fullName);
            BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance;//Only non static members are possible
            // The flags admit non-public instance constructors, picked to fit args; a created
            // object that is not an ICommand comes back as null.
            return Activator.CreateInstance(signatureType, flags, null, args, null) as ICommand;
        }
    }

    public abstract class ICommand
    {
        internal abstract void Execute();
    }

    internal abstract class IRegisterCommand : ICommand
    {
        #region Public Methods
        internal abstract BriteMex.Kernel.Data.Noah.NoahBinaryAction ActionReturned { get; }
        #endregion

        #region Instance Properties
        internal abstract Launcher Launcher { get; set; }
        internal abstract short ManufacturerId { get; set; }
        internal abstract short ModuleId { get; set; }
        internal abstract NoahInformation NoahInformation { get; }
        #endregion

        #region Property StandAlone
        /// <summary>
        /// Gets or sets <see>true</see> if the current configuration
        /// applies to a standalone module, <see>false</see> otherwise.
        /// </summary>
        internal abstract bool ConnectStandalone { get; set; }
        #endregion
    }

    internal abstract class IGetLcidCommand : ICommand
    {
        #region Instance Properties
        internal abstract int NoahLCID { get; }
        #endregion
    }

    internal abstract class ICurrentUserClientCommand : ICommand
    {
        #region Instance Properties
        internal abstract Actors ReturnedActors { get; }
        #endregion
    }
	
	internal abstract class IGetActionListCommand : ICommand
    {
        #region Static Methods
        internal static bool Between(DateTime dateTime, DateTime fromDate, DateTime toDate)
        {
            // Inclusive at both ends, so a date equal to either bound counts as inside.
            return ((dateTime >= fromDate) && (dateTime <= toDate));
        }
        #endregion 

        #region Instance Properties
        
        internal DateTime FromTime
        {
            get { return fromTime; }
            set { fromTime = value; }
        }

        internal DateTime ToTime
        {
            get { return toTime; }
            set { toTime = value; }
        }

        internal short DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        #endregion

        #region Instance Variables
        /// <summary>
        /// These defaults span the whole DateTime range, so an unset filter lets every date through
        /// Between.
        /// </summary>
        private DateTime fromTime = DateTime.MinValue;
        private DateTime toTime = DateTime.MaxValue;
        private short dataType;
        /// <summary>
        /// Null until a derived command assigns it; NoahMeasurementsReturned only exposes it.
        /// </summary>
        protected internal Noah.NoahBinaryActionCollection actionListReturned;
        #endregion

        #region Returned Values

        internal Noah.NoahBinaryActionCollection NoahMeasurementsReturned
        {
            get { return actionListReturned; }
        }
        #endregion
    }

    internal abstract class GetActionGroupListBaseCommand : ICommand
    {
        #region Constructors
        protected GetActionGroupListBaseCommand()
        {
            // Same full-range defaults as IGetActionListCommand, so an unset filter admits every
            // date.
            FromDate = DateTime.MinValue;
            ToDate = DateTime.MaxValue;
        }
        #endregion

        #region Public Methods
        internal static bool Between(DateTime dateTime, DateTime fromDate, DateTime toDate)
        {
            return ((dateTime >= fromDate) && (dateTime <= toDate));
        }
        #endregion

        #region Instance Properties

        internal DateTime FromDate { get; set; }

        internal DateTime ToDate { get; set; }

        internal DateTime ActionGroup { get; set; }

        #endregion

        #region Returned Values

        protected internal Noah.NoahBinaryActionCollection NoahMeasurementsReturned
        { get; set; }
        #endregion
    }

    public abstract class SelectClientCommand : ICommand
    {
        #region Instance Properties
        public abstract bool Supported { get; }

        /// <summary>
        /// Anyone can read it, but only derived types or this assembly can set it.
        /// </summary>
        public virtual bool Succeeded { get; protected internal set; }
        #endregion
    }
    
}
