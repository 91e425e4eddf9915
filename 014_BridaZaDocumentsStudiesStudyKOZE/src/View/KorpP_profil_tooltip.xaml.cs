/*
 * Fills a tooltip card from an attempt: the identifier and type go to two text blocks, and the
 * description is converted from BBCode into inlines. Two optional comment panels appear only when
 * they have text.
 */
using DalbeBex.Controls;
using BridaZa.Documents.Studies.StudyKOZE.v1.Structure;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.Documents.Studies.StudyKOZE.v1.View
{
    public partial class KorpP_profil_tooltip : UserControl
    {
        public KorpP_profil_tooltip()
        {
            InitializeComponent();
        }

        internal void SetText(KorpAbilityAttempt attempt, string textCommentsToSfere, string textComments)
        {
            ElementId.Text = attempt.Attempt;
            ElementType.Text = attempt.AttemptType;
            // Clearing first stops repeated calls from appending to the previous description.
            Descript.Inlines.Clear();
            BBCode.ConvertBBCodeToInline(Descript.Inlines, attempt.Description);

            // Hiding the parent Border removes the whole panel, and the old text is left as it
            // was. The cast requires each comment block to sit directly inside a Border.
            if (textCommentsToSfere == null || textCommentsToSfere.Length == 0)
            {
                ((Border)CommentsForSfere.Parent).Visibility = Visibility.Collapsed;
            }
            else
            {
                ((Border)CommentsForSfere.Parent).Visibility = Visibility.Visible;
                CommentsForSfere.Text = textCommentsToSfere;
            }

            // This panel stays hidden for one-character text too, so it needs at least two
            // characters to show.
            if (textComments == null || textComments.Length < 2)
            {
                ((Border)Comments.Parent).Visibility = Visibility.Collapsed;
            }
            else
            {
                ((Border)Comments.Parent).Visibility = Visibility.Visible;
                Comments.Text = textComments;
            }
        }

    }
}
