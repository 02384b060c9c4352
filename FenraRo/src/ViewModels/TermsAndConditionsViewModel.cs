/*
 * Shows terms and conditions passed in as navigation data, first as a shortened preview and then
 * in full on request, and reports whether the user accepted them. InitializeAsync formats the
 * content and fills Title and Terms, and ReadMore swaps the preview for the full text. Accept and
 * Reject both pass a bool to the base result callback, then remove the pop-up from the back stack.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.ViewModels.Base;
using Xamarin.Forms;

namespace FenraRo.ViewModels
{
    public class TermsAndConditionsViewModel : ViewModelWithResult<bool>
    {
        private string content;
        private string title;
        private string terms;
        private bool showMore;

        private string Content
        {
            get => content;
        }

        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string Terms
        {
            get => terms;
            set
            {
                if (string.Equals(terms, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                terms = value;
                RaisePropertyChanged(() => Terms);
            }
        }

        public bool ShowMore
        {
            get => showMore;
            set
            {
                if (showMore == value)
                {
                    return;
                }

                showMore = value;
                RaisePropertyChanged(() => ShowMore);
            }
        }

        public ICommand AcceptCommand
        {
            get
            {
                return new Command(async () => await TermsResult(true));
            }
        }

        public ICommand RejectCommand
        {
            get
            {
                return new Command(async () => await TermsResult(false));
            }
        }

        public ICommand ReadMoreCommand
        {
            get
            {
                return new Command(() => ReadMore());
            }
        }

        public override Task InitializeAsync(object navigationData)
        {
            // Navigation data must be a TermsAndConditions: anything else makes the as-cast yield
            // null, and the next line throws.
            var termsAndConditions = navigationData as TermsAndConditions;
            Title = termsAndConditions.Title;
            content = termsAndConditions.ToFormattedString();
            // Keeps at most the first 493 characters and appends "..." in both cases. A
            // 600-character text shows 493 characters plus "...", and a 100-character text shows
            // all 100 plus "...".
            Terms = (content.Length > 493 ? content.Substring(0, 493) : content) + "...";
            return base.InitializeAsync(navigationData);
        }

        private async Task TermsResult(bool result)
        {
            // The result is reported to the base callback before the pop-up is removed, so the
            // callback runs while the pop-up is still on the back stack.
            OnResultAction(result);
            await NavigationService.RemovePopUpFromBackStackAsync();
        }

        private void ReadMore()
        {
            // The full formatted content replaces the preview. Nothing here sets ShowMore back to
            // false once it is true.
            Terms = content;
            ShowMore = true;
        }
    }
}
