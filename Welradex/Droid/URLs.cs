/*
 * Holds static relative paths for the user and item image folders and for the upload scripts.
 * These are used to build request addresses, such as the user image path in ImagesController.
 */
using System;

namespace Welradex.Droid
{
    public class URLs
    {
        public URLs()
        {

        }
        public static String ServerURL = "";
        public static String UserImagsPath = "/images/UsersImages/";
        public static String ItemsImagsPath = "/images/ItemsImages/";

        public static String uploadImage = "/images/uploads.php";
        public static String uploadItemImage = "/images/uploadItemImage.php";
    }
}
