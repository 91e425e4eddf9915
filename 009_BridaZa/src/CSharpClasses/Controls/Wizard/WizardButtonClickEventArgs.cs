/*
 * Carries the wizard button that was clicked, plus a Handled flag that a handler can set for the
 * code that raised the event.
 */
using System;
using System.Windows;

namespace CSharpClasses.Controls.Wizard
{
    public class WizardButtonClickEventArgs:EventArgs
    {
        public WizardButton ButtonClicked;
        public bool Handled;

        public WizardButtonClickEventArgs(WizardButton buttonClicked)
        {
            this.ButtonClicked = buttonClicked;
        }
    }
}
