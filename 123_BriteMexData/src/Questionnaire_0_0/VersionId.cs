/*
 * Names the questionnaire kinds a stored version number can hold; the later members are aliases of
 * the same four values, so converting a value to text may give an alias name.
 */
namespace BriteMex.Data.Questionnaire_0_0
{
    public enum VersionId {
         /// <summary>
         /// Numbers that no member defines read back as this value.
         /// </summary>
         Unknown = -1,
         Tinnitus_Thi_1_0 = 0,
         Tinnitus_Tfi_1_0 = 1,
         Tinnitus_Ths_1_0 = 2,
         Tinnitus_Cte_1_0 = 3,
         // names the questionnaire plug-in and forms use
         NotDefined = Unknown,
         UnknownVersionId = Unknown,
         THIQuestionnaire = Tinnitus_Thi_1_0,
         TinnitusTHI = Tinnitus_Thi_1_0,
         TFIQuestionnaire = Tinnitus_Tfi_1_0,
         TinnitusTFI = Tinnitus_Tfi_1_0,
         THSQuestionnaire = Tinnitus_Ths_1_0,
         TinnitusTHS = Tinnitus_Ths_1_0,
         CTEQuestionnaire = Tinnitus_Cte_1_0,
         TinnitusCTE = Tinnitus_Cte_1_0,
         TinnitusCleanOutFinal = Tinnitus_Cte_1_0
     }
}
