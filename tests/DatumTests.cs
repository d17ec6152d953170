/*
 * Builds each datum transformation from cs_Datum records, either minimal ones made by Datum or
 * ones read from the dictionary through CSbcclu, then runs one point forward and checks it. Xyz
 * and the La Canoa test switch the library's geocentric ellipsoid and then set it back to WGS84,
 * which the geocentric test in ConversionTests expects.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace CSMap.Tests;

/// <summary>
/// Each transformation runs the point of a published worked example (EPSG guidance note 7-2) and is
/// compared, where the example gives geocentric coordinates, through GeoCtrGetXyz.
/// </summary>
[Collection("CSMap")]
public class DatumTests
{
    /// <summary>
    /// Sets only the key, the ellipsoid key, the three translations, the Z rotation and the scale;
    /// every other field keeps its default.
    /// </summary>
    private static cs_Datum Datum(string ellipsoid, double dx = 0, double dy = 0, double dz = 0,
        double rz = 0, double ds = 0) =>
        new cs_Datum { key_nm = "TEST", ell_knm = ellipsoid, delta_X = dx, delta_Y = dy, delta_Z = dz, rot_Z = rz, bwscale = ds };

    /// <summary>
    /// Converts a longitude-latitude-height result to geocentric metres on the given ellipsoid, so
    /// it can be compared with the examples' X, Y and Z.
    /// </summary>
    private static double[] Xyz(string ellipsoid, double[] llh)
    {
        double[] xyz = new double[3];
        Assert.True(CSMapNET.GeoCtrSetUp(ellipsoid));
        Assert.True(CSMapNET.GeoCtrGetXyz(xyz, llh));
        Assert.True(CSMapNET.GeoCtrSetUp("WGS84"));
        return xyz;
    }

    /// <summary>
    /// Longitude 4 east, latitude 55 north, height 0.
    /// </summary>
    private static readonly double[] NorthSeaWgs72 = { 4, 55, 0 };

    [Fact]
    public void ThreeParameter_Wgs72ToWgs84()
    {
        // Source X 3657660.66, Y 255768.55, Z 5201382.11; translation tZ +4.5 m.
        nint bursa = CSMapNET.CS_bwInit(Datum("WGS72", dz: 4.5), Datum("WGS84"));
        double[] result = new double[3];
        Assert.True(CSMapNET.CS_bw3dFowrd(ref result, NorthSeaWgs72, bursa));
        double[] xyz = Xyz("WGS84", result);
        // The double third argument is a tolerance of 1 cm.
        Assert.Equal(3657660.66, xyz[0], 0.01);
        Assert.Equal(255768.55, xyz[1], 0.01);
        Assert.Equal(5201386.61, xyz[2], 0.01);
    }

    [Fact]
    public void SevenParameter_CoordinateFrame_Wgs72ToWgs84()
    {
        nint parm7 = CSMapNET.CS_7pInit(Datum("WGS72", dz: 4.5, rz: -0.554, ds: 0.219), Datum("WGS84"));
        double[] result = new double[3];
        Assert.True(CSMapNET.CS_7p3dFowrd(ref result, NorthSeaWgs72, parm7));
        double[] xyz = Xyz("WGS84", result);
        Assert.Equal(3657660.78, xyz[0], 0.01);
        Assert.Equal(255778.43, xyz[1], 0.01);
        Assert.Equal(5201387.75, xyz[2], 0.01);
    }

    [Fact]
    public void Molodensky_Wgs84ToEd50()
    {
        // ED50 -> WGS84 is -84.87, -96.49, -116.95 m on International 1924.
        nint molo = CSMapNET.CS_moInit(Datum("WGS84"), Datum("INTNL", -84.87, -96.49, -116.95));
        // This is the same point as the geocentric example: 2.129550 east, 53.809394 north, height
        // 73 m.
        double[] source = { 2 + 7 / 60.0 + 46.38 / 3600, 53 + 48 / 60.0 + 33.82 / 3600, 73 };
        double[] result = new double[3];
        Assert.True(CSMapNET.CS_mo3dFowrd(ref result, source, molo));
        // 5e-7 degrees is about 5 cm of latitude, wider than the example's seconds given to three
        // decimals, since 0.001 seconds is about 3 cm.
        Assert.Equal(2 + 7 / 60.0 + 51.477 / 3600, result[0], 5e-7);
        Assert.Equal(53 + 48 / 60.0 + 36.565 / 3600, result[1], 5e-7);
        Assert.Equal(28.02, result[2], 0.01);
    }

    [Fact]
    public void TenParameter_LaCanoaToRegven()
    {
        // Molodensky-Badekas: source X 2550408.96, Y -5749912.26, Z 1054891.11 on International 1924.
        double[] source = new double[3];
        // The example's source is geocentric, so it is first turned into longitude, latitude and
        // height on International 1924, and the ellipsoid is then restored.
        Assert.True(CSMapNET.GeoCtrSetUp("INTNL"));
        Assert.True(CSMapNET.GeoCtrGetLlh(source, new[] { 2550408.96, -5749912.26, 1054891.11 }));
        Assert.True(CSMapNET.GeoCtrSetUp("WGS84"));

        // The La Canoa datum comes whole from the dictionary record, not from Datum.
        cs_Datum laCanoa = Marshal.PtrToStructure<cs_Csprm>(CSMapNET.CSbcclu("LL-LACANOA")).datum;
        nint parm10 = CSMapNET.CS_10pInit(laCanoa, Datum("GRS1980"));
        double[] result = new double[3];
        Assert.True(CSMapNET.CS_10p3dFowrd(ref result, source, parm10));
        double[] xyz = Xyz("GRS1980", result);
        Assert.Equal(2550138.46, xyz[0], 0.01);
        Assert.Equal(-5749799.87, xyz[1], 0.01);
        Assert.Equal(1054530.82, xyz[2], 0.01);
    }

    [Fact]
    public void Molodensky_BetweenNonWgs84Datums_AgreesWithConvert()
    {
        cs_Datum nad27 = Marshal.PtrToStructure<cs_Csprm>(CSMapNET.CSbcclu("LL27")).datum;
        cs_Datum nad83 = Marshal.PtrToStructure<cs_Csprm>(CSMapNET.CSbcclu("LL83")).datum;
        nint molo = CSMapNET.CS_moInit(nad27, nad83);
        double[] result = new double[3];
        Assert.True(CSMapNET.CS_mo3dFowrd(ref result, new[] { -122.5, 37.5, 0 }, molo));

        double[] coord = { -122.5, 37.5 };
        Assert.True(CSMapNET.Convert("LL27", "LL83", ref coord));
        // To nine decimals, the direct Molodensky handle and Convert's own datum shift give the
        // same result.
        Assert.Equal(coord[0], result[0], 9);
        Assert.Equal(coord[1], result[1], 9);
    }

    [Fact]
    public void UnknownEllipsoid_GivesZeroHandleAndTheError()
    {
        // An unknown ellipsoid key makes the init return zero and sets cs_EL_NOT_FND.
        Assert.Equal(IntPtr.Zero, CSMapNET.CS_7pInit(Datum("NOSUCH-EL"), Datum("WGS84")));
        Assert.Equal(CSMapError.cs_EL_NOT_FND, CSMapNET.ErrNum());
        Assert.Contains("NOSUCH-EL", CSMapNET.ErrMsg());
    }
}
