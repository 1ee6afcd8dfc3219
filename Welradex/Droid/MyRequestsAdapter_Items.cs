/*
 * Binds item requests to rows of a ListView, showing each request's name and the city names for
 * its from and to ids. The names are looked up through one StationsCoreData instance kept for the
 * adapter's lifetime. Rows slide in from the left every time they are bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Java.Lang;

namespace Welradex.Droid
{
    [Activity(Label = "MyRequestsAdapter_Items")]
    public class MyRequestsAdapter_Items : BaseAdapter
    {
        Activity activity;
        public List<DB_Models.Requests> requests = new List<DB_Models.Requests>();
        StationsCoreData SCD = new StationsCoreData();
        public MyRequestsAdapter_Items(Activity activity, List<DB_Models.Requests> requestsResult)
        {
            this.activity = activity;
            // Keeps the caller's list itself rather than a copy, so the activity's static list and
            // this adapter see the same objects.
            requests = requestsResult;

        }
        public override int Count
        {
            get
            {
                return requests.Count;
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses a recycled row when the ListView passes one. Because of this, every field is
            // overwritten on each bind rather than assumed empty.
            View view = convertView ??activity.LayoutInflater.Inflate(Resource.Layout.myRequestRow, parent, false);
            try
            {var name = view.FindViewById<TextView>(Resource.Id.name);
                        var fromSpinner = view.FindViewById<TextView>(Resource.Id.fromSpinner);
                        var toSpinner= view.FindViewById<TextView>(Resource.Id.toSpinner);

                var requestItem = requests[position];

                name.Text = requestItem.name;
                 fromSpinner.Text = SCD.getCityName(requestItem.from);
                 toSpinner.Text = SCD.getCityName(requestItem.to);

                // Moves the row from 500 pixels left of its place to its place over 400 ms. This
                // also runs for recycled rows.
                Animation anim = new TranslateAnimation(-500, 0, 0, 0);
                anim.Duration = 400;
                anim.Start();
                view.StartAnimation(anim);
                return view;
            }
            catch(System.Exception ex)
            {
                // Any failure while binding is logged, and the row is returned as it stands.
                System.Console.Write(ex.Message);
                return view;
            }
          
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // The row id is the request's id field, so it does not change with sort order.
            return requests[position].id;
        }
    }
}
