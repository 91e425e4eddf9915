/*
 * Fills a tooltip from one ability attempt: its id, type and BBCode description, plus two optional
 * comment blocks.
 */
using System.Windows;
using System.Windows.Controls;
using CSharpClasses.Controls;
using BridaZa.DataGov.KORP.Structure;

namespace BridaZa.DataGov.KORP.Elementy.KORP_P {
	public partial class KorpP_profil_tooltip {
		internal void SetText( KorpAbilityAttempt attempt, string textCommentsToSfere, string textComments ) {
			ElementId.Text = attempt.Attempt;
			ElementType.Text = attempt.AttemptType;
			// Cleared first, so repeated SetText calls replace the description instead of
			// appending to it.
			Descript.Inlines.Clear();
			BBCode.ConvertBBCodeToInline(Descript.Inlines, attempt.Description);

			// The parent container is collapsed, which hides whatever else it holds along with the
			// text.
			if ((textCommentsToSfere == null) || (textCommentsToSfere.Length == 0)) {
				((FrameworkElement)CommentsForSfere.Parent).Visibility = System.Windows.Visibility.Collapsed;
			} else {
				((FrameworkElement)CommentsForSfere.Parent).Visibility = System.Windows.Visibility.Visible;
				CommentsForSfere.Text = textCommentsToSfere;
			}

			// Text shorter than 2 characters, for example a single character, is hidden the same
			// way as null.
			if ((textComments == null) || (textComments.Length < 2)) {
				((FrameworkElement)Comments.Parent).Visibility = System.Windows.Visibility.Collapsed;
			} else {
				((FrameworkElement)Comments.Parent).Visibility = System.Windows.Visibility.Visible;
				Comments.Text = textComments;
			}
		}

	}
}
