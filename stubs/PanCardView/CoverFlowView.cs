// Stand-in for PanCardView's CoverFlowView: a CardsView showing its cards side by side, side cards shifted by PositionShiftValue.
using Xamarin.Forms;

namespace PanCardView
{
    public class CoverFlowView : CardsView
    {
        public static readonly BindableProperty PositionShiftValueProperty = BindableProperty.Create(nameof(PositionShiftValue), typeof(double), typeof(CoverFlowView), 0d);

        public CoverFlowView()
        {
            Orientation = StackOrientation.Horizontal;
        }

        public double PositionShiftValue
        {
            get { return (double)GetValue(PositionShiftValueProperty); }
            set { SetValue(PositionShiftValueProperty, value); }
        }
    }
}
