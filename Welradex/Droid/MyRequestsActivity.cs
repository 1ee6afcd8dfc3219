/*
 * Shows the user's locally stored requests in two lists, item requests and rider requests, each
 * read from RequestCoreData newest first. The same list objects are handed to the adapters and
 * kept in static fields, so a tapped row's position indexes the request that row shows. Tapping a
 * completed (status 1) or deleted (status -1) request only shows a toast. Any other status passes
 * the request to the matching details activity through its static request field and starts it.
 */
using System.Collections.Generic;


using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Welradex.Droid.DB_Models;

namespace Welradex.Droid
{
    [Activity(Label = "MyRequestsActivity")]
    public class MyRequestsActivity : Activity
    {
        ListView itemsListView, ridersListView;
        Button menuDropList;  
        MenuList ML = new MenuList();
        RequestCoreData RQD = new RequestCoreData();
        public static List<Requests> itemsRequestList = new List<Requests>();
        public static List<Requests> ridersRequestList = new List<Requests>();
        List<Requests> req = new List<Requests>();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Window features must be requested before any content is set, so this call has to
            // stay ahead of SetContentView.
            base.RequestWindowFeature(WindowFeatures.NoTitle);

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ActivityMyRequests);

            itemsListView = FindViewById<ListView>(Resource.Id.ItemsListView);
            ridersListView = FindViewById<ListView>(Resource.Id.RidersListView);
            menuDropList = FindViewById<Button>(Resource.Id.dropListMenu);
            ML.InitializeMenuList(this, menuDropList);

            // A new RequestCoreData opens its own connection and creates the table if needed. On a
            // query error these lists come back empty rather than throwing.
            itemsRequestList = RQD.getItemsRequestsData();
            ridersRequestList = RQD.getRidersRequestsData();

            itemsListView.Adapter = new MyRequestsAdapter_Items(this, itemsRequestList);
            ridersListView.Adapter = new MyRequestsAdapter_Riders(this, ridersRequestList);

            itemsListView.ItemClick += ItemsListView_ItemClick;
            ridersListView.ItemClick += RidersListView_ItemClick;
        }

        private void ItemsListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e != null)
            {
                // Example: if the tapped row holds a request with status 1, the toast says the
                // request was already completed and nothing opens. With status -1 it says the
                // request was already deleted.
                if (itemsRequestList[e.Position].status == 1)
                {
                    Toast.MakeText(this, "تم إنهاء الطلب بنجاح سابقا", ToastLength.Long).Show();
                    return;
                }
                else if (itemsRequestList[e.Position].status == -1)
                {
                    Toast.MakeText(this, "تم حذف الطلب سابقا", ToastLength.Long).Show();
                    return;
                }
                else
                {
                    // The request is handed over through a static field rather than through the
                    // intent, so it is set before StartActivity.
                    MyItemRequestDetailsActivity.request = itemsRequestList[e.Position];
                    var intent = new Intent(this, typeof(MyItemRequestDetailsActivity));
                    StartActivity(intent);
                }
                
            }
        }

        private void RidersListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e != null)
            {
                // Same rules as the item list, applied to the rider list and its details activity.
                if (ridersRequestList[e.Position].status == 1)
                {
                    Toast.MakeText(this, "تم إنهاء الطلب بنجاح سابقا", ToastLength.Long).Show();
                    return;
                }
                else if (ridersRequestList[e.Position].status == -1)
                {
                    Toast.MakeText(this, "تم حذف الطلب سابقا", ToastLength.Long).Show();
                    return;
                }
                else
                {
                    MyRiderRequestDetailsActivity.request = ridersRequestList[e.Position];
                    var intent = new Intent(this, typeof(MyRiderRequestDetailsActivity));
                    StartActivity(intent);
                }
               
            }
        }
    }
}
