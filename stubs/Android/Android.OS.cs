// Stand-in for Xamarin.Android's Android.OS.Bundle: string values by key.
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle
    {
        internal readonly Dictionary<string, string> Strings = new Dictionary<string, string>();

        public void PutString(string key, string value)
        {
            Strings[key] = value;
        }
    }
}
