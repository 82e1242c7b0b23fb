/*
 * Checks Gps.ParseSentence, which fills a GpsPosition in place from one NMEA sentence and returns
 * whether the sentence was taken. Each test reuses one position across sentences, so every assert
 * also shows what a later sentence keeps, changes or clears from earlier ones.
 */
using GpsUtils;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class GpsTests : TestBase
    {
        [Fact]
        public void NmeaGoodSentencesFillTheFix()
        {
            GpsPosition p = new GpsPosition();
            Assert.True(Gps.ParseSentence("$GPGGA,092750.000,5321.6802,N,00630.3372,W,1,8,1.03,61.7,M,55.2,M,,*76", p));
            Assert.True(p.LatitudeValid && p.LongitudeValid && p.HorizontalDilutionOfPrecisionValid);
            // 5321.6802 N is 53 degrees plus 21.6802 / 60, 53.36133667; 00630.3372 W is -(6 +
            // 30.3372 / 60), -6.50562.
            Assert.Equal(53.36133667, p.Latitude, 6);
            Assert.Equal(-6.50562, p.Longitude, 6);
            Assert.Equal(1.03, p.HorizontalDilutionOfPrecision, 4);
            Assert.Equal(61.7, p.flAltitudeWRTSeaLevel, 4);
            // The ellipsoid altitude is the sea-level 61.7 m plus the 55.2 m geoid separation,
            // 116.9 m.
            Assert.Equal(116.9, p.flAltitudeWRTEllipsoid, 4);
            Assert.True(p.EllipsoidAltitudeValid);

            Assert.True(Gps.ParseSentence("$GPRMC,092751.000,A,5321.6802,N,00630.3371,W,0.06,31.66,280511,,,A*45", p));
            Assert.True(p.SpeedValid);
            // The RMC speed field is kept as given in knots, 0.06, and the date 280511 gives the
            // year 2011.
            Assert.Equal(0.06, p.Speed, 4);
            Assert.Equal(2011, p.wYear);
        }

        [Fact]
        public void NmeaCorruptPartialAndNoFixSentences()
        {
            GpsPosition p = new GpsPosition();
            Assert.True(Gps.ParseSentence("$GPGGA,092750.000,5321.6802,N,00630.3372,W,1,8,1.03,61.7,M,55.2,M,,*76", p));

            // A bad checksum, a foreign sentence and a cut-off one change nothing.
            Assert.False(Gps.ParseSentence("$GPGGA,092750.000,5421.6802,N,00630.3372,W,1,8,1.03,61.7,M,55.2,M,,*77", p));
            Assert.False(Gps.ParseSentence("$GPGSV,3,1,11,10,63,137,17,07,61,098,15,05,59,290,20,08,54,157,30*70", p));
            Assert.False(Gps.ParseSentence("$GPGGA,0927", p));
            // The first refused sentence carried 5421 instead of 5321, so the unchanged latitude
            // shows it was dropped whole.
            Assert.Equal(53.36133667, p.Latitude, 6);

            // A fix without speed or altitude leaves those invalid.
            Assert.True(Gps.ParseSentence("$GPRMC,092751.000,A,5321.6802,N,00630.3371,W,,,280511,,,A", p));
            // That RMC sentence has no '*' checksum at all and is still taken.
            Assert.True(p.LatitudeValid);
            Assert.False(p.SpeedValid);

            // No fix: the position is no longer valid.
            Assert.True(Gps.ParseSentence("$GPGGA,092752.000,,,,,0,0,,,M,,M,,", p));
            // A GGA fix quality of 0 with empty fields clears latitude, dilution and altitude
            // validity.
            Assert.False(p.LatitudeValid || p.HorizontalDilutionOfPrecisionValid || p.AvailableAltitudeValid);
            // Status V clears latitude and speed even though the sentence still carries
            // coordinates and a speed.
            Assert.True(Gps.ParseSentence("$GPRMC,092753.000,V,5321.6802,N,00630.3371,W,0.06,31.66,280511,,,N", p));
            Assert.False(p.LatitudeValid || p.SpeedValid);
        }
    }
}
