/*
 * The toolbar binds to a MagnificationModule, and setting Document plugs that document into the
 * module.
 */
using DalbeBex.Content.DockWindows.Modules;
using System.Windows.Controls;

namespace DalbeBex.Content.Documents;

public partial class KDocumentToolBar : UserControl
{
	private readonly MagnificationModule _magnificationModule;

	public KDocument Document
	{
		get
		{
			return _magnificationModule.PluggedKDocument;
		}
		set
		{
			_magnificationModule.PluggedKDocument = value;
		}
	}

	public KDocumentToolBar()
	{
		// The data context is assigned before InitializeComponent, so the XAML bindings resolve
		// against the module.
		base.DataContext = (_magnificationModule = new MagnificationModule(null));
		InitializeComponent();
	}
}
