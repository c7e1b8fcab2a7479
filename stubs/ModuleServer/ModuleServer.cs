// Stand-in for the Noah 3 host's module server (COM): the control interface, its events, and the client/session/action objects it hands out.
namespace ModuleServer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>The events the module-server control raises on its host module.</summary>
    public interface DModuleServerEvents
    {
        void SessionFilterChanged();
        void SessionAdded(int sessionIndex);
        void ActionAdded(int sessionIndex, int actionIndex);
        void ActionRemoved(int sessionIndex, int actionIndex);
        void ActionRestored(int sessionIndex, int actionIndex);
        void ActionUpdated(int sessionIndex, int actionIndex);
        void SessionRemoved(int sessionIndex);
        void LanguageChanged(int lID);
        void ModuleFilterChanged();
        void ProductFilterChanged();
        void UserUpdated();
        void ClientUpdated();
        void ManufacturersUpdated();
        void ActionCategoriesUpdated();
        void ProductAdded();
        void ProductUpdated();
        void ProductRestored();
        void ProductRemoved();
        void ProductPurged();
        void SafeToClose(ref short result, ref short userInformed);
    }

    /// <summary>The module-server control as the hosting module sees it.</summary>
    public interface IModuleServer
    {
        int ModuleAlias { get; set; }
        int VersionMS { get; }
        int VersionLS { get; }
        string CurrentUser { get; }
        IClient CurrentClient { get; }
        Session CurrentSession { get; }
    }

    public interface IClient
    {
        IEnumerable Sessions { get; }
    }

    public interface IDataType
    {
        short Code { get; set; }
        short Format { get; set; }
        short FormatExt { get; set; }
    }

    public interface IAction
    {
        Actions Parent { get; }
        DataType DataType { get; }
        DateTime CreateDate { get; }
        DateTime LastModifiedDate { get; }
        DateTime ActionGroup { get; set; }
        int ModuleID { get; }
        string Description { get; set; }
        short DeviceType { get; set; }
        object PublicData { get; set; }
        object PrivateData { get; set; }
        Actions ReferencedActions { get; }
    }

    /// <summary>The data type coclass interface (532's local action names it).</summary>
    public interface DataType : IDataType
    {
    }

    /// <summary>The module an action belongs to (named by 532's local action).</summary>
    public interface Module
    {
    }

    /// <summary>The products an action refers to (named by 532's local action).</summary>
    public interface Products
    {
    }

    public class DataTypeClass : DataType
    {
        public short Code { get; set; }
        public short Format { get; set; }
        public short FormatExt { get; set; }
    }

    /// <summary>An action of the host's database; its create date is stamped when it is added to a session.</summary>
    public class Action : IAction
    {
        private readonly DataTypeClass dataType = new DataTypeClass();

        public Action()
        {
            ReferencedActions = new Actions();
        }

        public Actions Parent { get; internal set; }
        public DataType DataType { get { return dataType; } }
        public DateTime CreateDate { get; internal set; }
        public DateTime LastModifiedDate { get; internal set; }
        public DateTime ActionGroup { get; set; }
        public int ModuleID { get; internal set; }
        public string Description { get; set; }
        public short DeviceType { get; set; }
        public object PublicData { get; set; }
        public object PrivateData { get; set; }
        public Actions ReferencedActions { get; private set; }
    }

    /// <summary>A one-based list of actions, as the host's collections are.</summary>
    public class Actions : IEnumerable
    {
        private readonly List<Action> items = new List<Action>();

        public int Count { get { return items.Count; } }

        public Action this[int index] { get { return items[index - 1]; } }

        public void Add(Action action)
        {
            if (action.Parent == null)
            {
                action.Parent = this;
                action.CreateDate = action.LastModifiedDate = DateTime.Now;
            }
            items.Add(action);
        }

        public void Remove(int index)
        {
            items.RemoveAt(index - 1);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class Session
    {
        public Session()
        {
            CreateDate = DateTime.Now;
            Actions = new Actions();
        }

        public DateTime CreateDate { get; private set; }
        public Actions Actions { get; private set; }
    }
}
