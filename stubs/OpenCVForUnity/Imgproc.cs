// Stand-in for OpenCV for Unity: the Imgproc calls the answer-sheet scanners make (grey
// conversion, blur, adaptive threshold, Canny, contours, polygon approximation, perspective
// warp and simple drawing).

using System;
using System.Collections.Generic;

namespace OpenCVForUnity
{
    public static class Imgproc
    {
        public const int COLOR_RGBA2GRAY = 11;
        public const int ADAPTIVE_THRESH_MEAN_C = 0;
        public const int THRESH_BINARY_INV = 1;
        public const int RETR_LIST = 1;
        public const int CHAIN_APPROX_SIMPLE = 2;

        // The eight neighbours, counter-clockwise on screen (rows grow downwards) from east.
        static readonly int[] NeighbourX = { 1, 1, 0, -1, -1, -1, 0, 1 };
        static readonly int[] NeighbourY = { 0, -1, -1, -1, 0, 1, 1, 1 };

        /// <summary>grey = 0.299 R + 0.587 G + 0.114 B, rounded; dst is one channel.</summary>
        public static void cvtColor(Mat src, Mat dst, int code)
        {
            // Only COLOR_RGBA2GRAY is handled, and any other code throws NotSupportedException in
            // this stub. OpenCV's cvtColor accepts many conversion codes.
            if (code != COLOR_RGBA2GRAY)
            {
                throw new NotSupportedException("Colour conversion " + code + " is not available.");
            }
            if (src.Channels != 4)
            {
                throw new ArgumentException("COLOR_RGBA2GRAY needs a four-channel Mat, not type " + src.type() + ".");
            }
            double[] s = src.Load();
            double[] d = new double[s.Length / 4];
            for (int i = 0; i < d.Length; i++)
            {
                d[i] = 0.299 * s[4 * i] + 0.587 * s[4 * i + 1] + 0.114 * s[4 * i + 2];
            }
            dst.Create(src.rows(), src.cols(), CvType.Make(src.Depth, 1));
            dst.Store(d);
        }

        /// <summary>
        /// A pixel becomes maxValue when it is at least C darker than the mean of its
        /// blockSize × blockSize neighbourhood (edge pixels replicated outwards), else 0.
        /// </summary>
        public static void adaptiveThreshold(Mat src, Mat dst, double maxValue, int adaptiveMethod, int thresholdType, int blockSize, double C)
        {
            // Only the mean method with THRESH_BINARY_INV is handled. OpenCV also takes
            // ADAPTIVE_THRESH_GAUSSIAN_C and THRESH_BINARY, and both throw in this stub.
            if (adaptiveMethod != ADAPTIVE_THRESH_MEAN_C || thresholdType != THRESH_BINARY_INV)
            {
                throw new NotSupportedException("Only ADAPTIVE_THRESH_MEAN_C with THRESH_BINARY_INV is available.");
            }
            if (src.type() != CvType.CV_8UC1)
            {
                throw new ArgumentException("adaptiveThreshold needs a CV_8UC1 Mat, not type " + src.type() + ".");
            }
            if (blockSize < 3 || blockSize % 2 == 0)
            {
                throw new ArgumentException("blockSize must be odd and at least 3, not " + blockSize + ".");
            }
            int rows = src.rows();
            int cols = src.cols();
            int half = blockSize / 2;
            double[] s = src.Load();
            double[] d = new double[s.Length];
            if (s.Length > 0)
            {
                // Integral image of the picture padded by half a block of replicated pixels.
                int pw = cols + 2 * half;
                int ph = rows + 2 * half;
                int iw = pw + 1;
                long[] integral = new long[(ph + 1) * iw];
                for (int py = 0; py < ph; py++)
                {
                    int sy = Math.Clamp(py - half, 0, rows - 1);
                    long rowSum = 0;
                    for (int px = 0; px < pw; px++)
                    {
                        rowSum += (long)s[sy * cols + Math.Clamp(px - half, 0, cols - 1)];
                        integral[(py + 1) * iw + px + 1] = integral[py * iw + px + 1] + rowSum;
                    }
                }
                double area = (double)blockSize * blockSize;
                for (int y = 0; y < rows; y++)
                {
                    for (int x = 0; x < cols; x++)
                    {
                        long sum = integral[(y + blockSize) * iw + x + blockSize] - integral[y * iw + x + blockSize]
                            - integral[(y + blockSize) * iw + x] + integral[y * iw + x];
                        d[y * cols + x] = s[y * cols + x] <= sum / area - C ? maxValue : 0;
                    }
                }
            }
            dst.Create(rows, cols, CvType.CV_8UC1);
            dst.Store(d);
        }

