/*
 * Lists the test types the sentence score table setting can select; the setting stores them by
 * member name.
 */
namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinScoreTable
{
    public enum TestType
    {
        QuickSIN = 0,
        LIPread = 1
    }
}
