/*
 * Shows a top bar whose menu button pops up my_menu_list. Picking an item toasts its order and id,
 * then starts an activity chosen by the item's Order.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    [Activity(Label = "CustomTopBarActivity")]
    public class CustomTopBarActivity : Activity
    {
        private Button menuList;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.CustomTopBar);

            menuList = FindViewById<Button>(Resource.Id.menu_bar);

            // A new PopupMenu and handler are built on every tap, so each popup has exactly one
            // click handler.
            menuList.Click += (s, arg) =>
            {
                PopupMenu menu = new PopupMenu(this, menuList);
                menu.Inflate(Resource.Menu.my_menu_list);
                 
                menu.MenuItemClick += (s1, arg1) =>
                {  
                    string SelectedMenuItem = arg1.Item.Order.ToString() + " -- " + arg1.Item.ItemId.ToString();     
                    Toast.MakeText(this, SelectedMenuItem, ToastLength.Long).Show();

                    // The Order value picks the screen: 1 is StartActivity, 2 is
                    // QuickSearchActivity and 3 is AboutUsActivity. Any other order only shows the
                    // toast.
                    if (arg1.Item.Order == 1) {
                        Intent i = new Intent(this, typeof(StartActivity));
                        StartActivity(i);

                    }
                    else if (arg1.Item.Order == 2) {
                        Intent i = new Intent(this, typeof(QuickSearchActivity));
                        StartActivity(i);
                    }
                    else if (arg1.Item.Order == 3) {
                        Intent i = new Intent(this, typeof(AboutUsActivity));
                        StartActivity(i);
                    }

                };             
                menu.Show();
            };
        
        }
    }
}
