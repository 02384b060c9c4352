using System.Collections.Generic;

namespace FenraRo.Views
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True for null and for the type's default value.
        /// </summary>
        public static bool IsNullOrDefault<T>(this T value)
        {
            return EqualityComparer<T>.Default.Equals(value, default(T));
        }
    }
}