        public static void GaussianBlur(Mat src, Mat dst, Size ksize, double sigmaX)
        {
            GaussianBlur(src, dst, ksize, sigmaX, 0);
        }

        /// <summary>
        /// Separable Gaussian blur, borders reflected (without repeating the edge pixel). A sigma
        /// of 0 takes the binomial kernel of the kernel size (1 4 6 4 1 / 16 for 5); sigmaY 0
        /// takes sigmaX.
        /// </summary>
        public static void GaussianBlur(Mat src, Mat dst, Size ksize, double sigmaX, double sigmaY)
        {
            if (sigmaY <= 0)
            {
                sigmaY = sigmaX;
            }
            double[] kx = GaussianKernel((int)ksize.width, sigmaX);
            double[] ky = GaussianKernel((int)ksize.height, sigmaY);
            int rows = src.rows();
            int cols = src.cols();
            int ch = src.Channels;
            double[] s = src.Load();
            double[] across = new double[s.Length];
            double[] d = new double[s.Length];
            int hx = kx.Length / 2;
            int hy = ky.Length / 2;
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    for (int c = 0; c < ch; c++)
                    {
                        double sum = 0;
                        for (int k = 0; k < kx.Length; k++)
                        {
                            sum += kx[k] * s[(y * cols + Reflect(x + k - hx, cols)) * ch + c];
                        }
                        across[(y * cols + x) * ch + c] = sum;
                    }
                }
            }
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    for (int c = 0; c < ch; c++)
                    {
                        double sum = 0;
                        for (int k = 0; k < ky.Length; k++)
                        {
                            sum += ky[k] * across[(Reflect(y + k - hy, rows) * cols + x) * ch + c];
                        }
                        d[(y * cols + x) * ch + c] = sum;
                    }
                }
            }
            dst.Create(rows, cols, src.type());
            dst.Store(d);
        }

        static double[] GaussianKernel(int size, double sigma)
        {
            // A kernel size of 0 throws here, whereas OpenCV then works the size out from sigma.
            // With a sigma of 0, this stub uses binomial weights for every size, so a 7-wide
            // kernel becomes 1 6 15 20 15 6 1 / 64. OpenCV matches this only for sizes 1, 3 and 5;
            // for 7 and up its weights differ.
            if (size < 1 || size % 2 == 0)
            {
                throw new ArgumentException("The kernel size must be odd and positive, not " + size + ".");
            }
            double[] k = new double[size];
            double total = 0;
            for (int i = 0; i < size; i++)
            {
                if (sigma <= 0)
                {
                    k[i] = i == 0 ? 1 : k[i - 1] * (size - i) / i;
                }
                else
                {
                    double t = i - size / 2;
                    k[i] = Math.Exp(-t * t / (2 * sigma * sigma));
                }
                total += k[i];
            }
            for (int i = 0; i < size; i++)
            {
                k[i] /= total;
            }
            return k;
        }

        // Index i mirrored into 0..n-1 about the edge pixels: -1 -> 1, n -> n - 2.
        static int Reflect(int i, int n)
        {
            if (n == 1)
            {
                return 0;
            }
            while (i < 0 || i >= n)
            {
                i = i < 0 ? -i : 2 * n - 2 - i;
            }
            return i;
        }

        /// <summary>
        /// Edges of a one-channel 8-bit picture: 3×3 Sobel gradients (edge pixels replicated),
        /// magnitude |gx| + |gy| (or the Euclidean length with L2gradient), thinning to the local
        /// maxima across the gradient direction (quantised to 0, 45, 90, 135 degrees), then
        /// hysteresis: maxima above highThreshold are edges, and so are maxima above lowThreshold
        /// joined to them through 8-connected maxima. Edges are 255, the rest 0.
        /// </summary>
        public static void Canny(Mat image, Mat edges, double threshold1, double threshold2, int apertureSize, bool L2gradient)
        {
            // Only a 3×3 Sobel aperture is handled. OpenCV's Canny also takes apertures of 5 and
            // 7, and both throw in this stub.
            if (apertureSize != 3)
            {
                throw new NotSupportedException("Only apertureSize 3 is available.");
            }
            if (image.type() != CvType.CV_8UC1)
            {
                throw new ArgumentException("Canny needs a CV_8UC1 Mat, not type " + image.type() + ".");
            }
            double low = Math.Min(threshold1, threshold2);
            double high = Math.Max(threshold1, threshold2);
            int rows = image.rows();
            int cols = image.cols();
            double[] s = image.Load();
            double[] mag = new double[s.Length];
            int[] gxs = new int[s.Length];
            int[] gys = new int[s.Length];
            for (int y = 0; y < rows; y++)
            {
                int up = Math.Max(y - 1, 0) * cols;
                int mid = y * cols;
                int down = Math.Min(y + 1, rows - 1) * cols;
                for (int x = 0; x < cols; x++)
                {
                    int l = Math.Max(x - 1, 0);
                    int r = Math.Min(x + 1, cols - 1);
                    double gx = (s[up + r] + 2 * s[mid + r] + s[down + r]) - (s[up + l] + 2 * s[mid + l] + s[down + l]);
                    double gy = (s[down + l] + 2 * s[down + x] + s[down + r]) - (s[up + l] + 2 * s[up + x] + s[up + r]);
                    gxs[mid + x] = (int)gx;
                    gys[mid + x] = (int)gy;
                    mag[mid + x] = L2gradient ? Math.Sqrt(gx * gx + gy * gy) : Math.Abs(gx) + Math.Abs(gy);
                }
            }

            // 0: not a candidate, 1: local maximum above low, 2: edge.
            byte[] state = new byte[s.Length];
            Stack<int> strong = new Stack<int>();
            double tan22 = Math.Tan(Math.PI / 8);
            double tan67 = Math.Tan(3 * Math.PI / 8);
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    int i = y * cols + x;
                    double m = mag[i];
                    if (m <= low)
                    {
                        continue;
                    }
                    double ax = Math.Abs(gxs[i]);
                    double ay = Math.Abs(gys[i]);
                    int dx;
                    int dy;
                    if (ay <= ax * tan22)
                    {
                        dx = 1;
                        dy = 0;
                    }
                    else if (ay >= ax * tan67)
                    {
                        dx = 0;
                        dy = 1;
                    }
                    else
                    {
                        dx = (gxs[i] > 0) == (gys[i] > 0) ? 1 : -1;
                        dy = 1;
                    }
                    // The neighbour before (above, or left on the same row) must be strictly
                    // smaller and the one after not larger, so a two-pixel ridge keeps one pixel.
                    double before = MagnitudeAt(mag, rows, cols, x - dx, y - dy);
                    double after = MagnitudeAt(mag, rows, cols, x + dx, y + dy);
                    if (m > before && m >= after)
                    {
                        state[i] = 1;
                        if (m > high)
                        {
                            state[i] = 2;
                            strong.Push(i);
                        }
                    }
                }
            }
            while (strong.Count > 0)
            {
                int i = strong.Pop();
                int y = i / cols;
                int x = i % cols;
                for (int k = 0; k < 8; k++)
                {
                    int nx = x + NeighbourX[k];
                    int ny = y + NeighbourY[k];
                    if (nx < 0 || ny < 0 || nx >= cols || ny >= rows)
                    {
                        continue;
                    }
                    int n = ny * cols + nx;
                    if (state[n] == 1)
                    {
                        state[n] = 2;
                        strong.Push(n);
                    }
                }
            }
            double[] d = new double[s.Length];
            for (int i = 0; i < d.Length; i++)
            {
                d[i] = state[i] == 2 ? 255 : 0;
            }
            edges.Create(rows, cols, CvType.CV_8UC1);
            edges.Store(d);
        }

        static double MagnitudeAt(double[] mag, int rows, int cols, int x, int y)
        {
            return x < 0 || y < 0 || x >= cols || y >= rows ? 0 : mag[y * cols + x];
        }

        /// <summary>
        /// Every border of the non-zero regions (8-connected), outer borders and hole borders, by
        /// Suzuki and Abe's border following. With CHAIN_APPROX_SIMPLE each border keeps only the
        /// points where its direction changes. RETR_LIST puts all borders on one level:
        /// hierarchy becomes 1 × n CV_32SC4 of (next, previous, -1, -1). image is not changed.
        /// </summary>
        public static void findContours(Mat image, List<MatOfPoint> contours, Mat hierarchy, int mode, int method)
        {
            // Only RETR_LIST with CHAIN_APPROX_SIMPLE is handled. OpenCV's other retrieval modes
            // and approximation methods throw in this stub, so hierarchy never reports any nesting
            // of borders.
            if (mode != RETR_LIST || method != CHAIN_APPROX_SIMPLE)
            {
                throw new NotSupportedException("Only RETR_LIST with CHAIN_APPROX_SIMPLE is available.");
            }
            if (image.Channels != 1)
            {
                throw new ArgumentException("findContours needs a one-channel Mat, not type " + image.type() + ".");
            }
            int rows = image.rows();
            int cols = image.cols();
            double[] s = image.Load();

            // Labels with a frame of zeros: 0 background, 1 not yet visited, +-n visited on border n.
            int w = cols + 2;
            int[] f = new int[w * (rows + 2)];
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < cols; x++)
                {
                    f[(y + 1) * w + x + 1] = s[y * cols + x] != 0 ? 1 : 0;
                }
            }
            int[] offsets = new int[8];
            for (int k = 0; k < 8; k++)
            {
                offsets[k] = NeighbourX[k] + NeighbourY[k] * w;
            }

            contours.Clear();
            int nbd = 1;
            for (int y = 1; y <= rows; y++)
            {
                for (int x = 1; x <= cols; x++)
                {
                    int p = y * w + x;
                    int from;
                    if (f[p] == 1 && f[p - 1] == 0)
                    {
                        from = 4;
                    }
                    else if (f[p] >= 1 && f[p + 1] == 0)
                    {
                        from = 0;
                    }
                    else
                    {
                        continue;
                    }
                    nbd++;
                    List<int> border = FollowBorder(f, offsets, p, from, nbd);
                    List<Point> corners = CompressChain(border, w);
                    contours.Add(new MatOfPoint(corners.ToArray()));
                }
            }

            double[] links = new double[contours.Count * 4];
            for (int i = 0; i < contours.Count; i++)
            {
                links[4 * i] = i + 1 < contours.Count ? i + 1 : -1;
                links[4 * i + 1] = i - 1;
                links[4 * i + 2] = -1;
                links[4 * i + 3] = -1;
            }
            hierarchy.Create(contours.Count == 0 ? 0 : 1, contours.Count, CvType.CV_32SC4);
            hierarchy.Store(links);
        }

        // Follows one border from its first pixel 'start'; 'from' is the direction of the zero
        // pixel that made it a border. Returns the border's pixels in order.
        static List<int> FollowBorder(int[] f, int[] offsets, int start, int from, int nbd)
        {
            List<int> border = new List<int> { start };
            int first = -1;
            for (int t = 0; t < 8; t++)
            {
                int k = (from - t + 8) % 8;
                if (f[start + offsets[k]] != 0)
                {
                    first = k;
                    break;
                }
            }
            if (first < 0)
            {
                f[start] = -nbd;
                return border;
            }
            int p1 = start + offsets[first];
            int p3 = start;
            int back = first;
            while (true)
            {
                int next = -1;
                bool eastIsZero = false;
                for (int t = 1; t <= 8; t++)
                {
                    int k = (back + t) % 8;
                    if (f[p3 + offsets[k]] != 0)
                    {
                        next = k;
                        break;
                    }
                    if (k == 0)
                    {
                        eastIsZero = true;
                    }
                }
                if (eastIsZero)
                {
                    f[p3] = -nbd;
                }
                else if (f[p3] == 1)
                {
                    f[p3] = nbd;
                }
                int p4 = p3 + offsets[next];
                if (p4 == start && p3 == p1)
                {
                    return border;
                }
                border.Add(p4);
                back = (next + 4) % 8;
                p3 = p4;
            }
        }

        // Keeps the pixels of a closed chain where the step direction changes, as image points.
        static List<Point> CompressChain(List<int> border, int w)
        {
            int n = border.Count;
            List<Point> corners = new List<Point>();
            for (int i = 0; i < n; i++)
            {
                int prev = border[(i - 1 + n) % n];
                int cur = border[i];
                int next = border[(i + 1) % n];
                if (cur - prev != next - cur || n == 1)
                {
                    corners.Add(new Point(cur % w - 1, cur / w - 1));
                }
            }
            return corners;
        }

        /// <summary>
        /// Douglas–Peucker: keeps the fewest curve points so that no dropped point lies farther
        /// than epsilon from the polyline. A closed curve is split at the point A farthest from
        /// its first point and at the point farthest from A, and each half is simplified.
        /// </summary>
        public static void approxPolyDP(MatOfPoint2f curve, MatOfPoint2f approxCurve, double epsilon, bool closed)
        {
            Point[] pts = curve.toArray();
            int n = pts.Length;
            List<Point> result = new List<Point>();
            if (n <= 2)
            {
                result.AddRange(pts);
            }
            else if (!closed)
            {
                Simplify(pts, 0, n - 1, epsilon, result);
                result.Add(pts[n - 1]);
            }
            else
            {
                int a = Farthest(pts, pts[0]);
                int b = Farthest(pts, pts[a]);
                if (b == a)
                {
                    result.Add(pts[a]);
                }
                else
                {
                    // Both halves as open chains, the second wrapping past the end of the array.
                    Point[] ring = new Point[n + 1];
                    for (int i = 0; i <= n; i++)
                    {
                        ring[i] = pts[(a + i) % n];
                    }
                    int split = (b - a + n) % n;
                    Simplify(ring, 0, split, epsilon, result);
                    Simplify(ring, split, n, epsilon, result);
                }
            }
            approxCurve.StorePoints(result.ToArray(), curve.type());
        }

        static int Farthest(Point[] pts, Point from)
        {
            int best = 0;
            double bestDistance = -1;
            for (int i = 0; i < pts.Length; i++)
            {
                double dx = pts[i].x - from.x;
                double dy = pts[i].y - from.y;
                double distance = dx * dx + dy * dy;
                if (distance > bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            return best;
        }

        // Adds the kept points of pts[first..last] to result, first included, last not.
        static void Simplify(Point[] pts, int first, int last, double epsilon, List<Point> result)
        {
            bool[] keep = new bool[last - first + 1];
            keep[0] = true;
            Stack<(int, int)> spans = new Stack<(int, int)>();
            spans.Push((first, last));
            while (spans.Count > 0)
            {
                (int i0, int i1) = spans.Pop();
                double worst = -1;
                int worstIndex = -1;
                for (int i = i0 + 1; i < i1; i++)
                {
                    double distance = DistanceToLine(pts[i], pts[i0], pts[i1]);
                    if (distance > worst)
                    {
                        worst = distance;
                        worstIndex = i;
                    }
                }
                if (worstIndex >= 0 && worst > epsilon)
                {
                    keep[worstIndex - first] = true;
                    spans.Push((worstIndex, i1));
                    spans.Push((i0, worstIndex));
                }
            }
            for (int i = first; i < last; i++)
            {
                if (keep[i - first])
                {
                    result.Add(pts[i]);
                }
            }
        }

        static double DistanceToLine(Point p, Point a, Point b)
        {
            double dx = b.x - a.x;
            double dy = b.y - a.y;
            double length = Math.Sqrt(dx * dx + dy * dy);
            if (length == 0)
            {
                return Math.Sqrt((p.x - a.x) * (p.x - a.x) + (p.y - a.y) * (p.y - a.y));
            }
            return Math.Abs(dx * (p.y - a.y) - dy * (p.x - a.x)) / length;
        }

        /// <summary>The smallest integer rectangle holding every point (both ends included).</summary>
        public static Rect boundingRect(MatOfPoint points)
        {
            Point[] pts = points.toArray();
            if (pts.Length == 0)
            {
                return new Rect(0, 0, 0, 0);
            }
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            foreach (Point p in pts)
            {
                minX = Math.Min(minX, p.x);
                minY = Math.Min(minY, p.y);
                maxX = Math.Max(maxX, p.x);
                maxY = Math.Max(maxY, p.y);
            }
            int x0 = (int)Math.Floor(minX);
            int y0 = (int)Math.Floor(minY);
            return new Rect(x0, y0, (int)Math.Floor(maxX) - x0 + 1, (int)Math.Floor(maxY) - y0 + 1);
        }

        /// <summary>
        /// The 3×3 CV_64FC1 homography H (H[2,2] = 1) that takes each of the four src points onto
        /// the dst point at the same index. Four points with three on a line give all zeros.
        /// </summary>
        public static Mat getPerspectiveTransform(Mat src, Mat dst)
        {
            Point[] from = src.LoadPoints();
            Point[] to = dst.LoadPoints();
            if (from.Length != 4 || to.Length != 4)
            {
                throw new ArgumentException("getPerspectiveTransform needs four points on each side.");
            }
            // u = (h0 x + h1 y + h2) / (h6 x + h7 y + 1), v = (h3 x + h4 y + h5) / (h6 x + h7 y + 1)
            double[,] a = new double[8, 9];
            for (int i = 0; i < 4; i++)
            {
                double x = from[i].x;
                double y = from[i].y;
                double u = to[i].x;
                double v = to[i].y;
                double[] rowU = { x, y, 1, 0, 0, 0, -x * u, -y * u, u };
                double[] rowV = { 0, 0, 0, x, y, 1, -x * v, -y * v, v };
                for (int j = 0; j < 9; j++)
                {
                    a[2 * i, j] = rowU[j];
                    a[2 * i + 1, j] = rowV[j];
                }
            }
            double[] h = new double[9];
            if (Solve(a, 8, h))
            {
                h[8] = 1;
            }
            else
            {
                Array.Clear(h);
            }
            Mat m = new Mat(3, 3, CvType.CV_64FC1);
            m.Store(h);
            return m;
        }

        // Gaussian elimination with partial pivoting on an n × (n + 1) augmented matrix.
        static bool Solve(double[,] a, int n, double[] x)
        {
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < n; r++)
                {
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = r;
                    }
                }
                if (Math.Abs(a[pivot, col]) < 1e-12)
                {
                    return false;
                }
                for (int j = 0; j <= n; j++)
                {
                    (a[col, j], a[pivot, j]) = (a[pivot, j], a[col, j]);
                }
                for (int r = col + 1; r < n; r++)
                {
                    double factor = a[r, col] / a[col, col];
                    for (int j = col; j <= n; j++)
                    {
                        a[r, j] -= factor * a[col, j];
                    }
                }
            }
            for (int r = n - 1; r >= 0; r--)
            {
                double sum = a[r, n];
                for (int j = r + 1; j < n; j++)
                {
                    sum -= a[r, j] * x[j];
                }
                x[r] = sum / a[r, r];
            }
            return true;
        }

        /// <summary>
        /// dst becomes dsize with src's type; each pixel (x, y) is sampled bilinearly at the source
        /// point that M maps onto it. Source pixels outside the picture count as 0.
        /// </summary>
        public static void warpPerspective(Mat src, Mat dst, Mat M, Size dsize)
        {
            double[] m = M.Load();
            if (m.Length != 9)
            {
                throw new ArgumentException("warpPerspective needs a 3×3 matrix.");
            }
            int outW = (int)dsize.width;
            int outH = (int)dsize.height;
            int rows = src.rows();
            int cols = src.cols();
            int ch = src.Channels;
            double[] s = src.Load();
            double[] d = new double[outW * outH * ch];
            double[] inv = Invert3x3(m);
            if (inv != null)
            {
                for (int y = 0; y < outH; y++)
                {
                    for (int x = 0; x < outW; x++)
                    {
                        double w = inv[6] * x + inv[7] * y + inv[8];
                        if (w == 0)
                        {
                            continue;
                        }
                        double sx = (inv[0] * x + inv[1] * y + inv[2]) / w;
                        double sy = (inv[3] * x + inv[4] * y + inv[5]) / w;
                        if (!(sx > -1 && sy > -1 && sx < cols && sy < rows))
                        {
                            continue;
                        }
                        int x0 = (int)Math.Floor(sx);
                        int y0 = (int)Math.Floor(sy);
                        double fx = sx - x0;
                        double fy = sy - y0;
                        int o = (y * outW + x) * ch;
                        AddSample(s, rows, cols, ch, x0, y0, (1 - fx) * (1 - fy), d, o);
                        AddSample(s, rows, cols, ch, x0 + 1, y0, fx * (1 - fy), d, o);
                        AddSample(s, rows, cols, ch, x0, y0 + 1, (1 - fx) * fy, d, o);
                        AddSample(s, rows, cols, ch, x0 + 1, y0 + 1, fx * fy, d, o);
                    }
                }
            }
            dst.Create(outH, outW, src.type());
            dst.Store(d);
        }

        static void AddSample(double[] s, int rows, int cols, int ch, int x, int y, double weight, double[] d, int o)
        {
            if (weight == 0 || x < 0 || y < 0 || x >= cols || y >= rows)
            {
                return;
            }
            int i = (y * cols + x) * ch;
            for (int c = 0; c < ch; c++)
            {
                d[o + c] += weight * s[i + c];
            }
        }

        static double[] Invert3x3(double[] m)
        {
            double c0 = m[4] * m[8] - m[5] * m[7];
            double c1 = m[5] * m[6] - m[3] * m[8];
            double c2 = m[3] * m[7] - m[4] * m[6];
            double det = m[0] * c0 + m[1] * c1 + m[2] * c2;
            if (det == 0 || double.IsNaN(det))
            {
                return null;
            }
            return new double[]
            {
                c0 / det, (m[2] * m[7] - m[1] * m[8]) / det, (m[1] * m[5] - m[2] * m[4]) / det,
                c1 / det, (m[0] * m[8] - m[2] * m[6]) / det, (m[2] * m[3] - m[0] * m[5]) / det,
                c2 / det, (m[1] * m[6] - m[0] * m[7]) / det, (m[0] * m[4] - m[1] * m[3]) / det,
            };
        }

        /// <summary>
        /// The outline of the rectangle with corners pt1 and pt2 (both included). A thickness
        /// above 1 paints every pixel within thickness / 2 of the outline.
        /// </summary>
        public static void rectangle(Mat img, Point pt1, Point pt2, Scalar color, int thickness)
        {
            int x0 = (int)Math.Round(Math.Min(pt1.x, pt2.x));
            int x1 = (int)Math.Round(Math.Max(pt1.x, pt2.x));
            int y0 = (int)Math.Round(Math.Min(pt1.y, pt2.y));
            int y1 = (int)Math.Round(Math.Max(pt1.y, pt2.y));
            // In OpenCV a negative thickness fills the rectangle. Here Math.Max turns a negative
            // thickness into a one-pixel outline, so nothing is ever filled.
            double half = Math.Max(thickness, 1) / 2.0;
            int reach = (int)Math.Ceiling(half);
            for (int y = y0 - reach; y <= y1 + reach; y++)
            {
                for (int x = x0 - reach; x <= x1 + reach; x++)
                {
                    int ox = Math.Max(Math.Max(x0 - x, x - x1), 0);
                    int oy = Math.Max(Math.Max(y0 - y, y - y1), 0);
                    double distance = ox > 0 || oy > 0
                        ? Math.Sqrt(ox * ox + oy * oy)
                        : Math.Min(Math.Min(x - x0, x1 - x), Math.Min(y - y0, y1 - y));
                    if (distance <= half)
                    {
                        Paint(img, x, y, color);
                    }
                }
            }
        }

        /// <summary>
        /// The outline of a circle: the pixels whose distance from center is within
        /// max(thickness, 1) / 2 of radius.
        /// </summary>
        public static void circle(Mat img, Point center, int radius, Scalar color, int thickness)
        {
            int cx = (int)Math.Round(center.x);
            int cy = (int)Math.Round(center.y);
            // In OpenCV a negative thickness fills the circle. Here Math.Max turns it into a
            // one-pixel ring, so a filled disc is never drawn.
            double half = Math.Max(thickness, 1) / 2.0;
            int reach = radius + (int)Math.Ceiling(half);
            for (int dy = -reach; dy <= reach; dy++)
            {
                for (int dx = -reach; dx <= reach; dx++)
                {
                    if (Math.Abs(Math.Sqrt(dx * dx + dy * dy) - radius) <= half)
                    {
                        Paint(img, cx + dx, cy + dy, color);
                    }
                }
            }
        }

        static void Paint(Mat img, int x, int y, Scalar color)
        {
            int ch = img.Channels;
            for (int c = 0; c < ch; c++)
            {
                img.Put(y, x, c, color.val[c]);
            }
        }
    }
}
