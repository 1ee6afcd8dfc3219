/*
 * Shows a spinning image inside an AlertDialog as a loading indicator. showLoading builds a fresh
 * ImageView with a repeating 360-degree RotateAnimation around its centre, wraps it in a dialog
 * with the HalfShadow style and shows it. HideLoading dismisses the dialog kept in the static
 * Alert field. Because Alert, builder and load are static, all LoadingView instances share them,
 * so HideLoading closes whichever dialog showLoading opened most recently. getLoadingView returns
 * a builder holding the same kind of image but leaves creating and showing the dialog to the
 * caller.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Views.Animations;

namespace Welradex.Droid
{
   public class LoadingView
    {
        private static AlertDialog Alert;
        private static AlertDialog.Builder builder;
        public static ImageView load;
        Activity activity = new Activity();
        

        public AlertDialog.Builder getLoadingView(Context context) 
            {


            load = new ImageView(context);
            load.SetImageResource(Resource.Drawable.loadingImage);

            // Pivot values of 0.5 relative to the parent on both axes turn the image about its
            // centre.
            RotateAnimation animate = new RotateAnimation(0f, 360f,
                                           Dimension.RelativeToParent, 0.5f,
                                           Dimension.RelativeToParent, 0.5f);
            animate.RepeatCount = 10000000;

            animate.Duration = 1000;
            load.StartAnimation(animate);

            builder = new AlertDialog.Builder(context);
                builder.SetView(load);
                
            return builder;
           }


        public void showLoading(Context context)

        {


            load = new ImageView(context);
            load.SetBackgroundColor(Color.Transparent);
            load.SetImageResource(Resource.Drawable.loadingImage);

            RotateAnimation animate = new RotateAnimation(0f, 360f,
                                           Dimension.RelativeToParent, 0.5f,
                                           Dimension.RelativeToParent, 0.5f);
            animate.RepeatCount = 10000000;

            animate.Duration = 700;
            load.StartAnimation(animate);

            builder = new AlertDialog.Builder(context, Resource.Style.HalfShadow);
            builder.SetView(load);

            Alert = builder.Create();
            Alert.Show();
            
        }


        public void HideLoading()
        {
            if (builder != null)
            {
               Alert.Dismiss();
            }
        }

    }
}
