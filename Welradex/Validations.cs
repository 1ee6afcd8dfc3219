using System;
using System.Linq;

/**
* All Validations for Text, Numbers and Fields in the app.
*/


namespace Welradex
{
    public class Validations
    {
        // constructor
        public Validations()
        {
        }
        // function which returns string with English Numbers
        public String toEnglishNumber(String input)
        {
            String output = "";
            for (int x = 0; x < input.Length; x++)
            {
                char c = input[x];
                if (char.IsDigit(c))
                {
                    output += (char.GetNumericValue(input, x));
                }
                else
                {
                    output += input[x];
                }
            }
            return output;
        }

        // checking the format of Mobile Number
        // make sure mobile number is valid 
        public bool CheckMobile(String mobile)
        {
            try
            {
                int num = int.Parse(mobile);
            }
            catch (Exception ignore)
            {
                return false;
            }
            if (mobile.Length != 10)
            {
                return false;
            }
            else if (!mobile.StartsWith("05"))
            {
                return false;
            }
            return true;
        }
        // checking the format of A National ID Number
        // make sure th ID is valid before you submit 
        public bool CheckNationalID(String nationalID)
        {
            try
            {
                int num = int.Parse(nationalID);
            }
            catch (Exception ignore)
            {
                return false;
            }
            if (nationalID.Length != 10)
            {
                return false;
            }
            else if (!nationalID.StartsWith("1"))
            {
                return false;
            }
            return true;
        }

        // to checking the age
        // allow only two-digit ages from 15 up
        public bool CheckAge(String age)
        {
            int num;
            try
            {
                num = int.Parse(age);
            }
            catch (Exception ignore)
            {
                return false;
            }
            if (age.Length != 2)
            {
                return false;
            }
            else if (num < 15)
            {
                return false;
            }
            return true;
        }
        // to checking the riders count
        // allow only counts from 1 to 15
        public bool CheckRidersCount(String ridersCount)
        {
            int num;

            try
            {
                num = int.Parse(ridersCount);
            }
            catch (Exception ignore)
            {
                return false;
            }
            if (num > 15)
            {
                return false;
            }
            else if (num < 1)
            {
                return false;
            }
            return true;
        }
        
        public string randomStringWithLength(int length)
        {
            var random = new Random();

            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
              .Select(s => s[random.Next(s.Length)]).ToArray());
        }

        public string randomNumberWithLength(int length)
        {
            var random = new Random();

            return new string(Enumerable.Repeat("123456789", length)
              .Select(s => s[random.Next(s.Length)]).ToArray());
        }
    }
}
