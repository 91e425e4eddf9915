/*
 * Carries the outcome of one rule check: whether it passed, and the message text to show when it
 * did not.
 */
namespace DalbeBex.MVVM.Validator
{
    public struct RuleResult
    {
        public bool IsValid { get; private set; }
        public string? ErrorText { get; private set; }

        public RuleResult(bool isValid, string? errorText)
        {
            this.IsValid = isValid;
            this.ErrorText = errorText;
        }
        public RuleResult(bool isValid)
		{
            this.IsValid = isValid;
            this.ErrorText = null;
		}
    }
}
