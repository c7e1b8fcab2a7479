using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Plugin.Aud.Audiotrail.Interface
{
    /// <summary>The marks of one audiogram session's audit trail, oldest first.</summary>
    public class Trail : ITrail
    {
        private readonly List<ITrailMark> _marks = new List<ITrailMark>();

        public IList<ITrailMark> Marks
        {
            get { return _marks; }
        }
    }

    /// <summary>
    /// The audit trail the audiometry service (423 TrailMarkHandler) writes its marks to: a new
    /// trail on each start of a session, an opened session's trail put before the marks of this one.
    /// A null mark (a change the trail has no mark for) is left out.
    /// </summary>
    [RegisterType(typeof(IAudioTrail))]
    public class AudioTrail : IAudioTrail
    {
        private readonly object _lock = new object();
        private Trail _trail = new Trail();

        public ITrail Trail
        {
            get { return _trail; }
        }

        public void InitializeTrail()
        {
            lock (_lock)
            {
                _trail = new Trail();
            }
        }

        public void LeaveTrailMark(ITrailMark mark)
        {
            if (mark == null)
                return;
            lock (_lock)
            {
                _trail.Marks.Add(mark);
            }
        }

        public void LeaveTrailMarks(IEnumerable<ITrailMark> marks)
        {
            if (marks == null)
                return;
            foreach (var mark in marks)
                LeaveTrailMark(mark);
        }

        public void InsertTrailAtStart(ITrail trail)
        {
            // the trail that is kept already holds its own marks
            if (trail == null || trail.Marks == null || ReferenceEquals(trail, _trail))
                return;
            lock (_lock)
            {
                var opened = trail.Marks.Where(m => m != null).ToList();
                for (int i = 0; i < opened.Count; i++)
                    _trail.Marks.Insert(i, opened[i]);
            }
        }
    }

    /// <summary>
    /// Stores a trail with the session (423 AudioMeasurement, the XML session's TrailContainer): one
    /// element per mark, named by its class, with its values as attributes (invariant culture);
    /// read back into the same mark classes. Elements of mark classes this version does not know
    /// are left out.
    /// </summary>
    [RegisterType(typeof(IAudioTrailConverter))]
    public class AudioTrailConverter : IAudioTrailConverter
    {
        private const string ContainerName = "Trail";

        public XmlElement ToContainer(ITrail trail)
        {
            if (trail == null || trail.Marks == null)
                return null;

            var document = new XmlDocument();
            XmlElement container = document.CreateElement(ContainerName);
            foreach (var mark in trail.Marks.Where(m => m != null).ToList())
            {
                XmlElement element = document.CreateElement(mark.GetType().Name);
                foreach (var property in MarkProperties(mark.GetType()))
                {
                    object value = property.GetValue(mark, null);
                    if (value != null)
                        element.SetAttribute(property.Name, ToText(value));
                }
                container.AppendChild(element);
            }
            return container;
        }

        public ITrail FromContainer(XmlElement container)
        {
            if (container == null)
                return null;

            var trail = new Trail();
            foreach (XmlElement element in container.ChildNodes.OfType<XmlElement>())
            {
                Type type = typeof(ITrailMark).Assembly.GetType(typeof(ITrailMark).Namespace + "." + element.LocalName, false);
                if (type == null || !typeof(ITrailMark).IsAssignableFrom(type) || type.IsAbstract)
                    continue;

                // marks that take their values in the constructor (patient response) are filled like the others
                object mark = type.GetConstructor(Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type)
                    : FormatterServices.GetUninitializedObject(type);
                foreach (var property in MarkProperties(type))
                {
                    XmlAttribute attribute = element.GetAttributeNode(property.Name);
                    if (attribute != null)
                        property.GetSetMethod(true).Invoke(mark, new[] { FromText(attribute.Value, property.PropertyType) });
                }
                trail.Marks.Add((ITrailMark)mark);
            }
            return trail;
        }

        private static IEnumerable<PropertyInfo> MarkProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                       .Where(p => p.CanRead && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0);
        }

        private static string ToText(object value)
        {
            if (value is double)
                return XmlConvert.ToString((double)value);
            if (value is bool)
                return XmlConvert.ToString((bool)value);
            if (value is DateTime)
                return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            if (value is Enum)
                return value.ToString();
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(string text, Type type)
        {
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            if (plain == typeof(double))
                return XmlConvert.ToDouble(text);
            if (plain == typeof(bool))
                return XmlConvert.ToBoolean(text);
            if (plain == typeof(DateTime))
                return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            if (plain.IsEnum)
                return Enum.Parse(plain, text);
            return Convert.ChangeType(text, plain, CultureInfo.InvariantCulture);
        }
    }
}
