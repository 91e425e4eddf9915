/*
 * Lists style options as bit values: EditPreview is Edit plus Preview (1 | 2 = 3), and each other
 * member is its own power of two.
 */
using System.Windows;

namespace CSharpClasses.Common
{
    public enum StyleResourcesType
    {
        Edit = 1,
        Preview = 2,
        EditPreview = 3,

        BlockResult = 4,

        Print = 32,

        Bold = 64,

        Clear = 128,

        Greyscale = 256
    }
}
