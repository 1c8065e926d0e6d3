// Stand-in for SignaturePad.Forms: the pad keeps the strokes drawn on it (Points) and renders them as a PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat
    {
        Png,
        Jpeg
    }

    public class SignaturePadView : ContentView
    {
        private Point[] _points = new Point[0];

        public event EventHandler StrokeCompleted;
        public event EventHandler Cleared;

        public Color CaptionTextColor { get; set; }
        public Color ClearTextColor { get; set; }
        public Color PromptTextColor { get; set; }
        public Color SignatureLineColor { get; set; }

        /// <summary>The drawn points; setting them draws a stroke, setting none clears the pad.</summary>
        public IEnumerable<Point> Points
        {
            get => _points;
            set
            {
                _points = (value ?? Enumerable.Empty<Point>()).ToArray();
                (_points.Length == 0 ? Cleared : StrokeCompleted)?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>A picture of the strokes (stroke colour on fill colour), or null for an empty pad.</summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, Color strokeColor, Color fillColor, Size scale, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            if (_points.Length == 0)
                return Task.FromResult<Stream>(null);
            // The PNG here always holds three-byte RGB pixels, even when format asks for Jpeg,
            // which the library encodes as JPEG; shouldCrop and keepAspectRatio are ignored, and
            // each point colours one pixel with no line to the next, while the library draws whole
            // strokes.
            int width = (int)scale.Width, height = (int)scale.Height;
            var pixels = new byte[height, width];
            foreach (var p in _points)
                if (p.X >= 0 && p.Y >= 0 && p.X < width && p.Y < height)
                    pixels[(int)p.Y, (int)p.X] = 1;
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y, x] == 1 ? strokeColor : fillColor;
                    raw.WriteByte((byte)(c.R * 255));
                    raw.WriteByte((byte)(c.G * 255));
                    raw.WriteByte((byte)(c.B * 255));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", Big(width).Concat(Big(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            var zipped = new MemoryStream();
            using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
                raw.WriteTo(z);
            Chunk(png, "IDAT", zipped.ToArray());
            Chunk(png, "IEND", new byte[0]);
            png.Position = 0;
            return Task.FromResult<Stream>(png);
        }

        private static byte[] Big(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(Big(data.Length));
            s.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (var b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(Big((int)~crc));
        }
    }
}
