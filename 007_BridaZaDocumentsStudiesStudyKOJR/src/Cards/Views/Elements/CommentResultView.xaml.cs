/*
 * Stores the given Region before InitializeComponent runs, so the value is already set when the
 * markup loads.
 */
using DalbeBex.Content.Documents;
using DalbeBex.Controls;
using BridaZa.Documents.Studies.StudyKOJR.Schema;
using System.Windows.Controls;

namespace BridaZa.Documents.Studies.StudyKOJR.Cards.Views.Elements;
/// <summary>
/// Logika interakcji dla klasy CommentResultView.xaml
/// </summary>
public partial class CommentResultView : UserControl
{
	public Region Region { get; set; }

	public CommentResultView(Region region)
	{
		this.Region = region;

		// Must stay after the Region assignment, so anything the markup reads from Region sees the
		// passed value.
		InitializeComponent();
	}
}
