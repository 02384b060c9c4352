/*
 * Replaces the renderer for every Picker on Android. When it is first attached, it removes the
 * native control's background and sets margins and padding to zero on both the control and the
 * renderer view, so the picker has no border or extra spacing. The static Init has an empty body.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using FenraRo.Android.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Picker), typeof(BorderlessPickerRenderer))]
namespace FenraRo.Android.Renderers
{
    public class BorderlessPickerRenderer : PickerRenderer
    {
        public BorderlessPickerRenderer(Context context) : base(context)
        {
        }

        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement == null)
            {
                Control.Background = null;
                // Copying the control's current layout params keeps its width and height while
                // only the margins are cleared. The renderer and the control are then given the
                // same instance.
                var layoutParams = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);

                layoutParams.SetMargins(0, 0, 0, 0);
                LayoutParameters = layoutParams;
                Control.LayoutParameters = layoutParams;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }

    }
}
