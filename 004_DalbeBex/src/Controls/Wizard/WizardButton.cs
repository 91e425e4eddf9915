namespace DalbeBex.Controls.Wizard
{
    /// <summary>
    /// The button of the wizard's bottom bar that was clicked. ClearGoBack is the name pages use
    /// for the Clear button when it takes the user back.
    /// </summary>
    public enum WizardButton
    {
        Cancel = 0,
        Back = 1,
        Next = 2,
        End = 3,
        Clear = 4,
        ClearGoBack = Clear
    }
}
