// Stand-in for Xamarin.Android's Android.Content: contexts and the intents that start activities.
using System;

namespace Android.Content
{
    public class Context
    {
        static readonly ContentResolver contentResolver = new ContentResolver();

        public ContentResolver ContentResolver => contentResolver;

        public Context ApplicationContext => global::Android.App.Application.Context;
    }

    /// <summary>
    /// The handle through which settings are read (see Android.Provider.Settings).
    /// </summary>
    public class ContentResolver
    {
    }

    public class Intent
    {
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        internal Type ComponentType { get; }
    }
}
