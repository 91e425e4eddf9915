/*
 * A Button standing for one tab of a TabsList; its content is a grid with the caption TextBlock in
 * a star column and, only when the owner is horizontal at construction, a close button in a second
 * column styled by the "StyleTabButton.Cancel" resource. Caption reads and writes that TextBlock,
 * IsBlinking reports each real change to the owner, and TabObject carries any object that the tab
 * event arguments pass on.
 */
using DalbeBex.Controls.Visual.TreeHelper;
using System.Windows;
using System.Windows.Controls;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Reprezentuje karte w klasie <see cref="TabsList"/>.
    /// </summary>
    public class TabsListTab : Button
    {
        /// <summary>
        /// Właściciel karty.
        /// </summary>
        internal readonly TabsList Owner;
        private bool isBlinking;
        private TextBlock contentText;
        /// <summary>
        /// Obiekt karty.
        /// </summary>
        public object TabObject;

        /// <summary>
        /// Element zamykania okna.
        /// </summary>
        public Button ContentButtonClose { get; private set; }

        /// <summary>
        /// Internal, so tabs are created from TabsList code; the owner must not be null because its
        /// Orientation is read here, and only once, so a later orientation change does not add or
        /// remove the close button.
        /// </summary>
        internal TabsListTab(TabsList owner)
        {
            Owner = owner;
            Mode = TabsListTabMode.Select;
            var grid = new Grid();

            var colDef = new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) };
            grid.ColumnDefinitions.Add(colDef);

            contentText = new TextBlock();
            Grid.SetColumn(contentText, 0);
            grid.Children.Add(contentText);

            // For other orientations ContentButtonClose stays null, so callers must check it
            // before use.
            if (Owner.Orientation == Orientation.Horizontal)
            {
                colDef = new ColumnDefinition();
                grid.ColumnDefinitions.Add(colDef);

                this.ContentButtonClose = new Button();
                // A resource reference finds the style by key in the surrounding resources and
                // follows later changes to that resource.
                this.ContentButtonClose.SetResourceReference(FrameworkElement.StyleProperty, "StyleTabButton.Cancel");
                Grid.SetColumn(ContentButtonClose, 1);
                grid.Children.Add(ContentButtonClose);
            }


            this.Content = grid;

        }

        /// <summary>
        /// Podpis karty.
        /// </summary>
        public string Caption
        {
            get { return contentText.Text; }
            set
            {
                if (contentText.Text != value)
                {
                    contentText.Text = value;
                }
            }
        }
        public bool IsBlinking
        {
            get { return isBlinking; }
            set
            {
                if (isBlinking != value)
                {
                    // The owner is notified only on a real change, so setting the same value twice
                    // raises one notification.
                    isBlinking = value;
                    Owner.NotifyTabIsBlinkingChanged(this);
                }
            }
        }

        /// <summary>
        /// Tryb działania karty.
        /// </summary>
        public TabsListTabMode Mode { get; set; }

    }
}
