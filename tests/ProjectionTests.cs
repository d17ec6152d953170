/*
 * Checks the CSMapNET projection bindings against Convert and against fixed coordinates. Each
 * projection test copies a system's parameter record, runs that projection's setup call and then
 * its forward call, and compares the resulting easting and northing. The last test checks name
 * lookups by numeric code. The class shares native library state, so it sits in the CSMap
 * collection, whose tests xUnit runs one at a time.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace CSMap.Tests;

[Collection("CSMap")]
public class ProjectionTests
{
    /// <summary>
    /// Marshal.PtrToStructure copies the native record that CSbcclu points to into a new managed
    /// cs_Csprm.
    /// </summary>
    private static cs_Csprm Record(string system) => Marshal.PtrToStructure<cs_Csprm>(CSMapNET.CSbcclu(system));

    /// <summary>
    /// Fails the test with the library's error message if Convert returns false; otherwise the
    /// array it returns holds the converted pair.
    /// </summary>
    private static double[] Converted(string source, string dest, double lng, double lat)
    {
        double[] coord = { lng, lat };
        Assert.True(CSMapNET.Convert(source, dest, ref coord), CSMapNET.ErrMsg());
        return coord;
    }

    [Fact]
    public void TransverseMercator_FromTheRecordsBlock_EqualsConvert()
    {
        cs_Csprm prm = Record("UTM83-10");
        CSMapNET.CStrmerS(prm);
        double[] xy = new double[2];
        // This forward call is given longitude and latitude in degrees, and its result must match
        // Convert from LL83 to six decimals.
        Assert.True(CSMapNET.CStrmerF(prm.trmer, ref xy, new[] { -122.5, 37.5 }));
        double[] expected = Converted("LL83", "UTM83-10", -122.5, 37.5);
        Assert.Equal(expected[0], xy[0], 6);
        Assert.Equal(expected[1], xy[1], 6);
    }

    [Fact]
    public void Lambert_FromTheRecordsBlock_GivesThePublishedExample()
    {
        cs_Csprm prm = Record("TX27-SC");
        CSMapNET.CSlmbrtS(prm);
        double[] xy = new double[2];
        Assert.True(CSMapNET.CSlmbrtF(prm.lmbrt, ref xy, new[] { -96.0, 28.5 }));
        // Fixed coordinates, checked to two decimals, in US feet, the unit GetAllParameters
        // reports for TX27-SC.
        Assert.Equal(2963503.91, xy[0], 2);
        Assert.Equal(254759.80, xy[1], 2);
        double[] expected = Converted("LL27", "TX27-SC", -96, 28.5);
        Assert.Equal(expected[0], xy[0], 6);
        Assert.Equal(expected[1], xy[1], 6);
    }

    [Fact]
    public void ObliqueMercator_FromTheRecordsBlockAndConvert_GivesEpsg26931()
    {
        cs_Csprm prm = Record("AK83-1");
        CSMapNET.CSoblqmS(prm);
        double[] xy = new double[2];
        // Unlike the two forward calls above, this one is given radians, so each degree value is
        // multiplied by pi/180. Convert is checked at a different point, so its result is compared
        // with fixed values rather than with xy.
        Assert.True(CSMapNET.CSoblqmF(prm.oblqm, ref xy, new[] { -136.0 * Math.PI / 180, 58.0 * Math.PI / 180 }));
        Assert.Equal(680736.394, xy[0], 3);
        Assert.Equal(688825.185, xy[1], 3);
        double[] converted = Converted("LL83", "AK83-1", -135, 57.5);
        Assert.Equal(738749.390, converted[0], 3);
        Assert.Equal(631556.888, converted[1], 3);
    }

    [Fact]
    public void ProjectionAndDatumNames_ByCode()
    {
        (ProjectionCode code, string key, string full)[] projections =
        {
            (ProjectionCode.cs_PRJCOD_UTM, "UTM", "Universal Transverse Mercator"),
            (ProjectionCode.cs_PRJCOD_TRMER, "TM", "Transverse Mercator"),
            (ProjectionCode.cs_PRJCOD_LM2SP, "LM", "Lambert Conformal Conic, two standard parallels"),
            (ProjectionCode.cs_PRJCOD_OBLQM, "OBLQM", "Hotine Oblique Mercator, variant A"),
        };
        foreach (var p in projections)
        {
            Assert.True(CSMapNET.LookupProjName((int)p.code, out string name));
            Assert.Equal(p.key, name);
            Assert.True(CSMapNET.GetProjFullName((int)p.code, out name));
            Assert.Equal(p.full, name);
        }
        (DatumType type, string name)[] datums =
        {
            (DatumType.cs_DTCTYP_WGS84, "WGS84"), (DatumType.cs_DTCTYP_MOLO, "MOLODENSKY"),
            (DatumType.cs_DTCTYP_3PARM, "3PARAMETER"), (DatumType.cs_DTCTYP_7PARM, "7PARAMETER"),
            (DatumType.cs_DTCTYP_10PARM, "10PARAMETER"), (DatumType.GeographicAlt, "GEOGRAPHICALT"),
        };
        foreach (var d in datums)
        {
            Assert.True(CSMapNET.LookupDatumName((int)d.type, out string name));
            Assert.Equal(d.name, name);
        }

        // For an unknown code, each lookup returns false and sets its out name to an empty string.
        Assert.False(CSMapNET.LookupProjName(9999, out string unknown));
        Assert.Equal("", unknown);
        Assert.False(CSMapNET.GetProjFullName(9999, out unknown));
        Assert.Equal("", unknown);
        Assert.False(CSMapNET.LookupDatumName(9999, out unknown));
        Assert.Equal("", unknown);
    }
}
