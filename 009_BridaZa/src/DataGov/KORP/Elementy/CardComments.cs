/*
 * A comments box with a title, used on a card. The Orientation dependency property puts the
 * SferaUwagi text box either to the right of the title cell or below it. BindUwagiText ties the
 * box's text to one column of any source object. GetSekcja wraps uwagiBorder in a KSekcja. That
 * section can either redraw its border as its page position changes or drop its margin.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CSharpClasses.Controls;
using DalbeBex.Content.Documents;

namespace BridaZa.Documents.Views.Cards.Elements
{
    /// <summary>
    /// Interaction logic for CardComments.xaml
    /// </summary>
    public partial class CardComments : UserControl
    {
        public CardComments()
        {
            InitializeComponent();
            // A dependency property's registered default never fires its change callback. The
            // handler is called here by hand so the Vertical layout is applied from the start. The
            // handler only reads NewValue, so a null old value is harmless.
            OnOrientationChanged(this, new DependencyPropertyChangedEventArgs(OrientationProperty, null, Orientation.Vertical));
        }

        /// <summary>
        /// Value and Title read and write the named text elements directly, with no dependency
        /// property behind them.
        /// </summary>
        public string Value { get { return SferaUwagi.Text; } set { SferaUwagi.Text = value; } }
        public string Title { get { return _title.Text; } set { this._title.Text = value; } }
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(CardComments), new PropertyMetadata(Orientation.Vertical, OnOrientationChanged));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("SferaUwagi", typeof(string), typeof(CardComments), new PropertyMetadata());

        private static void OnOrientationChanged(DependencyObject obj, DependencyPropertyChangedEventArgs arg)
        {
            CardComments instance = obj as CardComments;
            // This skips notifications for other properties and objects that are not a
            // CardComments. The call from the constructor passes this test.
            if (arg.Property != OrientationProperty || instance == null)
                return;
            // Horizontal puts the text box at column 1, row 0, beside the title. Any other value
            // puts it at column 0, row 1, below the title.
            if ((Orientation)arg.NewValue == Orientation.Horizontal)
            {
                Grid.SetColumn(instance.SferaUwagi, 1);
                Grid.SetRow(instance.SferaUwagi, 0);
            }
            else
            {
                Grid.SetColumn(instance.SferaUwagi, 0);
                Grid.SetRow(instance.SferaUwagi, 1);
            }
        }

        /// <summary>
        /// Each call creates a new section around the same uwagiBorder. With autoTopBorder set,
        /// each call also attaches a new handler.
        /// </summary>
        public KSekcja GetSekcja(bool autoTopBorder = false)
        {
            KSekcja aSek = new KSekcja(uwagiBorder, true);
            aSek.OptionsStarHeight = 1;
            aSek.OptionsAutoTopMargin = 5;
            if (autoTopBorder)
            {

                aSek.PagePositionChangedEvent += (sender, positionInfo) =>
                {
                    if (positionInfo.FirstOnPage)
                    {
                        ((Border)sender.ControlElement).BorderThickness = new Thickness(2);
                    }
                    else
                    {
                        // The lambda reads OptionsAutoTopMargin when the event fires, not when it
                        // is attached. A margin set to 0 later gives a border with no top edge.
                        if (aSek.OptionsAutoTopMargin > 0)
                        {
                            ((Border)sender.ControlElement).BorderThickness = new Thickness(2, 2, 2, 2);
                        }
                        else
                        {
                            ((Border)sender.ControlElement).BorderThickness = new Thickness(2, 0, 2, 2);
                        }
                    }
                };
            }
            else
            {
                aSek.ControlElement.Margin = new Thickness(0);
            }
            return aSek;
        }

        public void BindUwagiText(object dataContent, string path_dbColumn)
        {
            Binding bind = new Binding
            {
                Source = dataContent,
                Path = new System.Windows.PropertyPath(path_dbColumn)
            };
            // The binding has an explicit Source, so it does not depend on the control's
            // DataContext. It uses TextBox.Text's default mode.
            SferaUwagi.SetBinding(TextBox.TextProperty, bind);
        }
    }
}
