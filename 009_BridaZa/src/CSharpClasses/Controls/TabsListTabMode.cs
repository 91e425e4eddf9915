/*
 * Names two tab modes, Button and Select, which take the default values 0 and 1.
 */
using System.Windows;
using System.Windows.Controls;

namespace CSharpClasses.Controls
{
    public enum TabsListTabMode
    {
        Button,
        Select
    }
}
