/*
 * Opens a geoid catalog, reads heights, tries a lookup with no data, then checks the failure for a
 * missing catalog and the ellipsoidal distance. The opened handle is deleted in finally, even when
 * an assert fails.
 */
using System;
using Xunit;

namespace CSMap.Tests;

[Collection("CSMap")]
public class GeoidTests
{
    [Fact]
    public void CalcGeoidHeight_GivesEgm96Heights()
    {
        IntPtr geoid = CSMapNET.NewGeoidHeight("GeoidHeight.gdc");
        Assert.NotEqual(IntPtr.Zero, geoid);
        try
        {
            Assert.True(CSMapNET.CalcGeoidHeight(geoid, out double height, new[] { 0.0, 0.0 }));
            Assert.Equal(17.16, height, 2);
            Assert.True(CSMapNET.CalcGeoidHeight(geoid, out height, new[] { -122.0, 37.0 }));
            Assert.Equal(-33.35, height, 2);

            Assert.True(CSMapNET.TestGeoid(geoid, 37, -122));
            // Latitude 95 lies outside any grid, so the lookup gives cs_GEOID_NO_DATA along with a
            // second error number and message.
            Assert.False(CSMapNET.TestGeoid(geoid, 95, 0));
            Assert.Equal(CSMapError.cs_GEOID_NO_DATA, CSMapNET.ErrNum());
            Assert.NotEqual(0, CSMapNET.ErrNum2());
            Assert.NotEqual("", CSMapNET.ErrMsg2());
        }
        finally
        {
            CSMapNET.DeleteGeoidHeight(geoid);
        }
    }

    [Fact]
    public void NewGeoidHeight_MissingCatalog_FailsNamingIt()
    {
        Assert.Equal(IntPtr.Zero, CSMapNET.NewGeoidHeight("NoSuchCatalog.gdc"));
        Assert.Equal(CSMapError.cs_GEOID_FILE, CSMapNET.ErrNum());
        Assert.Contains("NoSuchCatalog.gdc", CSMapNET.ErrMsg());
    }

    [Fact]
    public void GetDistance_IsTheGeodesicOnTheDatumsEllipsoid()
    {
        // One degree of latitude at 37N on WGS84: 110987.044 m (GeographicLib).
        nint ll84 = CSMapNET.CSbcclu("LL84");
        // The arguments are latitude then longitude for each end, and three decimals is a
        // millimetre.
        Assert.Equal(110987.044, CSMapNET.GetDistance(ll84, 37, -122, 38, -122), 3);
    }
}
