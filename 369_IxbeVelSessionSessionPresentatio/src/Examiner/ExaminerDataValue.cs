/*
 * Names three examiner data fields, numbered 0 to 2 in declaration order.
 */
namespace IxbeVel.Session.SessionPresentation.DataFields.Examiner
{
    public enum ExaminerDataValue
    {
        Initials,
        Name,
        Fullname,
    }
}
