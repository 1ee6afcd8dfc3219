/*
 * Lists the dates from HijriDate.getTwoWeeksDates so the user can pick a trip date. The tapped
 * date is written into CreateNewTripActivity's static trip, and that screen is started again so it
 * shows the new date.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.Graphics;

namespace Welradex.Droid
{
    [Activity(Label = "TripDateActivity")]
    public class TripDateActivity : ListActivity
    {        
        ListView datesList;
        Button selectDate,menuDropList;
        MenuList ML = new MenuList();
        HijriDate HD = new HijriDate();
        /// <summary>
        /// Kept after OnCreate because the list positions index into it in OnListItemClick.
        /// </summary>
        List<HDate> HijriDates;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.TripDate);
            datesList = FindViewById<ListView>(Resource.Id.datesList);
            menuDropList = FindViewById<Button>(Resource.Id.dropDownMenu);
            ML.InitializeUserMenuList(this, menuDropList);
            HijriDates = HD.getTwoWeeksDates();
            List<String> myDates = new List<String>();
            // count only tells the first two entries apart. The first gets a fixed label with no
            // date, the second gets a prefix before its date, and later ones show just the date.
            // So myDates keeps the same length and order as HijriDates.
            int count = 1;
            
            foreach(HDate h in HijriDates)
            {
                if (count == 1)
                {
                    myDates.Add("  اليوم  ");
                    count++;
                }
                else if (count == 2)
                {
                    myDates.Add(" غدا   " + h.hijriDate);
                    count++;
                }else
                {
                    myDates.Add(h.hijriDate);
                }
            }
            
            ListAdapter = new ArrayAdapter<String>(this, Android.Resource.Layout.SimpleListItem1, myDates);
        }

        protected override void OnListItemClick(ListView l, View v, int position, long id)
        {
            DateTime selectedDate = HijriDates[position].date;
            
            CreateNewTripActivity.trip.date = selectedDate;
            
            StartActivity(new Intent(Application.Context, typeof(CreateNewTripActivity)));
        }
    }
}
