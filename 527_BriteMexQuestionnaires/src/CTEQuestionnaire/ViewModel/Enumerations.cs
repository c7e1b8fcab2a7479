/*
 * Answer options for a patient questionnaire; every enum keeps 0 for the unanswered or undefined
 * case, so a default value means no choice.
 */
namespace BriteMex.Questionnaires.CTEQuestionnaire.ViewModel {

public enum DoesThePatientHaveTinnitus
{
	NoAnswer = 0,
	Yes = 1,
	No = 2
}

public enum EvaluationResult {
	NoEvaluation = 0,
	Cured = 1,
	MuchBetter = 2,
	Better = 3,
	NoImprovement = 4,
	/// <summary>
	/// FirstVisit is not part of the improvement scale that runs from Cured (1) to NoImprovement
	/// (4).
	/// </summary>
	FirstVisit = 5
}

public enum BinauralStatus
{
	Undefined = 0,
	Right = 1,
	Left = 2,
	Both = 3,
	Skull = 4,
	Other = 5
}

public enum Hand
{
	Undefined = 0,
	Right = 1,
	Left = 2
}

public enum Ear {
	Undefined = 0,
	Right = 1,
	Left = 2
}
}
