/*
 * Blur direction choice with fixed values: 0 for both axes, 1 horizontal only, 2 vertical only.
 */
namespace Jalvazo.NorveTia.Lib
{
    public enum BlurType
    {
        Both = 0,
        HorizontalOnly = 1,
        VerticalOnly = 2,
    }
}
