/*
 * Checks dictionary loading, the group list and its two enumerations, system descriptions, and
 * definition lookup by key, including the failures for unknown keys. Groups keeps the dictionary's
 * group order, and each group keeps its systems in their order.
 */
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace CSMap.Tests;

[Collection("CSMap")]
public class DictionaryTests
{
    [Fact]
    public void InitCSMap_FillsEveryGroupWithItsSystems()
    {
        Assert.True(CSMapNET.InitCSMap(CSMapFixture.Dict));

        // Keys come in dictionary order, so a group's position here matches its GroupEnum index.
        Assert.Equal(new[] { "LL", "UTM", "OTHR", "USER" }, CSMapNET.Groups.Keys);
        Assert.Equal("Universal Transverse Mercator", CSMapNET.Groups["UTM"].Description);
        var utm = CSMapNET.Groups["UTM"].Systems;
        Assert.Equal(new[] { "UTM83-10", "UTM27-10" }, utm.Select(s => s.KeyName));
        Assert.Equal("UTM zone 10 North, NAD83", utm[0].Description);
        Assert.Contains(CSMapNET.Groups["LL"].Systems, s => s.KeyName == "LL84");
    }

    [Fact]
    public void InitCSMap_WithoutDictionaries_FailsWithCsDict()
    {
        string empty = CSMapFixture.TempDir(false);
        try
        {
            // A directory without the dictionary files fails with cs_CSDICT, and the message holds
            // the full path of the ellipsoid file it looked for.
            Assert.False(CSMapNET.InitCSMap(empty));
            Assert.Equal(CSMapError.cs_CSDICT, CSMapNET.ErrNum());
            Assert.Contains(Path.Combine(empty, "Map3_Ellipsoids.csmap"), CSMapNET.ErrMsg());
        }
        finally
        {
            // Reloading the real dictionary in finally restores the shared state for the rest of
            // the collection, even when an assert above fails.
            Assert.True(CSMapNET.InitCSMap(CSMapFixture.Dict));
        }
    }

    [Fact]
    public void GroupEnum_GivesEachGroupThenFalse()
    {
        // Indexes are zero-based in Groups' order: 1 is UTM, and 3 is the last group, USER.
        Assert.True(CSMapNET.GroupEnum(1, out string name, out string description));
        Assert.Equal("UTM", name);
        Assert.Equal("Universal Transverse Mercator", description);
        Assert.True(CSMapNET.GroupEnum(3, out name, out _));
        Assert.Equal("USER", name);
        // One past the last group gives false and an empty name.
        Assert.False(CSMapNET.GroupEnum(4, out name, out _));
        Assert.Equal("", name);
    }

    [Fact]
    public void EnumByGroup_GivesSystemRecordsThenFalse()
    {
        // Indexes count within the named group, and the raw cs_Csgrplst record becomes a
        // SystemEntry.
        Assert.True(CSMapNET.EnumByGroup(0, "UTM", out cs_Csgrplst entry));
        var system = new SystemEntry(entry);
        Assert.Equal("UTM83-10", system.KeyName);
        Assert.Equal("UTM zone 10 North, NAD83", system.Description);
        Assert.Equal("EPSG 26910", system.Source);
        Assert.Equal("Datum", system.RefType);
        Assert.Equal("NAD83", system.RefTo);
        Assert.Equal("METER", system.Unit);

        Assert.True(CSMapNET.EnumByGroup(1, "UTM", out entry));
        Assert.Equal("UTM27-10", entry.key_nm);
        // Going past the group's last system gives false, with an empty or null key.
        Assert.False(CSMapNET.EnumByGroup(2, "UTM", out entry));
        Assert.True(string.IsNullOrEmpty(entry.key_nm));
    }

    [Fact]
    public void GetSystemDescriptions_GivesProjectionDatumEllipsoidAndGrid()
    {
        Assert.True(CSMapNET.GetSystemDescriptions("UTM", "UTM83-10", out string proj, out string datum,
            out string ellipsoid, out int gsbApply, out string gsbName));
        Assert.Equal("Universal Transverse Mercator", proj);
        Assert.Equal("North American Datum of 1983", datum);
        Assert.Equal("Geodetic Reference System of 1980", ellipsoid);
        Assert.Equal(0, gsbApply);

        // LL-DHDN is the system with a grid file, so gsbApply is 1.
        Assert.True(CSMapNET.GetSystemDescriptions("LL", "LL-DHDN", out _, out _, out _, out gsbApply, out gsbName));
        Assert.Equal(1, gsbApply);
        Assert.Equal("BETA2007.gsb", gsbName);

        // An unknown system gives false and empty descriptions.
        Assert.False(CSMapNET.GetSystemDescriptions("UTM", "NOSUCH", out proj, out _, out _, out _, out _));
        Assert.Equal("", proj);
    }

    [Fact]
    public void Definitions_ByKey_AndUnknownKeysGiveNullWithTheError()
    {
        Assert.True(CSMapNET.GetEllipsoidOther("UTM27-10", out string datumName));
        Assert.Equal("NAD27", datumName);
        using (CSDef cs = CSMapNET.CSDef("UTM83-10"))
            Assert.Equal("UTM", cs.Group);
        using (DtDef dt = CSMapNET.DtDef("NAD27"))
        {
            Assert.Equal("North American Datum of 1927, CONUS mean", dt.Name);
            Assert.Equal("NAMER", dt.Group);
        }
        using (ElDef el = CSMapNET.ElDef("CLRK66"))
            Assert.NotNull(el);
        // Fixes the marshalled size of cs_Eldef at 232 bytes, so any change to its layout fails
        // here.
        Assert.Equal(232, Marshal.SizeOf<cs_Eldef>());
        Assert.True(CSMapNET.CSIsValid("LL84"));

        // Each unknown key gives null and its own not-found error, with the key named in the
        // message.
        Assert.Null(CSMapNET.CSDef("NOSUCH-CS"));
        Assert.Equal(CSMapError.cs_CS_NOT_FND, CSMapNET.ErrNum());
        Assert.Contains("NOSUCH-CS", CSMapNET.ErrMsg());
        Assert.Null(CSMapNET.DtDef("NOSUCH-DT"));
        Assert.Equal(CSMapError.cs_DT_NOT_FND, CSMapNET.ErrNum());
        Assert.Contains("NOSUCH-DT", CSMapNET.ErrMsg());
        Assert.Null(CSMapNET.ElDef("NOSUCH-EL"));
        Assert.Equal(CSMapError.cs_EL_NOT_FND, CSMapNET.ErrNum());
        Assert.Contains("NOSUCH-EL", CSMapNET.ErrMsg());
        Assert.False(CSMapNET.GetEllipsoidOther("NOSUCH-CS", out _));
        Assert.False(CSMapNET.CSIsValid("NOSUCH-CS"));
    }
}
