/*
 * Converts images between files, streams, Base64 text and Xamarin.Forms ImageSource values.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace RenlaLor.Helpers
{
    public class ImageHelper
    {
        /// <summary>
        /// Returns the whole file as Base64, or an empty string if the file cannot be opened or
        /// read, because every exception is swallowed.
        /// </summary>
        public static string ImageToBase64Str(string imgPath)
        {
            string output = "";
            try
            {
                using FileStream fileOnDisk = new FileStream(imgPath, FileMode.Open, FileAccess.Read);
                using BinaryReader binaryReader = new BinaryReader(fileOnDisk);
                byte[] imgContent;
                long totalBytes = new System.IO.FileInfo(imgPath).Length;
                imgContent = binaryReader.ReadBytes((Int32)totalBytes);
                output = Convert.ToBase64String(imgContent);
            }
            catch
            {
            }
                        
            return output;
        }

        public static ImageSource Base64StrToImage(String  base64Str)
        {
            // The Base64 text is decoded each time the stream factory runs, so invalid input
            // throws only when the image is loaded.
            return  ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(base64Str)));
        }

        public static String Base64StreamToStr(Stream image)
        {
            // Reads from the stream's current position, so a stream that is not at its start
            // yields fewer bytes than its Length.
            Int32 length = (Int32)image.Length;
            BinaryReader br = new BinaryReader(image);
            Byte[] data = br.ReadBytes(length);
            return Convert.ToBase64String(data);
        }
    }
}
