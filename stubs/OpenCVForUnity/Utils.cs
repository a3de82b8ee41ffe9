// Stand-in for OpenCV for Unity: Utils (pixels between Unity textures and Mats) and Converters.
// Unity's pixel arrays start at the bottom row; a Mat's row 0 is the top of the picture.

using System;
using System.Collections.Generic;
using UnityEngine;

namespace OpenCVForUnity
{
    public static class Utils
    {
        /// <summary>
        /// Makes mat the camera's size, CV_8UC4, and fills it with the current frame. The pixels
        /// are read with GetPixels32(); bufferColors is not needed and is left as it is.
        /// </summary>
        public static void webCamTextureToMat(WebCamTexture webCamTexture, Mat mat, Color32[] bufferColors)
        {
            int w = webCamTexture.width;
            int h = webCamTexture.height;
            Color32[] pixels = webCamTexture.GetPixels32();
            if (pixels == null || pixels.Length != w * h)
            {
                throw new ArgumentException("The camera gave " + (pixels == null ? 0 : pixels.Length) + " pixels for a " + w + "×" + h + " frame.");
            }
            double[] values = new double[w * h * 4];
            for (int r = 0; r < h; r++)
            {
                int source = (h - 1 - r) * w;
                for (int c = 0; c < w; c++)
                {
                    Color32 p = pixels[source + c];
                    int i = (r * w + c) * 4;
                    values[i] = p.r;
                    values[i + 1] = p.g;
                    values[i + 2] = p.b;
                    values[i + 3] = p.a;
                }
            }
            mat.Create(h, w, CvType.CV_8UC4);
            mat.Store(values);
        }

        public static void matToTexture2D(Mat mat, Texture2D texture2D)
        {
            matToTexture2D(mat, texture2D, null);
        }

        /// <summary>
        /// Copies mat into the texture, which must have mat's size. One channel becomes grey with
        /// full alpha, three channels get full alpha. bufferColors, when given, must hold one
        /// colour for each of mat's pixels; its contents are left as they are.
        /// </summary>
        public static void matToTexture2D(Mat mat, Texture2D texture2D, Color32[] bufferColors)
        {
            int w = mat.cols();
            int h = mat.rows();
            if (texture2D.width != w || texture2D.height != h)
            {
                throw new ArgumentException("The texture is " + texture2D.width + "×" + texture2D.height + " but the Mat is " + w + "×" + h + ".");
            }
            if (bufferColors != null && bufferColors.Length != w * h)
            {
                throw new ArgumentException("The buffer holds " + bufferColors.Length + " colours for a " + w + "×" + h + " Mat.");
            }
            int ch = mat.Channels;
            if (ch == 2)
            {
                throw new NotSupportedException("A two-channel Mat cannot be shown as a texture.");
            }
            double[] values = mat.Load();
            Color32[] pixels = new Color32[w * h];
            for (int r = 0; r < h; r++)
            {
                int target = (h - 1 - r) * w;
                for (int c = 0; c < w; c++)
                {
                    int i = (r * w + c) * ch;
                    byte red = ToByte(values[i]);
                    if (ch == 1)
                    {
                        pixels[target + c] = new Color32(red, red, red, 255);
                    }
                    else
                    {
                        byte alpha = ch == 4 ? ToByte(values[i + 3]) : (byte)255;
                        pixels[target + c] = new Color32(red, ToByte(values[i + 1]), ToByte(values[i + 2]), alpha);
                    }
                }
            }
            texture2D.SetPixels32(pixels);
            texture2D.Apply();
        }

        static byte ToByte(double v)
        {
            return (byte)Mat.Saturate(v, 0);
        }
    }

    public static class Converters
    {
        /// <summary>The points as an n × 1 CV_32FC2 Mat.</summary>
        public static Mat vector_Point2f_to_Mat(List<Point> pts)
        {
            Mat mat = new Mat(0, 1, CvType.CV_32FC2);
            mat.StorePoints(pts.ToArray(), CvType.CV_32FC2);
            return mat;
        }
    }
}
