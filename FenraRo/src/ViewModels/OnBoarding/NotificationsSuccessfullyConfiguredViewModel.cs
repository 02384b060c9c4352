/*
 * Empty view model that adds nothing to ViewModelBase's inherited behavior.
 */
using FenraRo.ViewModels.Base;

namespace FenraRo.ViewModels.OnBoarding
{
    public class NotificationsSuccessfullyConfiguredViewModel : ViewModelBase
    {

    }
}
