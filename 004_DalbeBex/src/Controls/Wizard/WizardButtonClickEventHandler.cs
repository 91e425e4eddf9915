/*
 * Signature for handlers of clicks on the wizard's bottom-bar buttons.
 */
namespace DalbeBex.Controls.Wizard
{
    public delegate void WizardButtonClickEventHandler(object sender, WizardButtonClickEventArgs e);
}
