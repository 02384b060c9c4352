/*
 * Builds, in code, the view for one earlier search: a styled frame holding the search word, its
 * date text and a right arrow. Taps on the frame or on its inner row run the page's view-model
 * command, with the tapped entry as the parameter. Styles are looked up in the page's resources
 * first, then in the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraRo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchView : ContentPage
	{
		private View CreateLastSearchItem ()
		{
			var frame = new Frame
			{
				Style = (Style)FindStaticResource ("SearchFrame"),
				Margin = new Thickness (5)
			};

			var frameTap = new TapGestureRecognizer ();
			// The source is the page, so the command comes from the page's BindingContext, not the
			// item's; "." passes the item itself.
			frameTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.SelectedLastSearchCommand", source: this));
			frameTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
			frame.GestureRecognizers.Add (frameTap);

			var row = new StackLayout
			{
				Orientation = StackOrientation.Horizontal
			};

			// Taps on the inner row go to the same command and parameter as taps on the frame.
			var rowTap = new TapGestureRecognizer ();
			rowTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.SelectedLastSearchCommand", source: this));
			rowTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
			row.GestureRecognizers.Add (rowTap);

			var texts = new StackLayout
			{
				Spacing = 4,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var searchWordLabel = new Label
			{
				Style = (Style)FindStaticResource ("BlueGilory16LabelStyle"),
				FontSize = 14
			};
			searchWordLabel.SetBinding (Label.TextProperty, new Binding ("SearchWord"));
			texts.Children.Add (searchWordLabel);

			var dateLabel = new Label
			{
				Style = (Style)FindStaticResource ("SmallGrayLabel")
			};
			dateLabel.SetBinding (Label.TextProperty, new Binding ("DateToString"));
			texts.Children.Add (dateLabel);

			row.Children.Add (texts);

			var arrow = new Image
			{
				Source = ImageSource.FromFile ("ic_arrow_right.png"),
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			row.Children.Add (arrow);

			frame.Content = row;
			return frame;
		}

		private object FindStaticResource (string key)
		{
			// Page keys shadow application keys of the same name.
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
				return value;
			// A missing key yields null, so the Style casts give null and the view keeps its
			// default look.
			return null;
		}
	}
}
