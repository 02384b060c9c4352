using System.Linq;
using FenraRo.Models;

namespace FenraRo.Helpers
{
    public static class TermsAndConditionsExtensions
    {
        /// <summary>
        /// The terms as plain text: each section's subtitle over its description, sections apart by
        /// a blank line, in the order the server sent them.
        /// </summary>
        public static string ToFormattedString(this TermsAndConditions termsAndConditions)
        {
            var sections = (termsAndConditions.Content ?? Enumerable.Empty<TermAndConditionsDescription>())
                .Select(section => string.Join("\n", new[] { section.Subtitle, section.Description }
                    .Where(text => !string.IsNullOrWhiteSpace(text))
                    .Select(text => text.Trim())))
                .Where(section => section.Length > 0);

            return string.Join("\n\n", sections);
        }
    }
}
