/*
 * Holds an image's width and height, fixed when it is built, and formats them as text for display.
 */
using System.Globalization;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The width and height of an image size.
    /// </summary>
    public class ImageDimensions
    {
        public ImageDimensions(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public string GetFriendlyImageDimensions()
        {
            // Invariant culture keeps the digits unlocalized, so 200 and 150 give "200 x 150".
            return string.Format(CultureInfo.InvariantCulture, "{0} x {1}", Width, Height);
        }
    }
}
