/*
 * Reads and writes the Cities and Airports tables of the local SQLite file and converts their rows
 * into Stations objects with name, number and type. The constructor creates both tables. Rows are
 * looked up by their number field, and cities also carry a zone that groups them. Only
 * createAirportsTable lets errors escape. List methods return whatever was collected before an
 * error, name lookups fall back to the number as text, and the counter and zone lookups return 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SQLite;
using Welradex.Droid;

namespace Welradex.Droid

{
    public class StationsCoreData
    {
        SQLiteConnection conn = new SQLiteConnection(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "WelradexCoreData.db3"), true);
        public StationsCoreData()
        {
            createCitiesTable();
            createAirportsTable();
        }
        public string createCitiesTable()
        {
            try
            {

                conn.CreateTable<Cities>();
                return "Cities Talbe is Created";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string insertCity(Cities city)
        {
            try
            {

                conn.Insert(city);
                // The returned text is the same for any city; a failure returns the exception
                // message instead.
                return "Makkah Inserted ";
            }
            catch (Exception ex)
            {
                string x = ex.Message;
                return x;
            }
        }

        public List<Stations> getAllCities()
        {
            List<Stations> cities = new List<Stations>();
            try
            {


                TableQuery<Cities> citiesCore = conn.Table<Cities>();
                foreach (var city in citiesCore)
                {
                    Stations s = new Stations();
                    s.name = city.name;
                    s.number = city.number;
                    s.type = city.type;
                    cities.Add(s);
                }

                return cities;
            }
            catch (Exception ex)
            {
                // A failure during iteration returns the cities already converted, so callers
                // cannot tell a partial list from a complete one.
                return cities;
            }
        }


        public int citiesCounter()
        {
            List<Stations> cities = new List<Stations>();
            try
            {


                TableQuery<Cities> citiesCore = conn.Table<Cities>();
                // Count() on the TableQuery runs a count query in SQLite rather than loading the
                // rows.
                return citiesCore.Count();
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public string getCityName(int number)
        {
            try
            {
               // First() throws when no city has this number, and the catch returns the number as
               // text, e.g. 7 gives "7".
               var city =   conn.Table<Cities>().Where(x => x.number == number).First();
                return city.name;
            }
            catch (Exception ex)
            {
                return number.ToString();
            }
        }

        public Stations getCityByNumber(int cityNumber)
        {
            Stations station = new Stations();
            try
            {
                var city = conn.Table<Cities>().Where(x => x.number == cityNumber).First();
                station.name = city.name;
                station.number = city.number;
                station.type = city.type;
                return station;
            }
            catch (Exception ex)
            {
                // With no match, the empty Stations created above is returned with its fields at
                // their defaults.
                return station;
            }
        }
        public int getCityZone(int cityNumber)
        {
            try
            {
                var city = conn.Table<Cities>().Where(x => x.number == cityNumber).First();
                return city.zone;
            }
            catch (Exception ex)
            {
                // 0 comes back both for a missing city and on any error, so it cannot be told
                // apart from a city stored with zone 0.
                return 0;
            }
        }
        public List<int> getZoneCities(int zone)
        {

            List<int> cities = new List<int>();

            try
            {
               // The Where becomes a SQL filter on the zone column, and only city numbers are
               // kept, e.g. zone 2 holding cities 3 and 5 gives [3, 5].
               var CitiesDb =  conn.Table<Cities>().Where(x => x.zone == zone);

                foreach(var c in CitiesDb)
                {
                    cities.Add(c.number);
                }
            }
            catch (Exception ex)
            {
                var x = ex.Message;
            }
            return cities;
        }
        public void createAirportsTable()
        {
            // Unlike createCitiesTable, there is no try here, so a failure throws out of the
            // constructor.
            conn.CreateTable<Airports>();
        }

        public int insertAirports(Airports airport)
        {
            try
            {
                conn.Insert(airport);
                return 1;
            }
            catch (Exception ex)
            {
                // Returns 1 on success and -1 on any error, unlike insertCity, which returns text.
                return -1;
            }
        }

        public List<Stations> getAllAirports()
        {
            List<Stations> airports = new List<Stations>();
            try
            {


                TableQuery<Airports> airportsCore = conn.Table<Airports>();
                foreach (var airport in airportsCore)
                {
                    Stations s = new Stations();
                    s.name = airport.name;
                    s.number = airport.number;
                    s.type = airport.type;
                    airports.Add(s);
                }

                return airports;
            }
            catch (Exception ex)
            {
                return airports;
            }
        }

        public string getAirportName(int number)
        {
            try
            {
                var airport = conn.Table<Airports>().Where(x => x.number == number).First();
                return airport.name;
            }
            catch (Exception ex)
            {
                return number.ToString();
            }
        }
    }
}
