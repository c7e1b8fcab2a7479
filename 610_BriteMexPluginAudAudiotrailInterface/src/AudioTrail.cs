using System.Collections.Generic;
using System.Xml;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Plugin.Aud.Audiotrail.Interface
{
    /// <summary>One entry of the audit trail of an audiogram session.</summary>
    public interface ITrailMark
    {
    }

    /// <summary>The marks of one audiogram session's audit trail, oldest first.</summary>
    public interface ITrail
    {
        IList<ITrailMark> Marks { get; }
    }

    /// <summary>The audit trail that the audiometry logic writes its marks to (one per resolve: each
    /// audiometry service keeps its own).</summary>
    public interface IAudioTrail : IDependency
    {
        ITrail Trail { get; }
        void InitializeTrail();
        void LeaveTrailMark(ITrailMark mark);
        void LeaveTrailMarks(IEnumerable<ITrailMark> marks);
        void InsertTrailAtStart(ITrail trail);
    }

    /// <summary>Converts a trail to and from the element it is stored in with the session.</summary>
    public interface IAudioTrailConverter : IGlobalSingletonDependency
    {
        ITrail FromContainer(XmlElement container);
        XmlElement ToContainer(ITrail trail);
    }
}
