using System.Threading.Tasks;

namespace FenraRo.ViewModels.Abstractions
{
    /// <summary>
    /// What the search page calls on its view model when it appears.
    /// </summary>
    public interface ISearchViewModel
    {
        Task OnAppearing();
    }
}
