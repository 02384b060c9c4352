/*
 * Replaces the renderer for every Xamarin.Forms Entry on Android and removes the native text
 * field's background drawable, which takes away its default underline.
 */
using Android.Content;
using FenraRo.Android.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(BorderLessEntryRenderer))]
namespace FenraRo.Android.Renderers
{
    public class BorderLessEntryRenderer : EntryRenderer
    {
        public BorderLessEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            // The base call has to run first because it creates Control.
            base.OnElementChanged(e);
            // The check skips the step when no native control exists.
            if (Control != null)
            {
                Control.Background = null;
            }
        }
    }
}
