// Stand-in for OpenCV for Unity: the value types Point, Size, Rect and Scalar, and the CvType codes.

namespace OpenCVForUnity
{
    public class Point
    {
        public double x;
        public double y;

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class Size
    {
        public double width;
        public double height;

        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Rect
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public Rect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Point p, Size s)
            : this((int)p.x, (int)p.y, (int)s.width, (int)s.height)
        {
        }
    }

    public class Scalar
    {
        public double[] val;

        public Scalar(double v0, double v1, double v2, double v3)
        {
            val = new double[] { v0, v1, v2, v3 };
        }
    }

    /// <summary>
    /// A type is depth + 8 × (channels - 1). Depths: 0 = 8-bit unsigned, 4 = 32-bit signed,
    /// 5 = 32-bit float, 6 = 64-bit float.
    /// </summary>
    public static class CvType
    {
        public const int CV_8UC1 = 0;
        public const int CV_8UC4 = 24;
        public const int CV_32SC2 = 12;
        public const int CV_32FC2 = 13;
        public const int CV_64FC1 = 6;
        internal const int CV_32FC1 = 5;
        internal const int CV_32SC4 = 28;

        internal static int Depth(int type)
        {
            return type & 7;
        }

        internal static int Channels(int type)
        {
            return (type >> 3) + 1;
        }

        /// <summary>
        /// This stub does not check its arguments, so a channel count of 0 or a depth of 8 still
        /// gives a number; OpenCV's makeType throws for these instead.
        /// </summary>
        internal static int Make(int depth, int channels)
        {
            return depth + 8 * (channels - 1);
        }
    }
}
