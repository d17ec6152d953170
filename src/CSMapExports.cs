/*
 * Declares the native library's entry points for P/Invoke, grouped by task. Every declaration uses
 * cdecl and ANSI strings, so a string crosses as a null-terminated narrow char pointer and a
 * StringBuilder crosses as a writable buffer that is copied back after the call. State passes
 * between calls in three ways: as handles returned as IntPtr or nint and handed to later calls, as
 * settings such as the geocentric ellipsoid, and as error numbers and messages read after a
 * failure. A double[] is pinned for the call, so whatever the library writes into it reaches the
 * caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CSMap;

/// <summary>
/// P/Invoke declarations of the native CSMap library (CsMap), one for each entry point that
/// CSMapNET, CSDef, DtDef and ElDef call. A StringBuilder is a char buffer whose capacity is passed
/// beside it; 0 is success where the callers test for it.
/// </summary>
internal static class CSMapExports
{
    /// <summary>
    /// The runtime resolves this name at the first call, trying the platform's usual library prefix
    /// and extension; if no library is found, that call throws DllNotFoundException.
    /// </summary>
    private const string DllName = "CsMap";

    #region Dictionaries and groups
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_altdr(string path);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int GroupCount();

    /// <summary>
    /// In this pattern the caller allocates the StringBuilder and passes its capacity as size, so
    /// the library knows how many chars it may write; the marshaller then copies the text back into
    /// the builder.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int GroupNameByIdx(int index, StringBuilder name, int size);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int GroupDescByIdx(int index, StringBuilder descr, int size);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int SystemCount(StringBuilder groupName);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int SystemNameByIdx(StringBuilder groupName, int index, StringBuilder name, int size);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int SystemDescByIdx(StringBuilder groupName, int index, StringBuilder descr, int size);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_csGrpEnum(int index, StringBuilder name, int nameSize, StringBuilder descr, int descrSize);

    /// <summary>
    /// csDescr goes by reference so the library can store a pointer in it to the record the caller
    /// then reads.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_csEnumByGroup(int index, string groupName, ref IntPtr csDescr);

    /// <summary>
    /// Each buffer comes with its own size; the tests see gsbApply 1 with a grid file name for
    /// LL-DHDN, and 0 for UTM83-10.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int SystemInfo(StringBuilder groupName, StringBuilder sysName, StringBuilder projDesc, int projSize,
        StringBuilder datDesc, int datSize, StringBuilder ellDesc, int ellSize, out int gsbApply, StringBuilder gsbName, int gsbSize);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int GetEllipsoidOther(StringBuilder sysName, StringBuilder datumName, int size);

    /// <summary>
    /// This and the next two return a pointer to a definition record found by key, or zero for an
    /// unknown key, after which the tests read the not-found error for that kind of key.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern IntPtr CS_csdef(string name);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern IntPtr CS_dtdef(string name);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern IntPtr CS_eldef(string name);

    /// <summary>
    /// The tests free a CS_csloc result with CSMapNET.CSFree, but never free the pointers CSbcclu
    /// returns.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern void CS_free(IntPtr ptr);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_csIsValid(string name);
    #endregion

    #region Errors
    /// <summary>
    /// The second message and number pair is what the geoid tests read, beside the first pair,
    /// after a grid lookup that finds no data.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern void CS_errmsg(StringBuilder msg, int size);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern void CS_errmsg2(StringBuilder msg, int size);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_errnum();

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_errnum2();

    /// <summary>
    /// After a longitude-latitude pair is converted, the tests read these two values back as
    /// exactly that pair.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern double CS_DebugDbl1();

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern double CS_DebugDbl2();
    #endregion

    #region Conversion
    /// <summary>
    /// coord is converted in place and read back from the same array; the tests pass two elements,
    /// either longitude and latitude or easting and northing.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_cnvrt(string source, string dest, double[] coord);

    /// <summary>
    /// Returns a record pointer for a key, or zero for an unknown one; two calls with the same key
    /// give the same pointer, which the tests read as cs_Csprm with Marshal.PtrToStructure.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern nint CSbcclu(string name);

    /// <summary>
    /// This also gives a cs_Csprm pointer, but unlike CSbcclu's pointer the tests release it after
    /// use.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern IntPtr CS_csloc(string name);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern void CS_recvr();

    /// <summary>
    /// Selects by key the ellipsoid for the two geocentric calls below; the tests set it back to
    /// WGS84 after each switch, and tests that never call it expect WGS84 results.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_geoctrSetUp(string ellipsoid);

    /// <summary>
    /// In both calls the output comes before the input, three elements each: longitude, latitude
    /// and height for llh, and geocentric X, Y and Z in metres for xyz.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_geoctrGetXyz(double[] xyz, double[] llh);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_geoctrGetLlh(double[] llh, double[] xyz);

    /// <summary>
    /// Like CS_scale, this takes a system key and a longitude-latitude pair; on UTM83-10's central
    /// meridian at 45 north the tests get convergence 0 and scale 0.9996.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern double CS_cnvrg(string name, double[] ll);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern double CS_scale(string name, double[] ll);

    /// <summary>
    /// The tests compare the result with DatumType: cs_DTCTYP_MOLO for the NAD27 system UTM27-10,
    /// and cs_DTCTYP_WGS84 for the NAD83 system UTM83-10.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int To84_via_From_cs_Csprm(nint param);

    /// <summary>
    /// xyz is in the system's own units; for UTM83-10 the tests get true at 544195.18, 4150458.74
    /// and false at easting -500000.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern bool CheckCoordSysLimits(nint param, double[] xyz);
    #endregion

    #region Geoid and distance
    /// <summary>
    /// Returns zero when the catalog is missing; the tests pass each nonzero handle to
    /// CSdeleteGeoidHeight in a finally block.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern IntPtr CSnewGeoidHeight(string catalog);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern void CSdeleteGeoidHeight(IntPtr geoid);

    /// <summary>
    /// ll84 holds longitude then latitude, whereas TestGeoid and GetDistance take latitude before
    /// longitude as separate doubles.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CScalcGeoidHeight(nint geoid, out double geoidHgt, double[] ll84);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern bool TestGeoid(nint geoid, double dLatitude, double dLongitude);

    /// <summary>
    /// With LL84's record from CSbcclu, the tests get 110987.044 metres for one degree of latitude
    /// north from 37 degrees.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern double GetDistance(nint param, double dLat1, double dLon1, double dLat2, double dLon2);
    #endregion

    #region Datum transformations
    /// <summary>
    /// This and the next three build a handle for the matching 3d forward call from a source and a
    /// target cs_Datum; in the tests, an unknown source ellipsoid key gives zero.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern nint CS_bwInit(cs_Datum srcDatum, cs_Datum trgDatum);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern nint CS_7pInit(cs_Datum srcDatum, cs_Datum trgDatum);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern nint CS_moInit(cs_Datum srcDatum, cs_Datum trgDatum);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern nint CS_10pInit(cs_Datum srcDatum, cs_Datum trgDatum);

    /// <summary>
    /// The result goes by ref before the longitude, latitude and height input; SizeConst 3 tells
    /// the marshaller how many elements the result has.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_bw3dFowrd([MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] ref double[] trgLl, double[] srcLl, nint bursa);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_7p3dFowrd([MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] ref double[] trgLl, double[] srcLl, nint parm7);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_mo3dFowrd([MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] ref double[] trgLl, double[] srcLl, nint molo);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CS_10p3dFowrd([MarshalAs(UnmanagedType.LPArray, SizeConst = 3)] ref double[] trgLl, double[] srcLl, nint parm10);
    #endregion

    #region Projections
    /// <summary>
    /// Each projection pairs a setup call taking a cs_Csprm with a forward call on its own
    /// parameter struct, with output xy before input ll.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern void CStrmerS(cs_Csprm csprm);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CStrmerF(cs_Trmer trmer, [MarshalAs(UnmanagedType.LPArray, SizeConst = 2)] ref double[] xy, double[] ll);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern void CSoblqmS(cs_Csprm csprm);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CSoblqmF(cs_Oblqm oblqm, [MarshalAs(UnmanagedType.LPArray, SizeConst = 2)] ref double[] xy, double[] ll);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern void CSlmbrtS(cs_Csprm csprm);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int CSlmbrtF(cs_Lmbrt lmbrt, [MarshalAs(UnmanagedType.LPArray, SizeConst = 2)] ref double[] xy, double[] ll);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int LookupProjName(int projType, StringBuilder projName, int size);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int LookupDatumName(int datumType, StringBuilder datumName, int size);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int GetProjFullName(int projType, StringBuilder projName, int size);
    #endregion

    #region User-defined systems
    /// <summary>
    /// The caller allocates every array; ellipsoid, datum and projection each have an id array and
    /// a value array, and the number filled is set through the matching count.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int GetAllParameters(string sysName, StringBuilder datumKeyName, int datumSize, StringBuilder ellKeyName, int ellSize,
        out int ellipCount, int[] ellipParam, double[] ellipValue,
        out int datumType, out int datumCount, int[] datumParam, double[] datumValue,
        out int projType, out int projCount, int[] projParam, double[] projValue,
        StringBuilder unitName, int unitSize, out double unitFactor);

    /// <summary>
    /// Field errors come back through errCount and the errFields and errCodes arrays, which the
    /// caller must size beforehand because the callee cannot resize a pinned array.
    /// </summary>
    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int SetAllParameters(string sysName, string desc,
        int ellipCount, int[] ellipParam, double[] ellipValue,
        int datumType, int datumCount, int[] datumParam, double[] datumValue,
        int projType, int projCount, int[] projParam, double[] projValue,
        out int errCount, int[] errFields, int[] errCodes);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int GetParam_Ellip(out int ellipCount, int[] ellipParam);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int GetParam_Datum(int datumType, out int datumCount, int[] datumParam);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int GetParam_Proj(int projType, out int projCount, int[] projParam);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int WriteCsmap(out int errCode);

    [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal static extern int RemoveFromCsmap(string sysName, out int errCode);
    #endregion
}
