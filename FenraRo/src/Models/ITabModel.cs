/*
 * A tab model with a title and a selection state that raises property-change notifications.
 */
using System.ComponentModel;

namespace FenraRo.Models
{
    public interface ITabModel: INotifyPropertyChanged
    {
        string Title { get; set; }
        bool IsSelected { get; set; }
    }
}
