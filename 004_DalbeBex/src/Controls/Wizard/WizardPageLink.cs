/*
 * Holds one link target in a single field (a WizardPage, a content element or a page name) and
 * reports which kind it is by testing the stored object's runtime type. Each typed getter returns
 * null for the other kinds.
 */
using System;
using System.Windows;

namespace DalbeBex.Controls.Wizard
{
  public struct WizardPageLink
  {
    private readonly object _link;

    public WizardPage Page { get { return _link as WizardPage; } }
    public FrameworkElement Content { get { return _link as FrameworkElement; } }
    public string Name { get { return _link as string; } }
    /// <summary>
    /// The default struct value, or any constructor given null, is Empty.
    /// </summary>
    public bool IsEmpty { get { return _link == null; } }
    public WizardPageLinkType Type
    {
      get
      {
        if (_link == null)
          return WizardPageLinkType.Empty;
        else if (_link is WizardPage)
          return WizardPageLinkType.Page;
        else if (_link is FrameworkElement)
          return WizardPageLinkType.Content;
        else
          return WizardPageLinkType.Name;
      }
    }

    public WizardPageLink(WizardPage wp)
    {
      this._link = wp;
    }

    public WizardPageLink(FrameworkElement content)
    {
      this._link = content;
    }

    public WizardPageLink(string name)
    {
      this._link = name;
    }

  }
}
