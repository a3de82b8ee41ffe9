// Stand-in for OpenCV for Unity: Mat and the point/byte/float lists built on it.
// Pixels are kept as doubles; row 0 is the top of the picture. A Mat is a window (offset, row
// step) onto a buffer, so a submat shares the pixels of its parent.

using System;

namespace OpenCVForUnity
{
    public class Mat : IDisposable
    {
        double[] data;
        int offset;
        int step;
        int nRows;
        int nCols;
        int matType;

        public Mat()
            : this(0, 0, CvType.CV_8UC1)
        {
        }

        public Mat(int rows, int cols, int type)
        {
            Allocate(rows, cols, type);
        }

        Mat(Mat parent, Rect roi)
        {
            data = parent.data;
            step = parent.step;
            matType = parent.matType;
            offset = parent.offset + roi.y * parent.step + roi.x * parent.Channels;
            nRows = roi.height;
            nCols = roi.width;
        }

        public int rows()
        {
            return nRows;
        }

        public int cols()
        {
            return nCols;
        }

        public int width()
        {
            return nCols;
        }

        public int height()
        {
            return nRows;
        }

        public Size size()
        {
            return new Size(nCols, nRows);
        }

        public long total()
        {
            return (long)nRows * nCols;
        }

        public int type()
        {
            return matType;
        }

        /// <summary>The channel values of the pixel at (row, col).</summary>
        public double[] get(int row, int col)
        {
            if (row < 0 || row >= nRows || col < 0 || col >= nCols)
            {
                throw new ArgumentOutOfRangeException(nameof(row), "(" + row + ", " + col + ") is outside the " + nRows + "×" + nCols + " Mat.");
            }
            int ch = Channels;
            double[] values = new double[ch];
            Array.Copy(data, offset + row * step + col * ch, values, 0, ch);
            return values;
        }

        /// <summary>Copies the pixels into dst, which takes this Mat's size and type.</summary>
        public void copyTo(Mat dst)
        {
            if (dst == this)
            {
                return;
            }
            double[] values = Load();
            dst.Create(nRows, nCols, matType);
            // The values already fit the type, so they are copied as they are.
            int rowLength = nCols * Channels;
            for (int r = 0; r < nRows; r++)
            {
                Array.Copy(values, r * rowLength, dst.data, dst.offset + r * dst.step, rowLength);
            }
        }

        /// <summary>A view onto the pixels inside roi: writes through it change this Mat.</summary>
        public Mat submat(Rect roi)
        {
            if (roi.x < 0 || roi.y < 0 || roi.width < 0 || roi.height < 0 || roi.x + roi.width > nCols || roi.y + roi.height > nRows)
            {
                throw new ArgumentOutOfRangeException(nameof(roi), "The rectangle (" + roi.x + ", " + roi.y + ", " + roi.width + ", " + roi.height + ") is not inside the " + nCols + "×" + nRows + " Mat.");
            }
            return new Mat(this, roi);
        }

        public void Dispose()
        {
            Allocate(0, 0, matType);
        }

        internal int Channels
        {
            get { return CvType.Channels(matType); }
        }

        internal int Depth
        {
            get { return CvType.Depth(matType); }
        }

        /// <summary>
        /// Makes this Mat rows × cols of the given type. A Mat that already has that size and type
        /// is kept as it is (a view stays a view); otherwise it gets a new buffer of zeros.
        /// </summary>
        internal void Create(int rows, int cols, int type)
        {
            if (rows == nRows && cols == nCols && type == matType)
            {
                return;
            }
            Allocate(rows, cols, type);
        }

        void Allocate(int rows, int cols, int type)
        {
            int depth = CvType.Depth(type);
            int channels = CvType.Channels(type);
            if (rows < 0 || cols < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(rows), "A Mat cannot be " + rows + "×" + cols + ".");
            }
            if ((depth != 0 && depth != 4 && depth != 5 && depth != 6) || channels > 4)
            {
                throw new NotSupportedException("Mat type " + type + " is not available.");
            }
            nRows = rows;
            nCols = cols;
            matType = type;
            step = cols * channels;
            offset = 0;
            data = new double[rows * step];
        }

