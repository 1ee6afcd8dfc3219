/*
 * Shows a searchable list of cities and hands the tapped city to whichever screen asked for it.
 * Cities come from the static cache when it is non-empty, otherwise from the local store through
 * StationsCoreData, and otherwise from getCities, whose results are also written to the local
 * store. A tap goes one of two ways. If a caller set isFromCreate and fromCreateNumber, the city
 * becomes CreateNewTripActivity's origin or destination. Otherwise its name, number and type, plus
 * senderId, go to QuickSearchActivity. Typing in the search box rebuilds filtered_citiesList and
 * the adapter, which draws only city names.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Gms.Ads;
using Android.Util;

namespace Welradex.Droid
{
    [Activity(Label = "CitiesListActivity")]
    public class CitiesListActivity : Activity
    {
        /// <summary>
        /// Static cache shared by every instance and read by TripDetailsActivity for city names;
        /// once it holds any city, OnCreate skips both loading steps.
        /// </summary>
        public static List<Stations> citiesList = new List<Stations>();
        /// <summary>
        /// Set by the caller before starting this activity; the click handler resets both flags
        /// after a city is assigned.
        /// </summary>
        public static bool isFromCreate = false;
        /// <summary>
        /// A value of 1 makes the picked city the trip origin and 2 the destination; any other
        /// value opens CreateNewTripActivity without assigning anything and leaves both flags as
        /// they were.
        /// </summary>
        public static int fromCreateNumber = 0;
        /// <summary>
        /// Static, so it keeps the last received value when an intent arrives without extras.
        /// </summary>
        static int senderId;

        /// <summary>
        /// Full unfiltered copy of the cities, used as the source for every search.
        /// </summary>
        public ObservableCollection<Stations> obsrv_citiesList = new ObservableCollection<Stations>();
        /// <summary>
        /// The collection the current adapter was built from; click positions index into it, so the
        /// two must always be replaced together.
        /// </summary>
        public ObservableCollection<Stations> filtered_citiesList = new ObservableCollection<Stations>();
        StationsCoreData SCD = new StationsCoreData();

		ListView citiesListView;
        EditText searchtxt;

        protected override void OnCreate(Bundle savedInstanceState)
		{
			this.RequestWindowFeature (WindowFeatures.NoTitle);
			base.OnCreate (savedInstanceState);

            if (citiesList.Count() == 0)
            {
                citiesList = SCD.getAllCities();

            }
            if (citiesList.Count() == 0)
            {
                // Reached only when the local store returned nothing; this fetches the cities and
                // saves them so later launches read them locally.
                InitializeCities();
            }

            SetContentView (Resource.Layout.CitiesList);

            searchtxt = FindViewById<EditText>(Resource.Id.cities_searchtxt);
			citiesListView = FindViewById<ListView>(Resource.Id.citiesList);

            foreach (Stations city in citiesList)
            {
                obsrv_citiesList.Add(city);
                filtered_citiesList.Add(city);
            }

            citiesListView.Adapter = new CitiesListAdapter(this, filtered_citiesList);

            if (this.Intent.Extras != null)
            {
                // Bundle.GetInt returns 0 when the key is absent.
                senderId = this.Intent.Extras.GetInt("senderId");

            }

            searchtxt.TextChanged += searchtxt_TextChanged;

            citiesListView.ItemClick += ListView_ItemClick;

        }

        private void ListView_ItemClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e != null)
            {

                if (isFromCreate)
                {
                    if (fromCreateNumber == 1)
                    {
                        // e.Position is a row of the currently shown, possibly filtered list, not
                        // of the full list.
                        CreateNewTripActivity.from = filtered_citiesList[e.Position];
                        isFromCreate = false;
                        fromCreateNumber = 0;
                    }
                    else if (fromCreateNumber == 2)
                    {
                        CreateNewTripActivity.to = filtered_citiesList[e.Position];
                        isFromCreate = false;
                        fromCreateNumber = 0;
                    }


                    var CreateTrip = new Intent(Android.App.Application.Context, typeof(CreateNewTripActivity));
                    this.StartActivity(CreateTrip);

                }
                else
                {
                    // Only these three fields and senderId go to QuickSearchActivity, packed into
                    // a Bundle.
                    Stations x = filtered_citiesList[e.Position];

				    var QuickSearch = new Intent(this, typeof(QuickSearchActivity));

				    Bundle bundle = new Bundle();
				    bundle.PutString("name", x.name);
				    bundle.PutInt("number", x.number);
				    bundle.PutString("type", x.type);
				    bundle.PutInt("senderId", senderId);
				    QuickSearch.PutExtras(bundle);

				    this.StartActivity(QuickSearch);
                }

				
			}
			else {
						
				}
		}


		/// <summary>
		/// Fetches the cities, copies each one field by field into a Cities record for the local
		/// store, then replaces the static cache. If the fetch failed, the list is empty, so
		/// nothing is stored and the cache stays empty.
		/// </summary>
		public static void InitializeCities()
		{
            StationsCoreData SCD = new StationsCoreData();
            List<Stations> cities = getCities();

            foreach (var station in cities)
            {
                var newStation = new Cities();
                newStation.number = station.number;
                newStation.name = station.name;
                newStation.type = station.type;
                newStation.zone = station.zone;
                SCD.insertCity(newStation);
            }

            citiesList = cities;
		}

        /// <summary>
        /// Any exception during the fetch is logged and swallowed, so the caller gets an empty
        /// list.
        /// </summary>
        private static List<Stations> getCities()

        {
            var stations = new Stations();

            List<Stations> citiesList = new List<Stations>();
            try
            {
                citiesList = stations.getAllCities();
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return citiesList;
        }

        /// <summary>
        /// An empty search box restores the full list.
        /// </summary>
        private void searchtxt_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (searchtxt.Text == "")
            {
                // A new collection is built so that later filtering never changes
                // obsrv_citiesList.
                filtered_citiesList = new ObservableCollection<Stations>(obsrv_citiesList);
                citiesListView.Adapter = new CitiesListAdapter(this, filtered_citiesList);
			}
            else
            {
                Console.WriteLine("الرياض" == searchtxt.Text);

                // Matching is an ordinal, case-sensitive substring test on the name.
                ObservableCollection<Stations> matches = new ObservableCollection<Stations>((obsrv_citiesList.Where(x => x.name.Contains(searchtxt.Text))));

                if (matches != null)
                {
                    // When no city matches, the previous results and adapter stay on screen. For
                    // example, adding a letter that matches nothing leaves the last matching
                    // cities visible.
                    if (matches.Count > 0)
                    {
                        filtered_citiesList = matches;
                        citiesListView.Adapter = new CitiesListAdapter(this, filtered_citiesList);
                    }
                }
                else
                {
                    citiesListView.Adapter = new CitiesListAdapter(this, obsrv_citiesList);
                }
            }
        }

    }

    /// <summary>
    /// Binds a collection of stations to rows that show only the city name.
    /// </summary>
    public class CitiesListAdapter : BaseAdapter
    {

        public List<Stations> cities;

        Activity activity;
        ObservableCollection<Stations> shownCities = new ObservableCollection<Stations>();
        public CitiesListAdapter(Activity activity, ObservableCollection<Stations> cities)
        {
            this.activity = activity;
            // Keeps the caller's collection by reference, so Count and GetView follow whatever
            // that collection holds.
            this.shownCities = cities;

        }

        public override int Count
        {
            get { return shownCities.Count; }
        }

        public override View GetView(int position, View convertView,
                                    ViewGroup parent)
        {
            // Reuses a recycled row when Android supplies one and inflates citylist_item only
            // otherwise.
            View view = convertView ?? activity.LayoutInflater.Inflate(
                Resource.Layout.citylist_item, parent, false);

            TextView Name = view.FindViewById<TextView>(Resource.Id.city_name);

            Stations item = shownCities[position];
            Name.Text = item.name;

            return view;
        }


        public override Java.Lang.Object GetItem(int position)
        {
            // Returns no Java object; callers read the station by position from their own
            // collection instead.
            return null;
        }

        public override long GetItemId(int position)
        {
            // The row id is the station's id, not its position.
            return shownCities[position].id;
        }



    }
}
