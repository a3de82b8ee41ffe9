// Stand-in for the Unity engine: textures, sprites and the device camera, which plays the image
// files named in Player.CameraImages.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; }
        public virtual int height { get; }
    }

    public class Texture2D : Texture
    {
        readonly int w, h;
        readonly Color32[] pixels;
        static uint[] crcTable;

        /// <summary>
        /// format and mipmap are ignored: pixels are always kept as Color32, unlike Unity, where
        /// the format sets the storage and mipmap adds mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width;
            h = height;
            pixels = new Color32[width * height];
            Player.LiveTextures++;
        }

        public override int width
        {
            get { return w; }
        }

        public override int height
        {
            get { return h; }
        }

        // Pixels go bottom row first, each row left to right.
        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != pixels.Length)
            {
                throw new UnityException("SetPixels32 needs " + pixels.Length + " colors, got " + colors.Length);
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>
        /// Does nothing here, as there is no GPU copy; in Unity this uploads the pixels to the
        /// graphics card.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream image = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(image, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 4];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color32 p = pixels[y * w + x];
                        row[1 + x * 4] = p.r;
                        row[2 + x * 4] = p.g;
                        row[3 + x * 4] = p.b;
                        row[4 + x * 4] = p.a;
                    }
                    zlib.Write(row, 0, row.Length);
                }
            }
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, w);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), h);
            header[8] = 8;
            header[9] = 6;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", image.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 4];
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 0);
            data.CopyTo(chunk, 4);
            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number, 0, 4);
            png.Write(chunk, 0, chunk.Length);
            BinaryPrimitives.WriteUInt32BigEndian(number, Crc(chunk));
            png.Write(number, 0, 4);
        }

        static uint Crc(byte[] bytes)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFF;
        }

        internal static Texture2D FromFile(string path)
        {
            DecodedImage image = DecodedImage.Load(path);
            Texture2D texture = new Texture2D(image.width, image.height, TextureFormat.RGBA32, false);
            texture.SetPixels32(image.pixels);
            texture.name = Path.GetFileNameWithoutExtension(path);
            return texture;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored and the sprite covers the whole texture, where Unity cuts
            // the sprite to rect around pivot.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public struct WebCamDevice
    {
        internal WebCamDevice(string name, bool isFrontFacing)
        {
            this.name = name;
            this.isFrontFacing = isFrontFacing;
        }

        public string name { get; }
        public bool isFrontFacing { get; }
    }

    public class WebCamTexture : Texture
    {
        readonly int requestedWidth, requestedHeight;
        DecodedImage[] frames = new DecodedImage[0];
        int playFrame;

        /// <summary>
        /// deviceName is not used; frames come from the files in Player.CameraImages, read when
        /// Play is called.
        /// </summary>
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
        }

        public static WebCamDevice[] devices
        {
            // Always one back-facing device named Camera, unlike Unity, which lists the device's
            // cameras.
            get { return new[] { new WebCamDevice("Camera", false) }; }
        }

        public float requestedFPS { get; set; } = 30;

        public int videoRotationAngle
        {
            get { return 0; }
        }

        public bool videoVerticallyMirrored
        {
            get { return false; }
        }

        public bool isPlaying { get; private set; }

        // With no image files the camera plays but never delivers a frame.
        public bool didUpdateThisFrame
        {
            // True on every frame while playing with images, where Unity reports true only on
            // frames when the camera delivered a new picture.
            get { return isPlaying && frames.Length > 0; }
        }

        public override int width
        {
            get { return frames.Length > 0 ? Current.width : requestedWidth; }
        }

        public override int height
        {
            get { return frames.Length > 0 ? Current.height : requestedHeight; }
        }

        DecodedImage Current
        {
            get { return frames[(Player.frameCount - playFrame) % frames.Length]; }
        }

        public void Play()
        {
            frames = Array.ConvertAll(Player.CameraImages ?? new string[0], DecodedImage.Load);
            playFrame = Player.frameCount;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public Color32[] GetPixels32()
        {
            return frames.Length > 0 ? (Color32[])Current.pixels.Clone() : new Color32[width * height];
        }
    }

    // A PNG or JPEG file decoded to pixels, bottom row first; decoded once per file and change.
    sealed class DecodedImage
    {
        static readonly Dictionary<string, DecodedImage> cache = new Dictionary<string, DecodedImage>();
        public int width, height;
        public Color32[] pixels;
        DateTime written;

        public static DecodedImage Load(string path)
        {
            path = Path.GetFullPath(path);
            DateTime written = File.GetLastWriteTimeUtc(path);
            if (cache.TryGetValue(path, out DecodedImage known) && known.written == written)
            {
                return known;
            }
            ImageResult result = ImageResult.FromMemory(File.ReadAllBytes(path), ColorComponents.RedGreenBlueAlpha);
            DecodedImage image = new DecodedImage { width = result.Width, height = result.Height, written = written };
            image.pixels = new Color32[result.Width * result.Height];
            byte[] data = result.Data;
            for (int y = 0; y < result.Height; y++)
            {
                int from = (result.Height - 1 - y) * result.Width * 4;
                for (int x = 0; x < result.Width; x++)
                {
                    int i = from + x * 4;
                    image.pixels[y * result.Width + x] = new Color32(data[i], data[i + 1], data[i + 2], data[i + 3]);
                }
            }
            cache[path] = image;
            return image;
        }
    }
}
