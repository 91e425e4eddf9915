using System;

namespace DalbeBex.Controls.Wizard
{
    /// <summary>
    /// Buttons of the bottom bar shown on a page, as a bit set.
    /// </summary>
    [Flags]
    public enum WizardPageElements
    {
        None = 0,
        CancelButton = 1,
        BackButton = 2,
        NextButton = 4,
        ClearButton = 8,

        Cancel = CancelButton,
        Back = BackButton,
        Next = NextButton,
        ClearGoBack = ClearButton,
        CancelBackNext = CancelButton | BackButton | NextButton,

        All = 0xff,
        HideBackButton = 0xfd
    }
}
