// Stand-in for the Noah 4 host's module API: the host's object collections, actions, sessions and patients.
namespace Himsa.Noah.Modules
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>A zero-based list of host objects.</summary>
    public class NoahObjectCollection<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        public int Count { get { return items.Count; } }

        public T this[int index] { get { return items[index]; } }

        public void Add(T item)
        {
            items.Add(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Sessions : NoahObjectCollection<Session>
    {
    }

    /// <summary>The actions of one session; an added action gets its id, create date and writing module from the host.</summary>
    public class Actions : NoahObjectCollection<Action>
    {
        /// <summary>The module connected to the session (manufacturer id high word, module id low word).</summary>
        internal int ModuleId { get; set; }

        public new void Add(Action action)
        {
            action.ModuleId = ModuleId;
            action.Stored();
            base.Add(action);
        }
    }

    public class DataType
    {
        public short Code { get; set; }
        public short Format { get; set; }
        public short FormatExt { get; set; }
    }

    public enum FastViewDataFormat
    {
        Bmp,
    }

    public class FastView
    {
        public FastViewDataFormat Format { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>One measurement stored in the host's database.</summary>
    public class Action
    {
        private static int lastId;
        private byte[] publicData;
        private byte[] privateData;

        public Action()
        {
            DataType = new DataType();
        }

        public int Id { get; private set; }
        public DateTime CreateDate { get; private set; }
        public DateTime LastModifiedDate { get; private set; }
        public int ModuleId { get; set; }
        public DataType DataType { get; set; }
        public DateTime ActionGroup { get; set; }
        public short DeviceType { get; set; }
        public string Description { get; set; }
        public int[] ReferencedActions { get; set; }
        public FastView FastView { get; private set; }

        internal void Stored()
        {
            Id = System.Threading.Interlocked.Increment(ref lastId);
            CreateDate = LastModifiedDate = DateTime.Now;
        }

        public byte[] GetPublicData() { return publicData; }
        public byte[] GetPrivateData() { return privateData; }

        public void SetPublicData(byte[] data)
        {
            publicData = data;
            LastModifiedDate = DateTime.Now;
        }

        public void SetPrivateData(byte[] data)
        {
            privateData = data;
            LastModifiedDate = DateTime.Now;
        }

        public void SetFastView(FastView fastView)
        {
            FastView = fastView;
        }

        /// <summary>
        /// Converting stored data to an older format is done by the module that wrote it; this host
        /// holds no converters.
        /// </summary>
        public Action ConvertData(short format)
        {
            throw new NotSupportedException(string.Format("No converter for data type {0} format {1} to {2}", DataType.Code, DataType.Format, format));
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

    /// <summary>A patient record of the host's database.</summary>
    public class Patient
    {
        public Patient()
        {
            Sessions = new Sessions();
        }

        public Sessions Sessions { get; private set; }
        public string Number { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public DateTime BirthDate { get; set; }
        public int Gender { get; set; }
        public string SSNumber { get; set; }
        public string Insurance1 { get; set; }
        public string Insurance2 { get; set; }
        public string Physician { get; set; }
        public string Title { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Country { get; set; }
        public string HomeTelephone { get; set; }
        public string WorkTelephone { get; set; }
        public string MobileTelephone { get; set; }
        public string Email { get; set; }
        public string Salutation { get; set; }
        public string Referral { get; set; }
        public DateTime CreateDate { get; set; }
        public string CreatedBy { get; set; }
        public string Other1 { get; set; }
        public string Other2 { get; set; }
        public int Active { get; set; }
    }

    public class User
    {
        public string Initials { get; set; }
        public string Name { get; set; }
    }

    public class Module
    {
        public int ModuleId { get; set; }
        public string Name { get; set; }
        public List<DataType> CanShow { get; set; }
    }
}
