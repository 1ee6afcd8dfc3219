using System;
using Welradex;
using Xunit;

namespace Welradex.Tests
{
    public class SharedRulesTests
    {
        readonly Validations validations = new Validations();

        [Theory]
        [InlineData("0501234567", true)]
        [InlineData("0601234567", false)]
        [InlineData("050123456", false)]
        [InlineData("05O1234567", false)]
        public void CheckMobile_wants_ten_digits_starting_05(string mobile, bool valid)
        {
            Assert.Equal(valid, validations.CheckMobile(mobile));
        }

        [Theory]
        [InlineData("1012345678", true)]
        [InlineData("2012345678", false)]
        [InlineData("101234567", false)]
        [InlineData("1O12345678", false)]
        public void CheckNationalID_wants_ten_digits_starting_1(string id, bool valid)
        {
            Assert.Equal(valid, validations.CheckNationalID(id));
        }

        [Theory]
        [InlineData("15", true)]
        [InlineData("14", false)]
        [InlineData("100", false)]
        [InlineData("x5", false)]
        public void CheckAge_wants_two_digits_from_15(string age, bool valid)
        {
            Assert.Equal(valid, validations.CheckAge(age));
        }

        [Theory]
        [InlineData("1", true)]
        [InlineData("15", true)]
        [InlineData("16", false)]
        [InlineData("0", false)]
        [InlineData("", false)]
        public void CheckRidersCount_allows_1_to_15(string count, bool valid)
        {
            Assert.Equal(valid, validations.CheckRidersCount(count));
        }

        [Fact]
        public void toEnglishNumber_turns_arabic_indic_digits_to_latin()
        {
            Assert.Equal("0501 ريال", validations.toEnglishNumber("٠٥٠١ ريال"));
        }

        [Fact]
        public void Hijri_dates_name_the_day_and_cover_the_next_fourteen_days_at_0402()
        {
            var hijri = new HijriDate();
            Assert.Equal("الجمعة", hijri.getdayName(DayOfWeek.Friday));
            Assert.Equal("الثلاثاء  1445 - 9 - 3  ", hijri.getHijriDateString(new DateTime(2024, 3, 12)));

            var dates = hijri.getTwoWeeksDates();
            Assert.Equal(14, dates.Count);
            for (int i = 0; i < 14; i++)
            {
                Assert.Equal(i + 1, dates[i].id);
                Assert.Equal(DateTime.Today.AddDays(i + 1).Add(new TimeSpan(4, 2, 0)), dates[i].date);
                Assert.Equal(hijri.getHijriDateString(dates[i].date), dates[i].hijriDate);
            }
        }

        [Theory]
        [InlineData(1, "OpenTrips")]
        [InlineData(2, "InCityTrips")]
        [InlineData(3, "Delivery")]
        [InlineData(4, "Shipments")]
        [InlineData(5, "SchoolTrips")]
        [InlineData(6, "SchoolTrips")]
        [InlineData(7, "")]
        public void getClassName_maps_each_trip_type_to_its_backend_class(int typeId, string className)
        {
            Assert.Equal(className, new CustomTrips().getClassName(typeId));
        }
    }
}
