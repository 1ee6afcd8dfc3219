using Android.App;
using Android.OS;
using Android.Views;
using Android.Webkit;

namespace Welradex.Droid
{
    /// <summary>
    /// Shows the privacy policy page that AboutUsActivity opens in the browser.
    /// </summary>
    [Activity(Label = "PolicyActivity")]
    public class PolicyActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Policy);

            WebView policy = FindViewById<WebView>(Resource.Id.policyWebView);
            policy.LoadUrl("https://app.example/privacy-policy/");
        }
    }
}
