using System;
using System.Drawing;

namespace RhinoMocks
{
    public static class BBUtils
    {
        private static Random _random = new Random();

        public static long CurTime()
        {
            return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        }

        public static long TimeSince(long time)
        {
            return CurTime() - time;
        }

        /// <summary>
        /// The upper bound is exclusive, as in Random.Next.
        /// </summary>
        public static int RandomInt(int min, int max)
        {
            return _random.Next(min, max);
        }

        public static double RandomDouble(double min, double max)
        {
            return min + _random.NextDouble() * (max - min);
        }

        public static double RandomAngle()
        {
            return RandomDouble(0, 2 * Math.PI);
        }

        /// <summary>
        /// The angle from the first point toward the second, in radians.
        /// </summary>
        public static double GetAngleBetween(double x1, double y1, double x2, double y2)
        {
            return Math.Atan2(y2 - y1, x2 - x1);
        }

        public static double Distance(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }

        public static Bitmap CloneBitmap(Bitmap bitmap)
        {
            return (Bitmap)bitmap.Clone();
        }
    }

    public static class BBColors
    {
        /// <summary>
        /// Compared with GetPixel results by value; Color.Transparent would never match, since
        /// Color's equality also compares names.
        /// </summary>
        public static Color Transparent = Color.FromArgb(0, 0, 0, 0);
    }

    public static class BBFonts
    {
        public static Font ScoreFont = new Font("Segoe UI", 20, FontStyle.Regular, GraphicsUnit.Pixel);
        public static Font LevelFont = new Font("Segoe UI", 64, FontStyle.Bold, GraphicsUnit.Pixel);
        public static Font EstimatedPointsFont = new Font("Segoe UI", 32, FontStyle.Regular, GraphicsUnit.Pixel);
        public static StringFormat CenteredFormat = new StringFormat() { Alignment = StringAlignment.Center };
    }

    /// <summary>
    /// A class rather than a struct, so that a point held in a dictionary can be changed in place.
    /// </summary>
    public class BBPoint
    {
        public int X;
        public int Y;

        public BBPoint(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
