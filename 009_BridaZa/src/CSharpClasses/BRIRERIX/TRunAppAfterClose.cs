/*
 * Lists choices as distinct powers of two (1, 2, 4, 8), so several can be combined with bitwise
 * OR, and racNone (0) means none is set.
 */
using System.Windows;

namespace CSharpClasses.BRIRERIX
{
    internal enum TRunAppAfterClose
    {
        racNone = 0,
        racRunAfterActEnd = 1,
        racActEndShowChoice = 2,
        racRunAfrerInfo = 4,
        racInfoShowChoice = 8
    }
}
