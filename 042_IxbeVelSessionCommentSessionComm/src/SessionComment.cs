/*
 * Holds a single comment string as a data contract; only the constructor or deserialization sets
 * its value.
 */
using System.Runtime.Serialization;

namespace IxbeVel.SessionComment.SessionCommentModel.Interface
{
    [DataContract]
    public class SessionComment
    {
        [DataMember]
        public string Comment { get; private set; }

        public SessionComment(string comment)
        {
            Comment = comment;
        }
    }
}
