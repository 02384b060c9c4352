/*
 * Chooses which of three assignable templates renders each notification in a list, based on the
 * notification's Type. Any type not matched, including future values, falls back to the new-ad
 * template.
 */
using FenraRo.Models.Notification;
using System;
using Xamarin.Forms;

namespace FenraRo.Views.Notifications
{
    public class NotificationDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NewAdAvailableDataTemplate { get; set; }

        public DataTemplate SearchFilterDataTemplate { get; set; }

        public DataTemplate CampaignDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The item is cast directly, so anything that is not a Notification throws
            // InvalidCastException instead of getting a template.
            switch (((Models.Notification.Notification)item).Type)
            {
                case NotificationType.NewAdAvailable:
                    return NewAdAvailableDataTemplate;
                case NotificationType.SearchFilter:
                    return SearchFilterDataTemplate;
                case NotificationType.Campaign:
                    return CampaignDataTemplate;
                default:
                    return NewAdAvailableDataTemplate;
            }
        }
    }
}
