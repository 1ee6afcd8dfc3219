using Android.App;
using Android.OS;
using Android.Widget;

namespace Welradex.Droid
{
    /// <summary>
    /// Shows the book chosen in MainActivity.
    /// </summary>
    [Activity(Label = "DetailActivity")]
    public class DetailActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Detail);

            TextView bookName = FindViewById<TextView>(Resource.Id.bookDetailName);
            bookName.Text = Intent.Extras.GetString("selected_Book");
        }
    }
}
