/*
 * Holds an image's source and size, scaled to a fixed width of 340.
 */
namespace FenraRo.Utils.Syndication
{
    public class ImageItem
    {
        private const int FixedWidth = 340;
        private const int FixedHeight = 204;

        public string Url { get; internal set; }

        /// <summary>
        /// The parsed height is scaled by 340 over the width, so 680x408 gives 204. A null product,
        /// from an unparsable height, falls back to 204.
        /// </summary>
        public double Height => ParseValue(StringHeight) * WidthRate ?? FixedHeight;

        public double Width => ParseValue(StringWidth) ?? FixedWidth;

        public string StringHeight { get; internal set; }

        public string StringWidth { get; internal set; }

        public double WidthRate => FixedWidth / Width;

        private double? ParseValue(string val)
        {
            val = val?.Replace("px", string.Empty);
            if (double.TryParse(val, out var res))
                return res;

            return null;
        }
    }
}
