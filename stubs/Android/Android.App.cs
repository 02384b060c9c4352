// Stand-in for Xamarin.Android's Android.App: activities started and run on the device's main thread.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Activity : Context
    {
        static SynchronizationContext mainContext;
        static readonly List<Activity> stack = new List<Activity>();

        /// <summary>
        /// The activity on top of the back stack, or null when every activity has finished.
        /// </summary>
        public static Activity Current => stack.Count == 0 ? null : stack[stack.Count - 1];

        /// <summary>
        /// What the launcher does: creates the activity on the calling (main) thread's context and
        /// runs its lifecycle.
        /// </summary>
        public static void Launch(Type activityType)
        {
            mainContext = SynchronizationContext.Current ?? mainContext;
            Post(() => Create(activityType));
        }

        internal static void Post(Action action)
        {
            if (mainContext == null)
                action();
            else
                mainContext.Post(_ => action(), null);
        }

        static void Create(Type activityType)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            stack.Add(activity);
            activity.OnCreate(null);
            activity.OnStart();
            activity.OnResume();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        public void StartActivity(Intent intent)
        {
            Post(() =>
            {
                Create(intent.ComponentType);
                // A NoHistory activity leaves the back stack once another one starts.
                if (GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    Finish();
            });
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            stack.Remove(this);
        }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Permission { get; set; }
        public bool Exported { get; set; }
    }
}
