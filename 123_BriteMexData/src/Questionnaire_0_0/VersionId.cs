namespace BriteMex.Data.Questionnaire_0_0
{
    /// <summary>
    /// Values are stored as raw ints in both forms, so existing numbers must keep their meaning.
    /// </summary>
    public enum VersionId {
         Unknown = -1,
         Tinnitus_Thi_1_0 = 0,
         Tinnitus_Tfi_1_0 = 1,
         Tinnitus_Ths_1_0 = 2,
         Tinnitus_Cte_1_0 = 3
     }
}
