/*
 * Lists airports in a ListActivity and, on a tap, hands the chosen station to
 * AirportSearchActivity through its static airport field before starting it. The airport list is
 * held in a static field. It is loaded from StationsCoreData only while it is empty, and every
 * later instance in the same process reuses it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Welradex.Droid
{
    [Activity(Label = "AirportsListActivity")]
    public class AirportsListActivity : ListActivity
    {
        private StationsCoreData SCD = new StationsCoreData();
        public static List<Stations> airportsList = new List<Stations>();
        public static Airports airport = new Airports();


        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Requesting NoTitle has to come before any content is added to the window, so it
            // precedes base.OnCreate.
            Window.RequestFeature(WindowFeatures.NoTitle);

            base.OnCreate(savedInstanceState);

            //إذا كانت القائمة فارغة, خذها من قاعدة البيانات
            if (airportsList.Count == 0)
            {
                airportsList = SCD.getAllAirports();
            }

            AirportsListAdapter ListDataAdapter = new AirportsListAdapter(this);
            // Airports must be assigned before the list asks for Count, because Count reads it
            // without a null check.
            ListDataAdapter.Airports = airportsList;

            ListAdapter = ListDataAdapter;
            ListView.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(ListView_ItemClick);

        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes airportsList directly; this works because the adapter shows that
            // same list in the same order.
            AirportSearchActivity.airport = airportsList[e.Position];

            StartActivity(new Intent(Android.App.Application.Context, typeof(AirportSearchActivity)));
        }


    }

    public class AirportsListAdapter : BaseAdapter
    {
        public List<Stations> Airports;

        Activity activity;

        public AirportsListAdapter(Activity activity)
        {
            this.activity = activity;
        }

        public override int Count { get { return Airports.Count; } }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ??
                        activity.LayoutInflater.Inflate(
                            Resource.Layout.AirportSearchItem, parent, false);

            TextView airportName = view.FindViewById<TextView>(Resource.Id.as_name);

            var airport = Airports[position];

            airportName.Text = airport.name;

            return view;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // Each row's id is the station's id, not its position.
            return Airports[position].id;
        }
    }
}
