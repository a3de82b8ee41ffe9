// Stand-in for OpenCV for Unity: Core.flip and Core.transpose.

namespace OpenCVForUnity
{
    public static class Core
    {
        /// <summary>
        /// flipCode 0 reverses the rows (about the horizontal axis), a positive code reverses the
        /// columns (about the vertical axis), a negative code reverses both.
        /// </summary>
        public static void flip(Mat src, Mat dst, int flipCode)
        {
            int rows = src.rows();
            int cols = src.cols();
            int ch = src.Channels;
            double[] s = src.Load();
            double[] d = new double[s.Length];
            bool flipRows = flipCode <= 0;
            bool flipCols = flipCode != 0;
            for (int r = 0; r < rows; r++)
            {
                int sr = flipRows ? rows - 1 - r : r;
                for (int c = 0; c < cols; c++)
                {
                    int sc = flipCols ? cols - 1 - c : c;
                    System.Array.Copy(s, (sr * cols + sc) * ch, d, (r * cols + c) * ch, ch);
                }
            }
            dst.Create(rows, cols, src.type());
            dst.Store(d);
        }

        /// <summary>dst becomes cols × rows with dst(c, r) = src(r, c).</summary>
        public static void transpose(Mat src, Mat dst)
        {
            int rows = src.rows();
            int cols = src.cols();
            int ch = src.Channels;
            double[] s = src.Load();
            double[] d = new double[s.Length];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    System.Array.Copy(s, (r * cols + c) * ch, d, (c * rows + r) * ch, ch);
                }
            }
            dst.Create(cols, rows, src.type());
            dst.Store(d);
        }
    }
}
