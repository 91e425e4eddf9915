namespace DalbeBex.Controls.Wizard
{
    /// <summary>
    /// What a WizardPageLink points at.
    /// </summary>
    public enum WizardPageLinkType
    {
        Empty,
        Page,
        Content,
        Name
    }
}
