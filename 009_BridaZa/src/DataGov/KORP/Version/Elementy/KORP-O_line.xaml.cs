/*
 * Shows one questionnaire line, a question and its answer. Title and Description read and write
 * the tbType and edInfo texts directly. DescriptionProperty is registered so that bindings on
 * Description default to two-way and update the source on every change.
 */
using System.Windows;
using System.Windows.Controls;
using DalbeBex.Controls;

namespace BridaZa.DataGov.KORP.Version.Elementy
{
    /// <summary>
    /// Логика взаимодействия для KORP_O_Line.xaml
    /// </summary>
    public partial class KORP_O_Line : UserControl
    {
        public KORP_O_Line()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Вопрос из анкеты (текст колонки)
        /// </summary>
        public string Title
        {
            get { return tbType.Text; }
            set { tbType.Text = value; }
        }

        /// <summary>
        /// Ответ (то, что заполняется)
        /// </summary>
        public string Description
        {
            get { return edInfo.Text; }
            set { edInfo.Text = value; }
        }

        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(
                "Description", typeof(string), typeof(KORP_O_Line),
                new FrameworkPropertyMetadata()
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });
    }
}
