/*
 * Numbers the four wizard buttons from 0 to 3, one value for each button.
 */
namespace CSharpClasses.Controls.Wizard
{
    public enum WizardButton
    {
        Cancel = 0,
        Back = 1,
        Next = 2,
        End = 3
    }
}
