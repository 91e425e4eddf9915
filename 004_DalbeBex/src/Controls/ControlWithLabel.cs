/*
 * Defines a lookless control that pairs a label string with arbitrary hosted content; its look
 * comes from a default style keyed to this type. All four dependency properties are registered in
 * the static constructor, which is why the readonly fields are assigned there and not inline.
 * Because of the ContentProperty attribute, an element written inside the tag in XAML is assigned
 * to Control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;

namespace DalbeBex.Controls
{
    /// <summary>
    /// Kontrolka z przypisaną etykietą.
    /// Etykieta jest szerokością dostosowana do pozostałych w ramach grupy. Grupa domyślnie nie jest wspólna i jest ustalana przez właściwość "LabelColumnGroupName"
    /// </summary>
    [ContentProperty("Control")]
    [DefaultProperty("Control")]
    public class ControlWithLabel : Control
    {
        public static readonly DependencyProperty LabelProperty;
        
        public static readonly DependencyProperty ControlProperty;

        public static readonly DependencyProperty ControlMinWidthProperty;

        public static readonly DependencyProperty LabelColumnGroupNameProperty;

        [Bindable(true)]
        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        [Bindable(true)]
        public object Control
        {
            get => (FrameworkElement)GetValue(ControlProperty);
            set => SetValue(ControlProperty, value);
        }

        /// <summary>
        /// Minimalna szerokość kontrolki. Wszystkie pozostałe kontrolki wspólne w grupie będą miały tą szerokość ustawioną nawet, gdyby były krótsze.
        /// </summary>
        [Bindable(true)]
        public double ControlMinWidth
        {
            get => (double)GetValue(ControlMinWidthProperty);
            set => SetValue(ControlMinWidthProperty, value);
        }

        public string LabelColumnGroupName
        {
            get => (string)GetValue(LabelColumnGroupNameProperty);
            set => SetValue(LabelColumnGroupNameProperty, value);
        }


        static ControlWithLabel()
        {
            // Label defaults to an empty string, not null.
            LabelProperty = DependencyProperty.Register(
                nameof(Label),
                typeof(string),
                typeof(ControlWithLabel),
                new PropertyMetadata(string.Empty));

            // Registered as object with a null default, so any content can be assigned.
            ControlProperty = DependencyProperty.Register(
                nameof(Control),
                typeof(object),
                typeof(ControlWithLabel),
                new PropertyMetadata(null));
            
            // Minimum width defaults to 120 device-independent units.
            ControlMinWidthProperty = DependencyProperty.Register(
                                        nameof(ControlMinWidth),
                                        typeof(double),
                                        typeof(ControlWithLabel),
                                        new PropertyMetadata(120.0));

            // Every instance gets the same group name, 'LabelColumn', unless it sets its own.
            LabelColumnGroupNameProperty = DependencyProperty.Register(
                                    nameof(LabelColumnGroupName),
                                    typeof(string),
                                    typeof(ControlWithLabel),
                                    new PropertyMetadata("LabelColumn"));
            // Aby to mogło działać w parze z plikiem generic.xaml
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ControlWithLabel), new FrameworkPropertyMetadata(typeof(ControlWithLabel)));

        }
    }

}
