/*
 * Lists the available cities and reports the tapped one to whichever screen the static from field
 * names. The city list is a static cache. OnCreate fills it from StationsCoreData when it is
 * empty; if it is still empty, OnCreate fetches it through Stations.getAllCities and inserts each
 * city with StationsCoreData.insertCity. The value of from picks the receiver: 1 for
 * MyInfoActivity.myCity and 2 for CustomSearchPageActivity.city. It must be set before this
 * activity starts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Welradex.Droid
{
    //There are the list of available cities to serve with the WELRADEX application
    [Activity(Label = "CitiesListActivity")]
    public class MyInfoCityActivity : ListActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);

            base.OnCreate(savedInstanceState);

            //If List is empty, use the Coredata to bring the cities list
            if (citiesList.Count() == 0) {
                citiesList = SCD.getAllCities();
            }

            //If it's empty again, this means that it's the first time to launch the application so it must bring data from the internet
            if (citiesList.Count() == 0)
            {
                InitializeCities();
            }

            // obsrv_citiesList is an instance field, so it starts empty on each OnCreate and
            // receives the cities in list order.
            foreach (Stations city in citiesList)
            {
                obsrv_citiesList.Add(city);
            }

            CitiesListAdapter ListDataAdapter = new CitiesListAdapter(this, obsrv_citiesList);
            ListDataAdapter.cities = citiesList;

            ListAdapter = ListDataAdapter;
            ListView.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(ListView_ItemClick);
        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e != null)
            {
                // Any other value of from, including the initial 0, ignores the tap.
                switch (from)
                {
                    case 1:
                        MyInfoActivity.myCity = citiesList[e.Position];
                        StartActivity(new Intent(Android.App.Application.Context, typeof(MyInfoActivity)));
                        break;

                    case 2:
                        CustomSearchPageActivity.city = citiesList[e.Position];
                        StartActivity(new Intent(Android.App.Application.Context, typeof(CustomSearchPageActivity)));
                        break;
                    default:

                        break;

                }

            }
            else { 
            }
        }

        /// <summary>
        /// Copies the number, name, type and zone of each fetched station into a Cities record for
        /// insertCity. It then uses the fetched list directly, so this launch needs no second read.
        /// </summary>
        void InitializeCities()
        {
            List<Stations> tempCities = getCities();

            foreach (Stations singleCity in tempCities)
            {
                Cities cityToInsert = new Cities();

                cityToInsert.number = singleCity.number;
                cityToInsert.name = singleCity.name;
                cityToInsert.type = singleCity.type;
                cityToInsert.zone = singleCity.zone;

                SCD.insertCity(cityToInsert);
            }

            citiesList = tempCities;
        }

        static List<Stations> getCities()
        {
            Stations stations = new Stations();

            List<Stations> citiesList = new List<Stations>();

            try
            {
                // Any exception is written to the console and an empty list is returned.
                // InitializeCities then inserts nothing, and the list stays empty until the next
                // OnCreate tries again.
                citiesList = stations.getAllCities();
            }

            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return citiesList;
        }

        private StationsCoreData SCD = new StationsCoreData();
        ObservableCollection<Stations> obsrv_citiesList = new ObservableCollection<Stations>();

        public static int from = 0;
        public static List<Stations> citiesList = new List<Stations>();
    }

         /// <summary>
         /// cities must be assigned before Count is read; each row id is the city's id rather than
         /// its position.
         /// </summary>
         public class MyInfoCityAdapter : BaseAdapter
    {
        public List<Stations> cities;

        Activity activity;

        public MyInfoCityAdapter(Activity activity)
        {
            this.activity = activity;
        }

        public override int Count { get { return cities.Count; } }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ??
                        activity.LayoutInflater.Inflate(
                            Resource.Layout.MyInfoCityItem, parent, false);

            TextView cityName = view.FindViewById<TextView>(Resource.Id.myInfo_city_name);

            var city = cities[position];

            cityName.Text = city.name;

            return view;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return cities[position].id;
        }
    }
}
