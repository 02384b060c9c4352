/*
 * A view model for a news detail page. It takes a NewsDetails item as navigation data and exposes
 * it and a copy of its links as bindable properties. It also offers one command that opens a link
 * in the browser and another that returns to the previous page. News and Links stay null until
 * InitializeAsync receives a NewsDetails.
 */
namespace FenraRo.ViewModels.News
{
    using System;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using FenraRo.Models.News;

    using FenraRo.Utils.Syndication;
    using FenraRo.ViewModels.Base;

    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class NewsDetailViewModel : ViewModelBase
    {
        private NewsDetails news;

        private ObservableCollection<LinkItem> links;

        private LinkItem selectedItem;

        private ICommand backCommand;

        private ICommand selectItemCommand;

        public NewsDetails News
        {
            get
            {
                return this.news;
            }

            set
            {
                // The static Equals also handles null on either side, and returning early keeps
                // views from being notified when the same value is assigned again.
                if (Equals(this.news, value))
                {
                    return;
                }

                this.news = value;
                this.RaisePropertyChanged(() => News);
            }
        }

        public ObservableCollection<LinkItem> Links
        {
            get
            {
                return this.links;
            }

            set
            {
                if (Equals(this.links, value))
                {
                    return;
                }

                this.links = value;
                this.RaisePropertyChanged(() => Links);
            }
        }

        /// <summary>
        /// Bound from the view; SelectCommand does not read it, since the tapped item arrives as
        /// the command parameter.
        /// </summary>
        public LinkItem SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                if (Equals(this.selectedItem, value))
                {
                    return;
                }

                this.selectedItem = value;
                this.RaisePropertyChanged(() => SelectedItem);
            }
        }

        public ICommand BackCommand
        {
            get
            {
                return this.backCommand;
            }

            // Only the constructor assigns this, so the command instance stays fixed for the view
            // model's lifetime.
            private set
            {
                if (Equals(this.backCommand, value))
                {
                    return;
                }

                this.backCommand = value;
                this.RaisePropertyChanged(() => BackCommand);
            }
        }

        public ICommand SelectItemCommand
        {
            get
            {
                return this.selectItemCommand;
            }

            set
            {
                if (Equals(this.selectItemCommand, value))
                {
                    return;
                }

                this.selectItemCommand = value;
                this.RaisePropertyChanged(() => SelectItemCommand);
            }
        }

        public NewsDetailViewModel()
        {
            BackCommand = new Command(async () => await GoBack());
            // The parameter is cast with as, so anything that is not a LinkItem arrives as null
            // and SelectCommand then opens nothing.
            SelectItemCommand = new Command<object>(async (i) => await SelectCommand(i as LinkItem));
        }

        public override Task InitializeAsync(object navigationData)
        {
            var data = navigationData as NewsDetails;
            // Other navigation data leaves News and Links unchanged, but the base initialization
            // still runs.
            if (data != null)
            {
                this.LoadViewModelData(data);
            }

            return base.InitializeAsync(navigationData);
        }

        private void LoadViewModelData(NewsDetails news)
        {
            this.News = news;
            // The links are copied into a new collection, so changes to the bound list do not
            // touch News.Links; a null Links sequence would make the ObservableCollection
            // constructor throw.
            Links = new ObservableCollection<LinkItem>(this.News.Links);
        }

        public async Task SelectCommand(LinkItem item)
        {
            // A relative or malformed Url opens nothing.
            if (item != null && Uri.TryCreate(item.Url, UriKind.Absolute, out Uri uri))
            {
                // Uses the Essentials default launch mode, unlike campaign notifications, which
                // force an external browser.
                await Browser.OpenAsync(uri);
            }
        }

        private async Task GoBack()
        {
            await NavigationService.PopAsync(false);
        }
    }
}
