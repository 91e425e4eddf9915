/*
 * Offers the same insert-at-caret buttons as PhoneSingsAS from its own XAML, handing focus
 * tracking, enabling and clicks to a shared PhoneSingsExtension.
 */
using DalbeBex.Controls;
using System.Media;
using System.Windows;
using System.Windows.Controls;

namespace BridaZa.ElementySystemu.Pomocnik.Template.Specyfic;

public partial class PhoneSingsIPA : UserControl
{
    private PhoneSingsExtension phoneSingsExtension;

    public PhoneSingsIPA()
    {
        InitializeComponent();
        phoneSingsExtension = new PhoneSingsExtension(this);
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        phoneSingsExtension?.Button_Click(sender, e);
    }
}
