/*
 * Holds the properties of a ModuleServer action as plain in-memory fields, so COM clients can
 * reach them through the IAction interface. Each property backed by a field returns whatever was
 * last assigned, with no validation or conversion. Until set, it returns the field's default:
 * DateTime.MinValue, null, 0 or false. The action's data type lives in the nested LocalDataType,
 * which keeps its code and format values the same way. The outer class starts with its own
 * LocalDataType instance and replaces it only through the DataType setter.
 */
using System;
using System.Runtime.InteropServices;

namespace BriteMex.Plugin.Immittance.Data
{
	[CLSCompliant(false)]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("95A1472F-C953-4286-9251-1CE74BE90014")]
    public class LocalModuleServerAction : ModuleServer.IAction
    {
        private DateTime _actionGroup;
		private DateTime _createDate;
		private string _description;
		/// <summary>
		/// Stored as a short with no range check, so any value from -32768 to 32767 is kept as
		/// given.
		/// </summary>
		private short _deviceType;
		private bool _hidden;
        /// <summary>
        /// Created when the object is built, so DataType returns a LocalDataType rather than null
        /// until a caller assigns something else.
        /// </summary>
        private LocalDataType _dataType = new LocalDataType();
        private DateTime _lastModifiedDate;
        private int moduleID;
        /// <summary>
        /// Both data fields store the object reference they are given; the setters make no copy, so
        /// later changes to that object show through the getter.
        /// </summary>
        private object _privateData;
        private object _publicData;
        private string _userInitials;

        public DateTime ActionGroup
        {
            set { this._actionGroup = value; }
            get { return this._actionGroup; }
        }


		public void ConvertData(short ToFormat, out ModuleServer.Action pVal)
        {
            throw new Exception("The method or operation is not implemented.");
        }

		public ModuleServer.Action Copy()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public DateTime CreateDate
        {
            get { return this._createDate; }
            set { this._createDate = value; }
        }

        public ModuleServer.DataType DataType
        {
            get { return this._dataType; }
            // The cast requires the incoming value to be a LocalDataType or null. Any other
            // ModuleServer.DataType implementation makes the setter throw InvalidCastException
            // before the assignment, so the previous data type stays in place.
            set { this._dataType = (LocalModuleServerAction.LocalDataType)value; }
        }

        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        public short DeviceType
        {
            get { return this._deviceType; }
            set { this._deviceType = value; }
        }

        public bool Hidden
        {
            get { return this._hidden; }
            set { this._hidden = value; }
        }

        public int ID
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public int Index
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public DateTime LastModifiedDate
        {
            get { return this._lastModifiedDate; }
            set { this._lastModifiedDate = value; }
        }

        public ModuleServer.Module Module
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public int ModuleID
        {
            get { return this.moduleID; }
            set { this.moduleID = value; }
        }

        public ModuleServer.Actions Parent
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public object PrivateData
        {
            get { return this._privateData; }
            set { this._privateData = value; }
        }

        public object PublicData
        {
            get { return this._publicData; }
            set { this._publicData = value; }
        }

        public ModuleServer.Actions ReferencedActions
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public ModuleServer.Products ReferencedProducts
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public string UserInitials
        {
            get { return this._userInitials; }
            set { this._userInitials = value; }
        }

        public void ValidateData()
        {
            throw new Exception("The method or operation is not implemented.");
        }


        /// <summary>
        /// Implements both DataType and IDataType, so an instance can be returned by the outer
        /// DataType getter and accepted back by its setter's cast.
        /// </summary>
        public class LocalDataType : ModuleServer.DataType, ModuleServer.IDataType
        {
            /// <summary>
            /// Code, Format and FormatExt are independent shorts with no checks between them;
            /// setting one never changes the others.
            /// </summary>
            private short _code;
            private short _format;
            private short _formatExt;

            public short Code
            {
                get { return this._code; }
                set { this._code = value; }
            }

            public ModuleServer.DataType Copy()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public short Format
            {
                get { return this._format; }
                set { this._format = value; }
            }

            public short FormatExt
            {
                get { return this._formatExt; }
                set { this._formatExt = value; }
            }

            public int Index
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public object Parent
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public void Set(ModuleServer.DataType pDataType)
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
    }
}
