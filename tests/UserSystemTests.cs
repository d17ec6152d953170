/*
 * Tests defining, reading, removing and saving coordinate systems through CSMapNET's
 * parameter-array API. Parameters pass as parallel arrays of numeric field ids and values,
 * together with a count. SetAllParameters reports each rejected field through the errCount,
 * errFields and errCodes buffers. Define builds one user system, and the tests check it for
 * conversion, listing, removal and saving to disk.
 */
using System;
using System.IO;
using Xunit;

namespace CSMap.Tests;

[Collection("CSMap")]
public class UserSystemTests
{
    /// <summary>
    /// SetAllParameters fills these through ref on each Define call. xUnit makes a new class
    /// instance for each test, so they start at zero in every test.
    /// </summary>
    private int errCount;
    private int[] errFields = new int[10];
    private int[] errCodes = new int[10];

    /// <summary>
    /// ED50 / UTM zone 31N as a user system: International 1924 radii, the 7-parameter shift of
    /// EPSG transformation 1311 (coordinate frame) and a transverse Mercator on 3E.
    /// </summary>
    private bool Define(string name, double scale = 0.9996, double orgLat = 0, double pRad = 6356911.9461279465,
        int projType = (int)ProjectionCode.cs_PRJCOD_TRMER)
    {
        // Each id array pairs with its value array index by index, and the counts passed below (2,
        // 7 and 5) are their lengths.
        int[] ellipParam = { 4, 5 };
        double[] ellipValue = { 6378388, pRad };
        int[] datumParam = { 6, 7, 8, 9, 10, 11, 12 };
        double[] datumValue = { -89.5, -93.8, -123.1, 0, 0, 0.156, 1.2 };
        int[] projParam = { 33, 34, 37, 35, 36 };
        double[] projValue = { 3, orgLat, scale, 500000, 0 };
        return CSMapNET.SetAllParameters(name, "ED50 / TM 3E", 2, ref ellipParam, ref ellipValue,
            (int)DatumType.cs_DTCTYP_7PARM, 7, ref datumParam, ref datumValue, projType, 5, ref projParam, ref projValue,
            ref errCount, ref errFields, ref errCodes);
    }

    private static void AssertConvertsLikeEd50Utm31(string name)
    {
        // Reference: the same point through EPSG transformation 1311 and UTM zone 31 in PROJ.
        double[] coord = { 2.5, 52 };
        Assert.True(CSMapNET.Convert("LL84", name, ref coord), CSMapNET.ErrMsg());
        // The tolerance is 0.01 of the system's units either way.
        Assert.Equal(465766.5490, coord[0], 0.01);
        Assert.Equal(5761366.1896, coord[1], 0.01);
    }

    [Fact]
    public void GetAllParameters_GivesDatumEllipsoidProjectionAndUnit()
    {
        int ellipCount = 0, datumType = 0, datumCount = 0, projType = 0, projCount = 0;
        int[] ellipParam = new int[10], datumParam = new int[10], projParam = new int[20];
        double[] ellipValue = new double[10], datumValue = new double[10], projValue = new double[20];
        double unitFactor = 0;
        // The asserts slice each array by the returned count, so slots past the count are not
        // checked.
        Assert.True(CSMapNET.GetAllParameters("UTM83-10", out string datum, out string ellipsoid,
            ref ellipCount, ref ellipParam, ref ellipValue, ref datumType, ref datumCount, ref datumParam, ref datumValue,
            ref projType, ref projCount, ref projParam, ref projValue, out string unit, ref unitFactor));
        Assert.Equal("NAD83", datum);
        Assert.Equal("GRS1980", ellipsoid);
        Assert.Equal(2, ellipCount);
        Assert.Equal(new[] { 4, 5 }, ellipParam[..2]);
        Assert.Equal(new[] { 6378137, 6356752.314140356 }, ellipValue[..2]);
        Assert.Equal((int)DatumType.cs_DTCTYP_WGS84, datumType);
        Assert.Equal(0, datumCount);
        Assert.Equal((int)ProjectionCode.cs_PRJCOD_UTM, projType);
        Assert.Equal(2, projCount);
        Assert.Equal(new[] { 9, 10 }, projParam[..2]);
        Assert.Equal(new[] { 10.0, 1 }, projValue[..2]);
        Assert.Equal("METER", unit);
        Assert.Equal(1, unitFactor);

        // Slots that this second call does not write keep their values from the first call, and
        // only the three Molodensky values are checked. The factor 1200/3937 is metres per US
        // survey foot.
        Assert.True(CSMapNET.GetAllParameters("TX27-SC", out datum, out _, ref ellipCount, ref ellipParam, ref ellipValue,
            ref datumType, ref datumCount, ref datumParam, ref datumValue, ref projType, ref projCount, ref projParam,
            ref projValue, out unit, ref unitFactor));
        Assert.Equal((int)DatumType.cs_DTCTYP_MOLO, datumType);
        Assert.Equal(new[] { -8.0, 160, 176 }, datumValue[..3]);
        Assert.Equal("US-FOOT", unit);
        Assert.Equal(1200.0 / 3937.0, unitFactor, 12);

        Assert.True(CSMapNET.GetParam_Datum((int)DatumType.cs_DTCTYP_10PARM, ref datumCount, ref datumParam));
        // The whole array is compared, so after the call it must hold exactly the ten ids of the
        // 10-parameter type.
        Assert.Equal(new[] { 6, 7, 8, 9, 10, 11, 12, 17, 18, 19 }, datumParam);
        Assert.True(CSMapNET.GetParam_Proj((int)ProjectionCode.cs_PRJCOD_OBLQM, ref projCount, ref projParam));
        Assert.Equal(new[] { 9, 10, 11, 37, 35, 36 }, projParam[..projCount]);
        Assert.True(CSMapNET.GetParam_Ellip(ref ellipCount, ref ellipParam));
        Assert.False(CSMapNET.GetParam_Proj(9999, ref projCount, ref projParam));
        Assert.False(CSMapNET.GetAllParameters("NOSUCH", out _, out _, ref ellipCount, ref ellipParam, ref ellipValue,
            ref datumType, ref datumCount, ref datumParam, ref datumValue, ref projType, ref projCount, ref projParam,
            ref projValue, out _, ref unitFactor));
    }

