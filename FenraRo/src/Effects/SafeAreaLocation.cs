/*
 * Names which safe-area edges apply: none, top, bottom, or all.
 */
using Xamarin.Forms;

namespace FenraRo.Effects
{
    public enum SafeAreaLocation
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        All = 16777215
    }
}
