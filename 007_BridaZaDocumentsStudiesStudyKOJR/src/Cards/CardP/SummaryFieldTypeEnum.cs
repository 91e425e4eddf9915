/*
 * Names summary field kinds; FunctionalDificiencies is an alias of CorrectRegions, so the two
 * share value 0 and compare equal.
 */
namespace BridaZa.Documents.Studies.StudyKOJR.Cards.CardP
{
  public enum SummaryFieldTypeEnum
  {
    CorrectRegions,
    FunctionalDificiencies = CorrectRegions,
    IncorrectRegions,
    IncorrectRegionsWithCorrectBehaviors
  }
}
