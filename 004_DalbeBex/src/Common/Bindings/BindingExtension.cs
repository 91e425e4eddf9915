using System.Data;
using System.Windows;
using System.Windows.Data;

namespace DalbeBex.Common.Bindings
{
    /// <summary>
    /// Rozszerzenia obsługi wiązania
    /// </summary>
    public static class BindingExtension
    {
        /// <summary>
        /// Metoda tworzy wiązanie
        /// </summary>
        /// <param name="depObject">Obiekt na, którym będzie stworzona właściwość</param>
        /// <param name="rowView">Źródło danych w którym szukana jest właściwość</param>
        /// <param name="collumnName">Nazwa szukanej właściwości</param>
        /// <param name="depProp">Właściwość zależna obiektu lub pole z którym będzie połączone wiązanie</param>
        /// <param name="bindingMode">Tryb wiązania</param>
        public static void CreateBinding(FrameworkElement depObject, DependencyProperty depProp, string collumnName, DataRowView rowView, BindingMode bindingMode = BindingMode.Default)
        {
            // The argument order differs from the other overloads. This forwards with rowView as
            // the source and the column name as the path, which WPF resolves through the row's
            // column properties.
            CreateBinding(depObject, rowView, collumnName, depProp, bindingMode, null);
        }

        /// <summary>
        /// Metoda tworzy wiązanie
        /// </summary>
        /// <param name="framElem">Obiekt na, którym będzie stworzona właściwość</param>
        /// <param name="dataSource">Źródło danych w którym szukana jest właściwość</param>
        /// <param name="pathName">Nazwa szukanej właściwości</param>
        /// <param name="depProp">Właściwość zależna obiektu lub pole z którym będzie połączone wiązanie</param>
        /// <param name="bindingMode">Tryb wiązania</param>
        public static void CreateBinding(this FrameworkElement framElem, object dataSource, string pathName, DependencyProperty depProp, BindingMode bindingMode = BindingMode.Default)
        {
            // Forwards with no converter and no converter parameter.
            CreateBinding(framElem, dataSource, pathName, depProp, bindingMode, null);
        }

        /// <summary>
        /// Metoda tworzy wiązanie
        /// </summary>
        /// <param name="framElem">Obiekt na, którym będzie stworzona właściwość</param>
        /// <param name="dataSource">Źródło danych w którym szukana jest właściwość</param>
        /// <param name="pathName">Nazwa szukanej właściwości</param>
        /// <param name="depProp">Właściwość zależna obiektu lub pole z którym będzie połączone wiązanie</param>
        /// <param name="bindingMode">Tryb wiązania</param>
        public static void CreateBinding(FrameworkElement framElem, object dataSource, string pathName, DependencyProperty depProp, BindingMode bindingMode, IValueConverter converter, object converterParameter = null)
        {
            // Source is set explicitly, so the element's DataContext is not used for this binding.
            Binding bind = new Binding()
            {
                Source = dataSource,
                Path = new PropertyPath(pathName),
                Mode = bindingMode,
            };
            if (converter != null)
            {
                bind.Converter = converter;
            }
            if (converterParameter != null)
            {
                bind.ConverterParameter = converterParameter;
            }
            // Pushes every change of the target to the source, overriding the property's default
            // trigger; for example, a TextBox updates on each keystroke rather than on lost focus.
            bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            framElem.SetBinding(depProp, bind);
        }
    }
}