        /// <summary>All values, row by row, as one contiguous array.</summary>
        internal double[] Load()
        {
            int rowLength = nCols * Channels;
            double[] values = new double[nRows * rowLength];
            for (int r = 0; r < nRows; r++)
            {
                Array.Copy(data, offset + r * step, values, r * rowLength, rowLength);
            }
            return values;
        }

        /// <summary>Writes a contiguous array of values (as Load gives them), saturating each.</summary>
        internal void Store(double[] values)
        {
            int rowLength = nCols * Channels;
            int depth = Depth;
            for (int r = 0; r < nRows; r++)
            {
                int d = offset + r * step;
                int s = r * rowLength;
                for (int i = 0; i < rowLength; i++)
                {
                    data[d + i] = Saturate(values[s + i], depth);
                }
            }
        }

        /// <summary>Writes one channel value; positions outside the Mat are ignored.</summary>
        internal void Put(int row, int col, int channel, double value)
        {
            if (row < 0 || row >= nRows || col < 0 || col >= nCols)
            {
                return;
            }
            data[offset + row * step + col * Channels + channel] = Saturate(value, Depth);
        }

        /// <summary>Reads a two-channel Mat (one element per point, in row order) as points.</summary>
        internal Point[] LoadPoints()
        {
            if (Channels != 2)
            {
                throw new ArgumentException("A point list needs a two-channel Mat, not type " + matType + ".");
            }
            double[] values = Load();
            Point[] points = new Point[values.Length / 2];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = new Point(values[2 * i], values[2 * i + 1]);
            }
            return points;
        }

        /// <summary>Makes this Mat an n × 1 list of the points in the given two-channel type.</summary>
        internal void StorePoints(Point[] points, int type)
        {
            double[] values = new double[points.Length * 2];
            for (int i = 0; i < points.Length; i++)
            {
                values[2 * i] = points[i].x;
                values[2 * i + 1] = points[i].y;
            }
            Create(points.Length, 1, type);
            Store(values);
        }

        internal static double Saturate(double v, int depth)
        {
            switch (depth)
            {
                case 0:
                    if (double.IsNaN(v))
                    {
                        return 0;
                    }
                    v = Math.Round(v);
                    return v < 0 ? 0 : (v > 255 ? 255 : v);
                case 4:
                    if (double.IsNaN(v))
                    {
                        return 0;
                    }
                    v = Math.Round(v);
                    return v < int.MinValue ? int.MinValue : (v > int.MaxValue ? int.MaxValue : v);
                case 5:
                    return (float)v;
                default:
                    return v;
            }
        }
    }

    public class MatOfPoint : Mat
    {
        public MatOfPoint()
            : base(0, 1, CvType.CV_32SC2)
        {
        }

        public MatOfPoint(params Point[] points)
            : base(0, 1, CvType.CV_32SC2)
        {
            StorePoints(points, CvType.CV_32SC2);
        }

        public Point[] toArray()
        {
            return LoadPoints();
        }
    }

    public class MatOfPoint2f : Mat
    {
        public MatOfPoint2f()
            : base(0, 1, CvType.CV_32FC2)
        {
        }

        public MatOfPoint2f(params Point[] points)
            : base(0, 1, CvType.CV_32FC2)
        {
            StorePoints(points, CvType.CV_32FC2);
        }

        public Point[] toArray()
        {
            return LoadPoints();
        }
    }

    public class MatOfByte : Mat
    {
        public MatOfByte()
            : base(0, 1, CvType.CV_8UC1)
        {
        }
    }

    public class MatOfFloat : Mat
    {
        public MatOfFloat()
            : base(0, 1, CvType.CV_32FC1)
        {
        }
    }
}
