/*
 * Kinds of notification: new ad, search filter, campaign, or unknown.
 */
namespace FenraRo.Models.Notification
{
    public enum NotificationType
    {
        NewAdAvailable,
        SearchFilter,
        Campaign,
        Unknown
    }
}
