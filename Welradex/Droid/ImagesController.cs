/*
 * Downloads user images over HTTP and decodes them into Android bitmaps. GetImageBitmapFromUrl
 * does the blocking download and decode. The SetDriverImage methods build the address from
 * URLs.UserImagsPath plus an image name, skip the download when the name is empty, and write
 * errors to the console instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using Java.Net;

using System.Net;
using Android.Provider;
using Android.Widget;

namespace Welradex.Droid
{
   public static class ImagesController
    {
        public static Dictionary<string, Bitmap> UsersImages = new Dictionary<string, Bitmap>();
        /// <summary>
        /// Blocks the calling thread until the whole response is downloaded, and network errors
        /// propagate to the caller. It returns null for an empty body, and DecodeByteArray also
        /// yields null when the bytes are not a decodable image.
        /// </summary>
        public static Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;
        }
        public static Bitmap SetDriverImage(string userImageName)
        {
            Bitmap imageBitmap = null;
            // An empty name returns null without any network call. Any exception from the download
            // is written to the console and null is returned.
            if (userImageName != "")
            {
                try
                {

                    imageBitmap = GetImageBitmapFromUrl(URLs.UserImagsPath + userImageName);
                    return imageBitmap;
                }
                catch (Exception ex)
                {
                    System.Console.Write(ex.Message);
                }
            }
            else
            {
                return imageBitmap;
            }
            return imageBitmap; 
        }
        public static Bitmap SetDriverImageInBackground(string userImageName)
        {
            Bitmap imageBitmap = null;
            if (userImageName != "")
            {
                try
                {
                    // The download runs on a task started here. The continuation is bound to the
                    // synchronization context current at the call, and creating that scheduler
                    // throws when there is none, which lands in the catch below.
                    Task task = new Task(() =>
                    {
                        imageBitmap = GetImageBitmapFromUrl(URLs.UserImagsPath + userImageName);
                    });
                    task.ContinueWith(t =>
                    {
                        return imageBitmap;
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    task.Start();
                }
                catch (Exception ex)
                {
                    System.Console.Write(ex.Message);
                }
            }
            else
            {
                return imageBitmap;
            }
            return imageBitmap;
        }
    }
}
