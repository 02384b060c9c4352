/*
 * Builds parts of the opportunity detail page in code. One method loads the page's XAML and finds
 * the element named opdetail. Another returns a DataTemplate whose row shows a marker, a career
 * and a study level, styled by a lookup that checks page resources before application resources.
 */
using System.Net.Http;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
namespace FenraRo.Views
{
    [XamlFilePath("Views/OpportunityDetailView.xaml")]
    public partial class OpportunityDetailView : ContentPage
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
#pragma warning disable 0169, 0414
        private global::Xamarin.Forms.ContentPage opdetail;
#pragma warning restore 0169, 0414
        void __InitComponentRuntime() {
            // LoadFromXaml must run before FindByName, because opdetail can only be found once the
            // XAML tree exists.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::FenraRo.Views.OpportunityDetailView));
            opdetail = this.FindByName<global::Xamarin.Forms.ContentPage>("opdetail");
        }

        private DataTemplate CreateCareerTemplate()
        {
            // This factory runs each time the template creates a view, so every item gets its own
            // new labels.
            return new DataTemplate(() =>
            {
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var marker = new Label
                {
                    Style = FindStyle("Blue13LabelStyle"),
                    Margin = new Thickness(8d, 3d),
                    FontSize = 7d,
                    Text = " ◥ "
                };
                row.Children.Add(marker);

                var career = new Label
                {
                    Style = FindStyle("Blue13LabelStyle")
                };
                // The text comes from the bound item's property spelled Carreer, so the item must
                // expose that exact name.
                career.SetBinding(Label.TextProperty, "Carreer");
                row.Children.Add(career);

                var studyLevel = new Label
                {
                    Style = FindStyle("Blue13LabelStyle")
                };
                studyLevel.SetBinding(Label.TextProperty, "StudyLevel");
                row.Children.Add(studyLevel);

                // The horizontal row is wrapped in an outer StackLayout, and that outer layout is
                // the template's root view.
                var container = new StackLayout();
                container.Children.Add(row);
                return container;
            });
        }

        /// <summary>
        /// A page resource wins over an application resource with the same key. A missing key, or a
        /// value that is not a Style, gives null.
        /// </summary>
        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
