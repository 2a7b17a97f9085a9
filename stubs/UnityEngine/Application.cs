// Stand-in for the Unity engine (namespace UnityEngine): the application and the engine's log.
// The player runs on Linux from the working directory; Quit only raises QuitRequested, which the
// Player (stubs/Player) watches to stop; Debug.Log reaches the callback registered with
// RegisterLogCallback; CaptureScreenshot writes a blank (black) PNG of the screen's size, as there
// is no picture to capture.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static LogCallback logCallback = null;

        public static string dataPath { get { return Directory.GetCurrentDirectory(); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static bool isEditor { get { return false; } }

        public static bool runInBackground { get; set; }

        /// <summary>
        /// Host hook: set once the game has asked to quit.
        /// </summary>
        public static bool QuitRequested { get; private set; }

        public static void Quit()
        {
            QuitRequested = true;
        }

        /// <summary>
        /// Registering again replaces the callback.
        /// </summary>
        public static void RegisterLogCallback(LogCallback handler)
        {
            logCallback = handler;
        }

        internal static void CallLogCallback(string condition, string stackTrace, LogType type)
        {
            if (logCallback != null)
                logCallback(condition, stackTrace, type);
        }

        /// <summary>
        /// Writes an 8-bit RGB PNG of Screen.width x Screen.height, all black.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            int width = Math.Max(1, Screen.width);
            int height = Math.Max(1, Screen.height);
            MemoryStream scanlines = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(scanlines, CompressionLevel.Optimal, true))
            {
                // Each row: filter type 0, then 3 zero bytes a pixel.
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                    zlib.Write(row, 0, row.Length);
            }
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            using (FileStream file = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                WritePngChunk(file, "IHDR", header);
                WritePngChunk(file, "IDAT", scanlines.ToArray());
                WritePngChunk(file, "IEND", new byte[0]);
            }
        }

        private static void WritePngChunk(Stream output, string type, byte[] content)
        {
            byte[] typeAndContent = new byte[4 + content.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typeAndContent, 0);
            Array.Copy(content, 0, typeAndContent, 4, content.Length);
            byte[] number = new byte[4];
            WriteBigEndian(number, 0, content.Length);
            output.Write(number, 0, 4);
            output.Write(typeAndContent, 0, typeAndContent.Length);
            WriteBigEndian(number, 0, (int)Crc32(typeAndContent));
            output.Write(number, 0, 4);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>
        /// The CRC-32 PNG chunks end with (polynomial 0xEDB88320).
        /// </summary>
        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return crc ^ 0xFFFFFFFF;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.CallLogCallback(message == null ? "Null" : message.ToString(), Environment.StackTrace, LogType.Log);
        }
    }
}
