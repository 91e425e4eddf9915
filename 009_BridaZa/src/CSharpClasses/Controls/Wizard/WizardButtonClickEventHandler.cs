/*
 * Declares the handler signature for wizard button clicks, with WizardButtonClickEventArgs as the
 * event data.
 */
namespace CSharpClasses.Controls.Wizard
{
    public delegate void WizardButtonClickEventHandler(object sender, WizardButtonClickEventArgs e);
}
