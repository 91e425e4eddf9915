/*
 * Holds bit masks for wizard page elements; HideBackButton is All with the BackButton bit cleared
 * (0xff & ~0x02 = 0xfd).
 */
namespace CSharpClasses.Controls.Wizard
{
    public enum WizardPageElements
    {
        CancelButton = 1, // 0001
        BackButton = 2,   // 0010
        NextButton = 4,   // 0100

        All = 0xff, // 11111111

        HideBackButton = 0xfd // 11111101
        
    }
}