    [Fact]
    public void SetAllParameters_DefinesAUserSystem_ThatConvertsAndIsListed()
    {
        Assert.True(Define("USER-TM31"), CSMapNET.ErrMsg());
        Assert.Equal(0, errCount);
        AssertConvertsLikeEd50Utm31("USER-TM31");

        // InitGroups must run before Groups is read for the new system to appear under USER. The
        // user system's datum takes the system key as its name.
        Assert.True(CSMapNET.InitGroups());
        Assert.Contains(CSMapNET.Groups["USER"].Systems, s => s.KeyName == "USER-TM31");
        Assert.True(CSMapNET.GetEllipsoidOther("USER-TM31", out string datumName));
        Assert.Equal("USER-TM31", datumName);
    }

    [Fact]
    public void SetAllParameters_BadValues_ReportEachFaultAndStoreNothing()
    {
        // Three bad values go in one call: scale 0, origin latitude 95 and a second radius larger
        // than the first. They come back in field-id order with their codes, and the failed call
        // stores no system or datum under the key.
        Assert.False(Define("USER-BAD", scale: 0, orgLat: 95, pRad: 6400000));
        Assert.Equal(3, errCount);
        Assert.Equal(new[] { 5, 34, 37 }, errFields[..3]);
        Assert.Equal(new[] { (int)CSMapError.cs_CSQ_INVELP, (int)CSMapError.cs_CSQ_ORGLAT, (int)CSMapError.cs_CSQ_SCLRED },
            errCodes[..3]);
        Assert.False(CSMapNET.CSIsValid("USER-BAD"));
        Assert.Null(CSMapNET.DtDef("USER-BAD"));

        // errCount is 1 here, not 4, so each call restarts the count. An unknown projection type
        // is reported on field 3.
        Assert.False(Define("USER-BAD", projType: 9999));
        Assert.Equal(1, errCount);
        Assert.Equal(3, errFields[0]);
        Assert.Equal((int)CSMapError.cs_CSQ_INVPRJ, errCodes[0]);
        Assert.False(CSMapNET.CSIsValid("USER-BAD"));
    }

    [Fact]
    public void RemoveFromCsmap_DropsTheSystem_AndAnUnknownOneFails()
    {
        Assert.True(Define("USER-GONE"));
        // It starts at -1 so the assert shows the call writes 0 on success.
        int errCode = -1;
        Assert.True(CSMapNET.RemoveFromCsmap("USER-GONE", ref errCode));
        Assert.Equal(0, errCode);
        Assert.False(CSMapNET.CSIsValid("USER-GONE"));
        double[] coord = { 2.5, 52 };
        Assert.False(CSMapNET.Convert("LL84", "USER-GONE", ref coord));

        Assert.False(CSMapNET.RemoveFromCsmap("USER-GONE", ref errCode));
        Assert.Equal((int)CSMapError.cs_CS_NOT_FND, errCode);
    }

    [Fact]
    public void WriteCsmap_SavesTheDictionaries_ThatInitCSMapReadsBack()
    {
        // The write goes to a TempDir directory. The finally block reloads CSMapFixture.Dict even
        // if an assert fails, so later tests in the collection see those dictionaries again.
        string copy = CSMapFixture.TempDir(true);
        try
        {
            Assert.True(CSMapNET.InitCSMap(copy));
            Assert.True(Define("USER-SAVED"));
            int errCode = -1;
            Assert.True(CSMapNET.WriteCsmap(ref errCode), CSMapNET.ErrMsg());
            Assert.Equal(0, errCode);

            // Reloading from the directory shows the definition was written to disk and not only
            // held in memory.
            Assert.True(CSMapNET.InitCSMap(copy));
            Assert.Contains(CSMapNET.Groups["USER"].Systems, s => s.KeyName == "USER-SAVED");
            AssertConvertsLikeEd50Utm31("USER-SAVED");

            // Once the directory is deleted, writing fails with cs_IOERR.
            Directory.Delete(copy, true);
            Assert.False(CSMapNET.WriteCsmap(ref errCode));
            Assert.Equal((int)CSMapError.cs_IOERR, errCode);
        }
        finally
        {
            Assert.True(CSMapNET.InitCSMap(CSMapFixture.Dict));
        }
    }
}
