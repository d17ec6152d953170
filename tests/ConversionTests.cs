/*
 * Checks two- and three-dimensional conversion, limit checks, geocentric conversion, convergence,
 * scale and the coordinate system records against worked reference values. These tests share the
 * fixture's loaded dictionary and the library's state with the other classes of the CSMap
 * collection. An int third argument to Assert.Equal rounds both values to that many decimals,
 * while a double third argument is an absolute tolerance.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace CSMap.Tests;

[Collection("CSMap")]
public class ConversionTests
{
    /// <summary>
    /// Passed as a source height in the validity test: with LL84-ALT as the source it gives
    /// Invalid, while from LL84 to UTM83-10 it still gives Valid.
    /// </summary>
    private const double NULL_DIST = -9.9999999E+07;

    [Fact]
    public void Convert_LL84ToUtm83_10_AndBack()
    {
        // Reference: PROJ's EPSG:4269 -> EPSG:26910 for the same point.
        double[] coord = { -122.5, 37.5 };
        // ErrMsg is evaluated after Convert, so a failed assert shows this conversion's message.
        Assert.True(CSMapNET.Convert("LL84", "UTM83-10", ref coord), CSMapNET.ErrMsg());
        Assert.Equal(544195.1837, coord[0], 3);
        Assert.Equal(4150458.7356, coord[1], 3);
        Assert.Equal(-122.5, CSMapNET.DebugDouble1());
        Assert.Equal(37.5, CSMapNET.DebugDouble2());

        Assert.True(CSMapNET.Convert("UTM83-10", "LL84", ref coord));
        Assert.Equal(-122.5, coord[0], 9);
        Assert.Equal(37.5, coord[1], 9);
    }

    [Fact]
    public void Convert_LL27ToLL83_AppliesTheMolodenskyShift()
    {
        // Worked by hand with the standard Molodensky formulas (Clarke 1866 -> WGS84, -8 160 176 m, h 0).
        double[] coord = { -122.5, 37.5 };
        Assert.True(CSMapNET.Convert("LL27", "LL83", ref coord));
        // Seven decimals of a degree is about 1 cm: 1e-7 times about 111000 metres per degree of
        // latitude gives 0.011 m.
        Assert.Equal(-122.50104848532848, coord[0], 7);
        Assert.Equal(37.49990588051653, coord[1], 7);
    }

    [Fact]
    public void Convert_LL27ToLambertInUsFeet_MatchesThePublishedExample()
    {
        // EPSG guidance note 7-2, Lambert Conic Conformal (2SP): NAD27 / Texas South Central.
        double[] coord = { -96, 28.5 };
        Assert.True(CSMapNET.Convert("LL27", "TX27-SC", ref coord));
        // The target units are US survey feet, compared to the hundredth.
        Assert.Equal(2963503.91, coord[0], 2);
        Assert.Equal(254759.80, coord[1], 2);
    }

    [Fact]
    public void Convert_DhdnThroughTheGrid_IsWithinAMetreOfThe7ParameterResult()
    {
        // 7-parameter result from EPSG transformation 1777 (DHDN to WGS 84) for the same point.
        double[] coord = { 10, 50 };
        Assert.True(CSMapNET.Convert("LL-DHDN", "LL84", ref coord), CSMapNET.ErrMsg());
        // Degree differences are scaled to metres, using 71700 per degree of longitude at 50 north
        // and 111200 per degree of latitude, so each error must lie between 0 and 1 m.
        Assert.InRange(Math.Abs(coord[0] - 9.998813925) * 71700, 0, 1.0);
        Assert.InRange(Math.Abs(coord[1] - 49.998857264) * 111200, 0, 1.0);
    }

    [Fact]
    public void Convert_UnknownSystem_FailsNamingIt()
    {
        double[] coord = { -122.5, 37.5 };
        Assert.False(CSMapNET.Convert("LL84", "NOSUCH", ref coord));
        Assert.Equal(CSMapError.cs_CS_NOT_FND, CSMapNET.ErrNum());
        Assert.Contains("NOSUCH", CSMapNET.ErrMsg());
    }

    [Fact]
    public void Convert3D_CarriesTheHeightBothWays_AndChecksTheLimitsOfTheResultSystem()
    {
        // Each set of arguments is latitude, longitude and height; the final bool picks the
        // direction, with true converting the first set into the second and false converting the
        // second into the first, as the reverse call below shows.
        double north1 = 37.5, east1 = -122.5, hgt1 = 100, north2 = 0, east2 = 0, hgt2 = 0;
        Assert.Equal(CSMapResult.Valid, CSMapNET.Convert3D("LL84", ref north1, ref east1, ref hgt1,
            "UTM83-10", ref north2, ref east2, ref hgt2, true));
        Assert.Equal(544195.1837, east2, 3);
        Assert.Equal(4150458.7356, north2, 3);
        Assert.Equal(100, hgt2);

        // Reverse: the result is in LL84, whose limits it meets, though as UTM coordinates it is not.
        north1 = east1 = hgt1 = 0;
        // Only the second set's height is changed before the reverse call, and the result shows it
        // carried across unchanged.
        hgt2 = 50;
        Assert.Equal(CSMapResult.Valid, CSMapNET.Convert3D("LL84", ref north1, ref east1, ref hgt1,
            "UTM83-10", ref north2, ref east2, ref hgt2, false));
        Assert.Equal(-122.5, east1, 9);
        Assert.Equal(37.5, north1, 9);
        Assert.Equal(50, hgt1);
    }

    [Fact]
    public void Convert3D_NoVerticalWithGeographicAlt_IsInvalid_AndOutsideTheLimits_Warns()
    {
        double north1 = 37.5, east1 = -122.5, hgt1 = NULL_DIST, north2 = 0, east2 = 0, hgt2 = 0;
        Assert.Equal(CSMapResult.Invalid, CSMapNET.Convert3D("LL84-ALT", ref north1, ref east1, ref hgt1,
            "LL84", ref north2, ref east2, ref hgt2, true));

        hgt1 = NULL_DIST;
        Assert.Equal(CSMapResult.Valid, CSMapNET.Convert3D("LL84", ref north1, ref east1, ref hgt1,
            "UTM83-10", ref north2, ref east2, ref hgt2, true));

        north1 = 40;
        east1 = -100;
        hgt1 = 0;
        // 100 degrees west is far east of zone 10, so the limits check gives Warn rather than
        // Invalid.
        Assert.Equal(CSMapResult.Warn, CSMapNET.Convert3D("LL84", ref north1, ref east1, ref hgt1,
            "UTM83-10", ref north2, ref east2, ref hgt2, true));
    }

    [Fact]
    public void GeoCtr_Wgs84_MatchesThePublishedExample()
    {
        // EPSG guidance note 7-2, geographic/geocentric conversions on WGS 84.
        double[] llh = { 2 + 7 / 60.0 + 46.38 / 3600, 53 + 48 / 60.0 + 33.82 / 3600, 73 };
        double[] xyz = new double[3];
        // This assumes the geocentric ellipsoid is WGS84, which DatumTests sets back after each
        // switch.
        Assert.True(CSMapNET.GeoCtrGetXyz(xyz, llh));
        Assert.Equal(3771793.968, xyz[0], 3);
        Assert.Equal(140253.342, xyz[1], 3);
        Assert.Equal(5124304.349, xyz[2], 3);

        double[] back = new double[3];
        Assert.True(CSMapNET.GeoCtrGetLlh(back, xyz));
        Assert.Equal(llh[0], back[0], 9);
        Assert.Equal(llh[1], back[1], 9);
        Assert.Equal(73, back[2], 4);
    }

    [Fact]
    public void ConvergenceAndScale_OnUtm83_10()
    {
        // -123 is zone 10's central meridian, where convergence is 0 and scale equals the UTM
        // factor 0.9996.
        Assert.Equal(0, CSMapNET.Convergence("UTM83-10", new[] { -123.0, 45 }), 9);
        Assert.Equal(0.9996, CSMapNET.Scale("UTM83-10", new[] { -123.0, 45 }), 9);
        // East of the central meridian in the north, grid north lies east of true north:
        // about 2 degrees of longitude times sin(45).
        Assert.Equal(1.4145, CSMapNET.Convergence("UTM83-10", new[] { -121.0, 45 }), 0.001);
        Assert.Equal(-1.4145, CSMapNET.Convergence("UTM83-10", new[] { -125.0, 45 }), 0.001);
        // Scale grows away from the central meridian, reaching 0.999906 two degrees east of it.
        Assert.Equal(0.999906, CSMapNET.Scale("UTM83-10", new[] { -121.0, 45 }), 6);
        Assert.Equal(0, CSMapNET.Convergence("LL84", new[] { -121.0, 45 }));
        Assert.Equal(1, CSMapNET.Scale("LL84", new[] { -121.0, 45 }));
        // A three-element point and a null point both give -360 rather than an exception.
        Assert.Equal(-360, CSMapNET.Convergence("UTM83-10", new[] { -121.0, 45, 0 }));
        Assert.Equal(-360, CSMapNET.Scale("UTM83-10", null));
    }

    [Fact]
    public void SystemRecords_CarryDatumAndLimits_AndSurviveReleaseAllResources()
    {
        nint cached = CSMapNET.CSbcclu("UTM27-10");
        Assert.NotEqual(IntPtr.Zero, cached);
        Assert.Equal(cached, CSMapNET.CSbcclu("UTM27-10"));
        // PtrToStructure copies the native record into a managed cs_Csprm, and the fields below
        // are read from that copy.
        cs_Csprm prm = Marshal.PtrToStructure<cs_Csprm>(cached);
        Assert.Equal("UTM27-10", prm.csdef.key_nm);
        Assert.Equal(0, prm.csdef.auto_geoid);
        Assert.Equal("NAD27", prm.datum.key_nm);
        Assert.Equal("CLRK66", prm.datum.ell_knm);
        Assert.Equal(6378206.4, prm.datum.e_rad);
        Assert.Equal(-8, prm.datum.delta_X);
        // min_ll and max_ll hold longitude then latitude: -126 to -120 east and 0 to 84 north.
        Assert.Equal(new[] { -126.0, 0 }, prm.min_ll);
        Assert.Equal(new[] { -120.0, 84 }, prm.max_ll);
        Assert.Equal(ProjectionCode.cs_PRJCOD_UTM, prm.prj_code);
        Assert.Equal((int)DatumType.cs_DTCTYP_MOLO, CSMapNET.To84_via_From_cs_Csprm(cached));
        Assert.Equal(IntPtr.Zero, CSMapNET.CSbcclu("NOSUCH"));

        IntPtr loc = CSMapNET.CSLoc("UTM83-10");
        Assert.Equal("NAD83", Marshal.PtrToStructure<cs_Csprm>(loc).datum.key_nm);
        Assert.Equal((int)DatumType.cs_DTCTYP_WGS84, CSMapNET.To84_via_From_cs_Csprm(loc));
        Assert.True(CSMapNET.CheckCoordSysLimits(loc, new[] { 544195.18, 4150458.74 }));
        Assert.False(CSMapNET.CheckCoordSysLimits(loc, new[] { -500000.0, 4150458.74 }));
        CSMapNET.CSFree(loc);

        // Conversion still gives the same result after ReleaseAllResources.
        CSMapNET.ReleaseAllResources();
        double[] coord = { -122.5, 37.5 };
        Assert.True(CSMapNET.Convert("LL84", "UTM83-10", ref coord));
        Assert.Equal(544195.1837, coord[0], 3);
    }
}
