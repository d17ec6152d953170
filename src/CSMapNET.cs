using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace CSMap
{
    #region CSMapNET
    /// <summary>
    /// Managed library wrapper for CSMap library functions
    /// </summary>
    public static class CSMapNET
    {
        /// <summary>
        /// Root name for all CSMap dictionary files
        /// </summary>
        private const string cs_BASE_NAME = "Map3_";
        /// <summary>
        /// CSMap coordinate systems dictionary file name without extension
        /// </summary>
        public const string cs_CS_NAME = cs_BASE_NAME + "Systems";
        /// <summary>
        /// CSMap datums dictionary file name without extension
        /// </summary>
        public const string cs_DAT_NAME = cs_BASE_NAME + "Datums";
        /// <summary>
        /// CSMap ellipsoids dictionary file name without extension
        /// </summary>
        public const string cs_ELL_NAME = cs_BASE_NAME + "Ellipsoids";

        /// <summary>
        /// Gets CSMap directory path setting.
        /// </summary>
        public static string MappingPath { get; private set; }

        /// <summary>
        /// Every call into the native library takes this one lock, so only one thread at a time is
        /// inside the native code.
        /// </summary>
        private static object _csmapLock = new object();
        /// <summary>
        /// Coordinate system groups read from the dictionary, by group name.
        /// </summary>
        public static Dictionary<string, GroupEntry> Groups { get; private set; } = new Dictionary<string, GroupEntry>();
        /// <summary>
        /// Height value flagging alternate distance functions.
        /// </summary>
        private const double NULL_DIST = -9.9999999E+07;
        /// <summary>
        /// Geoid height handles for the first and second system of Convert3D. While a handle is
        /// zero, that side's geoid height counts as 0.
        /// </summary>
        private static nint m_pConvert3DGeoid1 = IntPtr.Zero;
        private static nint m_pConvert3DGeoid2 = IntPtr.Zero;

        /// <summary>
        /// Initialize the CSMap library.
        /// </summary>
        /// <param name="mappingPath">Directory path to CSMap dictionaries</param>
        public static bool InitCSMap(string mappingPath)
        {
            // Sets the dictionary directory that the native library reads and writes.
            if (!AltDir(mappingPath))
                return false;
            // Fills Groups from the dictionary; fails when no group was read.
            if (!InitGroups())
                return false;
            // Sets WGS84 as the base for the geocentric XYZ/LLH calls.
            if (!GeoCtrSetUp("WGS84"))
                return false;

            return true;
        }
        /// <summary>
        /// Sets the path for dictionary input/output.
        /// </summary>
        /// <param name="path">Dictionary directory path</param>
        private static bool AltDir(string path)
        {
            // Blank or whitespace-only paths are rejected here rather than passed to the native
            // call.
            if (String.IsNullOrWhiteSpace(path))
                throw new ArgumentNullException("path");

            int returnValue = 0;
            lock (_csmapLock)
            {
                // The native call and the MappingPath update sit under one lock, so another thread
                // never sees the new path before the native side has been switched. MappingPath is
                // set even when the native call fails.
                returnValue = CSMapExports.CS_altdr(path);
                MappingPath = path;
            }

            // The native call signals success with 0.
            return (0 == returnValue);
        }

        /// <summary>
        /// Initialize the Groups dictionary.
        /// </summary>
        public static bool InitGroups()
        {
            // Buffer capacities are passed to the native side as maximum lengths, so names longer
            // than a buffer allow are cut to fit.
            StringBuilder groupName = new StringBuilder(20);
            StringBuilder groupDescr = new StringBuilder(50);
            StringBuilder sysKeyName = new StringBuilder(50);
            StringBuilder sysDesc = new StringBuilder(50);

            // The whole loop runs under one lock, so no other native call can run between a count
            // and the reads by index that depend on it.
            lock (_csmapLock)
            {
                int numGroups = CSMapExports.GroupCount();
                for (int grpIndex = 0; grpIndex < numGroups; grpIndex++)
                {
                    CSMapExports.GroupNameByIdx(grpIndex, groupName, groupName.Capacity);
                    // ToString(0, Length) returns only the characters that were filled; the buffer
                    // is reused for every group.
                    string keyName = groupName.ToString(0, groupName.Length);
                    CSMapExports.GroupDescByIdx(grpIndex, groupDescr, groupDescr.Capacity);
                    string description = groupDescr.ToString(0, groupDescr.Length);

                    List<SystemEntry> systems = new List<SystemEntry>();

                    // The system count is read per group name; a group with no systems still gets
                    // an entry with an empty list.
                    int numSystems = CSMapExports.SystemCount(groupName);
                    for (int sysIndex = 0; sysIndex < numSystems; sysIndex++)
                    {
                        CSMapExports.SystemNameByIdx(groupName, sysIndex, sysKeyName, sysKeyName.Capacity);
                        CSMapExports.SystemDescByIdx(groupName, sysIndex, sysDesc, sysDesc.Capacity);
                        systems.Add(new SystemEntry(sysKeyName.ToString(0, sysKeyName.Length), sysDesc.ToString(0, sysDesc.Length)));
                    }
                    // A repeated call replaces each group's entry, so Groups shows the systems
                    // defined since. GroupEntry throws when a group description comes back empty.
                    Groups[keyName] = new GroupEntry(keyName, description, systems);
                }
            }
            // Success means at least one group is present, whether it came from this call or an
            // earlier one.
            return (0 < Groups.Count);
        }
        /// <summary>
        /// Gets group descriptions by index.
        /// </summary>
        /// <param name="index">Group index</param>
        /// <param name="groupname">Group name</param>
        /// <param name="groupdescription">Group description</param>
        public static bool GroupEnum(int index, out string groupname, out string groupdescription)
        {
            StringBuilder groupName = new StringBuilder(1000);
            StringBuilder groupDescr = new StringBuilder(1000);
            int returnValue = 0;
            lock (_csmapLock)
            {
                // Here a nonzero native result means an entry was found, which is the reverse of
                // the 0-is-success rule used elsewhere.
                returnValue = CSMapExports.CS_csGrpEnum(index, groupName, groupName.Capacity, groupDescr, groupDescr.Capacity);
            }
            groupname = groupName.ToString();
            groupdescription = groupDescr.ToString();
            return (returnValue != 0);
        }
        /// <summary>
        /// Enumerates system entries by group.
        /// </summary>
        /// <param name="index">system key name index</param>
        /// <param name="groupname">group name</param>
        /// <param name="cs_descr">CS_Csgrplst struct</param>
        public static bool EnumByGroup(int index, string groupname, out cs_Csgrplst cs_descr)
        {
            // A negative index or a blank group name returns false with an empty struct, and the
            // native side is not called.
            if (index < 0 || String.IsNullOrWhiteSpace(groupname))
            {
                cs_descr = new cs_Csgrplst();
                return false;
            }
            IntPtr pCs_descr = IntPtr.Zero;
            int returnValue = 0;
            lock (_csmapLock)
            {
                returnValue = CSMapExports.CS_csEnumByGroup(index, groupname, ref pCs_descr);
            }
            // The native side returns a pointer to the struct, and its fields are copied into
            // managed memory here.
            cs_descr = (cs_Csgrplst)Marshal.PtrToStructure(pCs_descr, typeof(cs_Csgrplst));
            return (returnValue != 0);
        }

        /// <summary>
        /// Gets projection, datum and ellipsoid descriptions and grid shift data from the dictionary.
        /// </summary>
        /// <param name="groupName">CS_Group name</param>
        /// <param name="sysName">Name of this system (key_nm)</param>
        /// <param name="projectionDesc">Projection description</param>
        /// <param name="datumDesc">Datum description</param>
        /// <param name="ellipsoidDesc">Ellipsoid description</param>
        /// <param name="gsbApply">gsb_apply</param>
        /// <param name="gsbName">gbs_file name</param>
        public static bool GetSystemDescriptions(string groupName, string sysName,
            out string projectionDesc, out string datumDesc, out string ellipsoidDesc, out int gsbApply, out string gsbName)
        {
			projectionDesc = string.Empty;
			datumDesc = string.Empty;
			ellipsoidDesc = string.Empty;
            gsbApply = 0;
			gsbName = string.Empty;
			const int PARAM_LEN = 50;

            // Group and system names are sent as StringBuilders sized to their text.
            StringBuilder grpName = new StringBuilder(groupName);
            StringBuilder sys_name = new StringBuilder(sysName);
            StringBuilder projDesc = new StringBuilder(PARAM_LEN);
            StringBuilder datDesc = new StringBuilder(PARAM_LEN);
            StringBuilder ellDesc = new StringBuilder(PARAM_LEN);
            int gsb_Apply = 0;
            StringBuilder gsb_Name = new StringBuilder(PARAM_LEN);
            int returnValue = 0;
            lock (_csmapLock)
            {
                // PARAM_LEN is passed with each output buffer as its capacity.
                returnValue = CSMapExports.SystemInfo(grpName, sys_name, projDesc, PARAM_LEN, datDesc, PARAM_LEN,
                    ellDesc, PARAM_LEN, out gsb_Apply, gsb_Name, PARAM_LEN);
            }
            // On failure every out value keeps its default (empty text, gsbApply 0).
            if (returnValue != 0)
                return false;
            projectionDesc = projDesc.ToString();
            datumDesc = datDesc.ToString();
            ellipsoidDesc = ellDesc.ToString();
            gsbApply = gsb_Apply;
            gsbName = gsb_Name.ToString();
            return true;
        }

        /// <summary>
        /// Returns name of an user defined datum
        /// </summary>
        /// <param name="sysName">user defined datum name</param>
        /// <param name="datumName">pointer to a datum name</param>
        public static bool GetEllipsoidOther(string sysName, out string datumName)
        {
            // The out value stays empty unless the native call returns 0.
            datumName = string.Empty;
            const int LEN = 50;
            StringBuilder sysNm = new StringBuilder(sysName);
            StringBuilder dtNm = new StringBuilder(LEN);
            int returnValue = 0;
            lock (_csmapLock)
            {
                returnValue = CSMapExports.GetEllipsoidOther(sysNm, dtNm, LEN);
            }
            if (returnValue != 0)
                return false;
            datumName = dtNm.ToString();
            return true;
        }

        /// <summary>
        /// Gets a CSMap coordinate system definition.
        /// </summary>
        /// <param name="name">Coordinate system keyname</param>
        /// <returns>CSDef object containing parameter values</returns>
        public static CSDef CSDef(string name)
        {
            // Whitespace-only names count as missing and throw, the same as null.
            if (String.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            IntPtr pCSdef;
            lock (_csmapLock)
            {
                pCSdef = CSMapExports.CS_csdef(name);
            }
            // A zero pointer means the key is unknown, and the caller gets null instead of an
            // exception.
            if (pCSdef == IntPtr.Zero)
                return null;

            // The definition object is built outside the lock from the returned pointer.
            return new CSDef(pCSdef);
        }

        /// <summary>
        /// Gets a CSMap ellipsoid definition.
        /// </summary>
        /// <param name="name">Ellipsoid keyname</param>
        /// <returns>ElDef object containing parameter values</returns>
        public static ElDef ElDef(string name)
        {
            if (String.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            IntPtr pEldef = IntPtr.Zero;
            lock (_csmapLock)
            {
                pEldef = CSMapExports.CS_eldef(name);
            }
            // A zero pointer means the ellipsoid key is unknown; null is returned.
            if (pEldef == IntPtr.Zero)
                return null;

            return new ElDef(pEldef);
        }

        /// <summary>
        /// Gets a CSMap datum definition.
        /// </summary>
        /// <param name="name">Datum keyname</param>
        /// <returns>DtDef object containing parameter values</returns>
        public static DtDef DtDef(string name)
        {
            if (String.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            IntPtr pDtdef = IntPtr.Zero;
            lock (_csmapLock)
            {
                pDtdef = CSMapExports.CS_dtdef(name);
            }
            // A zero pointer means the datum key is unknown; null is returned.
            if (pDtdef == IntPtr.Zero)
                return null;

            return new DtDef(pDtdef);
        }

        /// <summary>
        /// System level coordinate conversions in two dimensions.
        /// </summary>
        /// <param name="source">input coordinate system</param>
        /// <param name="dest">output coordinate system</param>
        /// <param name="coord">coordinate value</param>
        public static bool Convert(string source, string dest, ref double[] coord)
        {
            // Null or blank arguments throw before the lock is taken.
            if (String.IsNullOrWhiteSpace(source))
                throw new ArgumentNullException("source");
            if (String.IsNullOrWhiteSpace(dest))
                throw new ArgumentNullException("dest");
            if (coord == null)
                throw new ArgumentNullException("coord");

            int returnValue = 0;
            lock (_csmapLock)
            {
                // The array is converted in place: on success coord holds the coordinate in the
                // dest system.
                returnValue = CSMapExports.CS_cnvrt(source, dest, coord);
            }
            // 0 from the native call means the conversion worked.
            return (0 == returnValue);
        }

        /// <summary>
        /// System level coordinate conversions in 3 dimensions.
        /// </summary>
        /// <param name="szHorzSys1">first coordinate system</param>
        /// <param name="dNorth1">first northing</param>
        /// <param name="dEast1">first easting</param>
        /// <param name="dHgt1">first height</param>
        /// <param name="szHorzSys2">second coordinate system</param>
        /// <param name="dNorth2">second northing</param>
        /// <param name="dEast2">second easting</param>
        /// <param name="dHgt2">second height</param>
        /// <param name="bForward">true to convert from the first to the second system</param>
        public static CSMapResult Convert3D(string szHorzSys1, ref double dNorth1, ref double dEast1, ref double dHgt1,
            string szHorzSys2, ref double dNorth2, ref double dEast2, ref double dHgt2, bool bForward)
        {
            // Each stage below runs only while the result is still Valid, so the first failure
            // skips everything after it except the return.
            CSMapResult returnValue = CSMapResult.Valid;

            double[] XYZ = new double[3];

            if (returnValue == CSMapResult.Valid)
            {
                string horzSys1;
                string horzSys2;
                // XYZ holds easting first, then northing, then height. A reverse run swaps both
                // the input point and the two system names, so one conversion path serves both
                // directions.
                if (bForward == true)
                {
                    XYZ[0] = dEast1;
                    XYZ[1] = dNorth1;
                    XYZ[2] = dHgt1;
                    horzSys1 = szHorzSys1;
                    horzSys2 = szHorzSys2;
                }
                else
                {
                    XYZ[0] = dEast2;
                    XYZ[1] = dNorth2;
                    XYZ[2] = dHgt2;
                    horzSys1 = szHorzSys2;
                    horzSys2 = szHorzSys1;
                }

                // Check for alternate distance functions.
                // In this case, no vertical is available.
                if (XYZ[2] == NULL_DIST)
                {
                    nint pCSprm1 = CSbcclu(horzSys1);
                    nint pCSprm2 = CSbcclu(horzSys2);

                    // When either system cannot be looked up, this check is skipped and the
                    // conversion below still runs.
                    if (pCSprm1 != IntPtr.Zero && pCSprm2 != IntPtr.Zero)
                    {
                        // A marked height is refused when either system's to84_via type is
                        // GeographicAlt.
                        if (To84_via_From_cs_Csprm(pCSprm1) == (int)DatumType.GeographicAlt || To84_via_From_cs_Csprm(pCSprm2) == (int)DatumType.GeographicAlt)
                        {
                            returnValue = CSMapResult.Invalid;
                        }
                    }
                }

                if (returnValue == CSMapResult.Valid)
                {
                    // Only easting and northing are copied back below; the height is worked out
                    // from geoid heights instead.
                    if (!Convert(horzSys1, horzSys2, ref XYZ))
                    {
                        // The message is read so the native error state is fetched; the result
                        // itself is Invalid either way.
                        ErrMsg();
                        returnValue = CSMapResult.Invalid;
                    }
                    else
                    {
                        if (bForward == true)
                        {
                            dEast2 = XYZ[0];
                            dNorth2 = XYZ[1];
                        }
                        else
                        {
                            dEast1 = XYZ[0];
                            dNorth1 = XYZ[1];
                        }
                    }
                }
            }

            if (returnValue == CSMapResult.Valid)
            {
                double currentGeoidHeight = 0;
                double newGeoidHeight = 0;
                if (m_pConvert3DGeoid1 != IntPtr.Zero)
                {
                    // Geoid heights are looked up at the LL84 position of each system's point,
                    // using the horizontal values just computed. The input height is replaced by 0
                    // for this lookup.
                    double[] ll = { dEast1, dNorth1, 0 };
                    if (!Convert(szHorzSys1, "LL84", ref ll))
                        returnValue = CSMapResult.Invalid;
                    else if (!CalcGeoidHeight(m_pConvert3DGeoid1, out currentGeoidHeight, ll))
                        returnValue = CSMapResult.Invalid;
                }
                if (m_pConvert3DGeoid2 != IntPtr.Zero)
                {
                    double[] ll = { dEast2, dNorth2, 0 };
                    if (!Convert(szHorzSys2, "LL84", ref ll))
                        returnValue = CSMapResult.Invalid;
                    else if (!CalcGeoidHeight(m_pConvert3DGeoid2, out newGeoidHeight, ll))
                        returnValue = CSMapResult.Invalid;
                }

                if (returnValue == CSMapResult.Valid)
                {
                    // The ellipsoid height is kept and re-expressed against the other geoid. For
                    // example, with a geoid height of 30 on side 1, a height of 100 and a geoid
                    // height of 25 on side 2, the forward result is 30 + 100 - 25 = 105.
                    if (bForward == true)
                        dHgt2 = currentGeoidHeight + dHgt1 - newGeoidHeight;
                    else
                        dHgt1 = newGeoidHeight + dHgt2 - currentGeoidHeight;
                }
            }

            if (returnValue == CSMapResult.Valid)
            {

                // The result is checked against the limits of the system it is in: the second
                // system forward, the first in reverse. The handle is freed afterwards, and CSFree
                // does nothing with zero.
                var resultSysHandle = CSLoc(bForward ? szHorzSys2 : szHorzSys1);

                if (resultSysHandle != IntPtr.Zero)
                    if (!CheckCoordSysLimits(resultSysHandle, XYZ))
                        returnValue = CSMapResult.Warn;

                CSFree(resultSysHandle);
            }

            return returnValue;
        }

        /// <summary>
        /// Coordinate system driver.
        /// </summary>
        /// <param name="name">coordinate system name</param>
        public static nint CSbcclu(string name)
        {
            // Blank names throw instead of reaching the native lookup.
            if (String.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");

            lock (_csmapLock)
            {
                return CSMapExports.CSbcclu(name);
            }
        }

        /// <summary>
        /// Geocentric setup - Should be called once after CS_altdr and before CS_cnvrt.
        /// </summary>
        /// <param name="cs_nam">ellipsoid key name for desired base system</param>
        public static bool GeoCtrSetUp(string cs_nam)
        {
            // No argument check is made here; the name goes straight to the native call.
            int returnValue = 0;
            lock (_csmapLock)
            {
                returnValue = CSMapExports.CS_geoctrSetUp(cs_nam);
            }
            return (0 == returnValue);
        }

        /// <summary>
        /// Calculate XYZ form LL.
        /// </summary>
        /// <param name="llh">latitude, longitude and height</param>
        /// <param name="xyz">geocentric coordinate</param>
        public static bool GeoCtrGetXyz(double[] xyz, double[] llh)
        {
            int returnValue = 0;
            lock (_csmapLock)
            {
                // The output array comes first and the input array second, the reverse of the
                // order in the parameter docs.
                returnValue = CSMapExports.CS_geoctrGetXyz(xyz, llh);
            }
            return (0 == returnValue);
        }

        /// <summary>
        /// Calculate LL from XYZ.
        /// </summary>
        /// <param name="llh">latitude, longitude and height</param>
        /// <param name="xyz">geocentric coordinate</param>
        public static bool GeoCtrGetLlh(double[] llh, double[] xyz)
        {
            int returnValue = 0;
            lock (_csmapLock)
            {
                // LLH is written into the first array from the XYZ in the second.
                returnValue = CSMapExports.CS_geoctrGetLlh(llh, xyz);
            }
            return (0 == returnValue);
        }

        /// <summary>
        /// Returns internal error message.
        /// </summary>
        /// <returns>message to caller</returns>
        public static string ErrMsg()
        {
            // Each call takes its own lock, so another thread's native call can run between a
            // failing call and this read.
            StringBuilder errMsg = new StringBuilder(1000);
            lock (_csmapLock)
            {
                CSMapExports.CS_errmsg(errMsg, errMsg.Capacity);
            }
            return errMsg.ToString();
        }

        public static string ErrMsg2()
        {
            StringBuilder errMsg = new StringBuilder(1000);
            lock (_csmapLock)
            {
                CSMapExports.CS_errmsg2(errMsg, errMsg.Capacity);
            }
            return errMsg.ToString();
        }

        /**
        * Returns internal error number.
        * @return number to caller
        */
        public static CSMapError ErrNum()
        {
            CSMapError errNum;
            lock (_csmapLock)
            {
                // The raw native int is cast straight to CSMapError, with no check of the range.
                errNum = (CSMapError)CSMapExports.CS_errnum();
            }
            return errNum;
        }

        /// <summary>
        /// Returns internal error number (source of CS_errnum after conic projection error).
        /// </summary>
        public static int ErrNum2()
        {
            int errNum;
            lock (_csmapLock)
            {
                errNum = CSMapExports.CS_errnum2();
            }
            return errNum;
        }

        /// <summary>
        /// Returns internal debug double1.
        /// 
        /// USE FOR DEBUG PURPOSES ONLY
        /// </summary>
        public static double DebugDouble1()
        {
            double debugDouble;
            lock (_csmapLock)
            {
                debugDouble = CSMapExports.CS_DebugDbl1();
            }
            return debugDouble;
        }
        public static double DebugDouble2()
        {
            double debugDouble;
            lock (_csmapLock)
            {
                debugDouble = CSMapExports.CS_DebugDbl2();
            }
            return debugDouble;
        }
        /// <summary>
        /// Release all allocated resources.
        /// </summary>
        public static void ReleaseAllResources()
        {
            lock (_csmapLock)
            {
                // After this, handles from earlier calls should not be reused.
                CSMapExports.CS_recvr();
            }
        }

        /// <summary>
        /// Returns meridian convergence angle in decimal degrees.
        /// </summary>
        /// <param name="name">coordinate system key name</param>
        /// <param name="ll">LL position in Long/Lat decimal degrees order</param>
        public static double Convergence(string name, double[] ll)
        {
            // -360 is returned for bad input: a missing name, or an ll that is not exactly two
            // values. A real convergence angle in degrees cannot be -360.
            if (String.IsNullOrWhiteSpace(name) || ll == null || ll.Length != 2)
                return -360;

            lock (_csmapLock)
            {
                return CSMapExports.CS_cnvrg(name, ll);
            }
        }
        /// <summary>
        /// Returns projection scale factor.
        /// </summary>
        /// <param name="cs_nam">Coordinate system keyname</param>
        /// <param name="ll">LL position in decimal degrees order</param>
        public static double Scale(string cs_nam, double[] ll)
        {
            // The same -360 sentinel is used for bad input here; callers must test for it before
            // using the result as a scale.
            if (String.IsNullOrWhiteSpace(cs_nam) || ll == null || ll.Length != 2)
                return -360;

            lock (_csmapLock)
            {
                return CSMapExports.CS_scale(cs_nam, ll);
            }
        }

        public static bool CSIsValid(string key_name)
        {
            lock (_csmapLock)
            {
                // Only a native result of exactly 1 counts as valid.
                return (CSMapExports.CS_csIsValid(key_name) == 1);
            }
        }

        public static void CSFree(IntPtr cs_ptr)
        {
            // A zero pointer is ignored, so callers can free a handle whose lookup failed without
            // checking it first.
            if (cs_ptr == IntPtr.Zero)
                return;

            lock (_csmapLock)
            {
                CSMapExports.CS_free(cs_ptr);
            }
        }

        public static IntPtr CSLoc(string cs_nam)
        {
            lock (_csmapLock)
            {
                // The caller owns the returned handle and must release it with CSFree.
                return CSMapExports.CS_csloc(cs_nam);
            }
        }

        #region Geoid
        // --- GeoidH works with the calculation of heights of the ellipsoid relative to the geoid.
        public static IntPtr NewGeoidHeight(string catalog)
        {
            // A blank catalog gives a zero handle, and the native side is not called.
            if (string.IsNullOrWhiteSpace(catalog))
                return IntPtr.Zero;

            lock (_csmapLock)
            {
                // The returned handle must be released with DeleteGeoidHeight.
                return CSMapExports.CSnewGeoidHeight(catalog);
            }
        }

        /// <summary>
        /// Delete geoid definition.
        /// </summary>
        public static void DeleteGeoidHeight(IntPtr ptr)
        {
            // A zero handle is ignored.
            if (ptr == IntPtr.Zero)
                return;

            lock (_csmapLock)
            {
                CSMapExports.CSdeleteGeoidHeight(ptr);
            }
        }

        /// <summary>
        /// Calculates geoidal height.
        /// </summary>
        /// <param name="ptr">pointer to a geoid parameter block</param>
        /// <param name="geoidHgt">geoidal height returned to caller</param>
        /// <param name="ll84">in coordinate Long/Lat decimal degrees</param>
        public static bool CalcGeoidHeight(nint ptr, out double geoidHgt, double[] ll84)
        {
            // On a zero handle or a null position, geoidHgt is 0 and the result is false.
            if (ptr == IntPtr.Zero || ll84 == null)
            {
                geoidHgt = 0;
                return false;
            }
            lock (_csmapLock)
            {
                // geoidHgt is valid only when the native call returns 0.
                return (0 == CSMapExports.CScalcGeoidHeight(ptr, out geoidHgt, ll84));
            }
        }
        #endregion
        #region Transformations
        /// <summary>
        /// Returns datum type of -to84_via transformation if source and destination datum's to84_via spelled "MOLODENSKI".
        /// </summary>
        /// <param name="param">pointer to a Csprm structure</param>
        public static int To84_via_From_cs_Csprm(nint param)
        {
            lock (_csmapLock)
            {
                return CSMapExports.To84_via_From_cs_Csprm(param);
            }
        }

        /// <summary>
        /// Checks coordinate's value.
        /// </summary>
        /// <param name="param">pointer to a Csprm structure</param>
        /// <param name="xyz">pointer to a coordinate</param>
        /// <returns>false if out of bounds</returns>
        public static bool CheckCoordSysLimits(nint param, double[] xyz)
        {
            lock (_csmapLock)
            {
                // Returns false when the coordinate is outside the system's limits.
                return CSMapExports.CheckCoordSysLimits(param, xyz);
            }
        }

        /// <summary>
        /// Tests the input and output points.
        /// </summary>
        /// <param name="geoid">pointer to a Csprm structure</param>
        /// <param name="dLatitude">latitude</param>
        /// <param name="dLongitude">longitude</param>
        public static bool TestGeoid(nint geoid, double dLatitude, double dLongitude)
        {
            lock (_csmapLock)
            {
                return CSMapExports.TestGeoid(geoid, dLatitude, dLongitude);
            }
        }
        /// <summary>
        /// Computes the distance between two points.
        /// </summary>
        /// <param name="pParam">pointer to a Csprm structure</param>
        /// <param name="dLat1">first latitude</param>
        /// <param name="dLon1">first longitude</param>
        /// <param name="dLat2">second latitude</param>
        /// <param name="dLon2">second longitude</param>
        public static double GetDistance(nint pParam, double dLat1, double dLon1, double dLat2, double dLon2)
        {
            lock (_csmapLock)
            {
                return CSMapExports.GetDistance(pParam, dLat1, dLon1, dLat2, dLon2);
            }
        }


        // --- 3-Parameter Transformations ---
        /// <summary>
        /// Bowring 3-parameter intialization, computes surface normals.
        /// </summary>
        /// <param name="srcDatum">source datum</param>
        /// <param name="trgDatum">target datum</param>
        public static nint CS_bwInit(cs_Datum srcDatum, cs_Datum trgDatum)
        {
            lock (_csmapLock)
            {
                // The returned handle is used by CS_bw3dFowrd.
                return CSMapExports.CS_bwInit(srcDatum, trgDatum);
            }
        }
        /// <summary>
        /// 7-Parameter intialization, computes surface normals.
        /// </summary>
        /// <param name="srcDatum">source datum</param>
        /// <param name="trgDatum">target datum</param>
        public static nint CS_7pInit(cs_Datum srcDatum, cs_Datum trgDatum)
        {
            lock (_csmapLock)
            {
                return CSMapExports.CS_7pInit(srcDatum, trgDatum);
            }
        }
        /// <summary>
        /// Bowring 3-parameter transformation, Horizontal datum transformation in 3 dimensions Bowring method.
        /// </summary>
        /// <param name="trgLl">result</param>
        /// <param name="srcLl">origin</param>
        /// <param name="bursa">definition</param>
        public static bool CS_bw3dFowrd(ref double[] trgLl, double[] srcLl, nint bursa)
        {
            lock (_csmapLock)
            {
                // The result is written into trgLl; 0 from the native call means success.
                return (0 == CSMapExports.CS_bw3dFowrd(ref trgLl, srcLl, bursa));
            }
        }
        /// <summary>
        /// 7-Parameter transformation, Horizontal datum transformation in 3 dimensions - Bowring method.
        /// </summary>
        /// <param name="trgLl">result</param>
        /// <param name="srcLl">origin</param>
        /// <param name="parm7">definition</param>
        public static bool CS_7p3dFowrd(ref double[] trgLl, double[] srcLl, nint parm7)
        {
            lock (_csmapLock)
            {
                return (0 == CSMapExports.CS_7p3dFowrd(ref trgLl, srcLl, parm7));
            }
        }


        // --- Molodensky Transformations ---
        /// <summary>
        /// Molodensky intialization, computes the surface normals and RecipF.
        /// </summary>
        /// <param name="srcDatum">source datum</param>
        /// <param name="trgDatum">target datum</param>
        public static nint CS_moInit(cs_Datum srcDatum, cs_Datum trgDatum)
        {
            lock (_csmapLock)
            {
                // The returned handle is used by CS_mo3dFowrd.
                return CSMapExports.CS_moInit(srcDatum, trgDatum);
            }
        }
        /// <summary>
        /// Coordinate frame rotation initialization, computes the surface normals.
        /// </summary>
        /// <param name="srcDatum">source datum</param>
        /// <param name="trgDatum">target datum</param>
        public static nint CS_10pInit(cs_Datum srcDatum, cs_Datum trgDatum)
        {
            lock (_csmapLock)
            {
                return CSMapExports.CS_10pInit(srcDatum, trgDatum);
            }
        }
        /// <summary>
        /// Molodensky transformation, Horizontal datum transformation in 3 dimensions.
        /// </summary>
        /// <param name="trgLl">result</param>
        /// <param name="srcLl">origin</param>
        /// <param name="molo">definition</param>
        public static bool CS_mo3dFowrd(ref double[] trgLl, double[] srcLl, nint molo)
        {
            lock (_csmapLock)
            {
                return (0 == CSMapExports.CS_mo3dFowrd(ref trgLl, srcLl, molo));
            }
        }
        /// <summary>
        /// Coordinate frame rotation, 10-parameter transformation.
        /// </summary>
        /// <param name="trgLl">result</param>
        /// <param name="srcLl">origin</param>
        /// <param name="parm10">definition</param>
        public static bool CS_10p3dFowrd(ref double[] trgLl, double[] srcLl, nint parm10)
        {
            lock (_csmapLock)
            {
                return (0 == CSMapExports.CS_10p3dFowrd(ref trgLl, srcLl, parm10));
            }
        }

        // --- Projection Calculations ---
        /// <summary>
        /// Transverse Mercator projection set-up.
        /// </summary>
        /// <param name="csprm">Coordinate system definition</param>
        public static void CStrmerS(cs_Csprm csprm)
        {
            lock (_csmapLock)
            {
                // The set-up works on the definition passed in, which must be ready before
                // CStrmerF is called.
                CSMapExports.CStrmerS(csprm);
            }
        }

        /// <summary>
        /// Transverse Mercator, forward.
        /// </summary>
        /// <param name="trmer">structure</param>
        /// <param name="xy">returning values</param>
        /// <param name="ll">in decimal degrees</param>
        public static bool CStrmerF(cs_Trmer trmer, ref double[] xy, double[] ll)
        {
            lock (_csmapLock)
            {
                // The result goes into xy; the native call returns 0 on success.
                return (0 == CSMapExports.CStrmerF(trmer, ref xy, ll));
            }
        }

        /// <summary>
        /// Oblique Mercator projection set-up.
        /// </summary>
        /// <param name="csprm">Coordinate system definition</param>
        public static void CSoblqmS(cs_Csprm csprm)
        {
            lock (_csmapLock)
            {
                CSMapExports.CSoblqmS(csprm);
            }
        }

        /// <summary>
        /// Oblique Mercator, forward.
        /// </summary>
        /// <param name="oblqm">structure</param>
        /// <param name="xy">returning values</param>
        /// <param name="ll">ll in radians</param>
        public static bool CSoblqmF(cs_Oblqm oblqm, ref double[] xy, double[] ll)
        {
            lock (_csmapLock)
            {
                return (0 == CSMapExports.CSoblqmF(oblqm, ref xy, ll));
            }
        }

        /// <summary>
        /// Lambert conformal conic projection set-up.
        /// </summary>
        /// <param name="csprm">Coordinate system definition</param>
        public static void CSlmbrtS(cs_Csprm csprm)
        {
            lock (_csmapLock)
            {
                CSMapExports.CSlmbrtS(csprm);
            }
        }

        /// <summary>
        /// Lambert conformal conic, forward.
        /// </summary>
        /// <param name="lmbrt">structure</param>
        /// <param name="xy">returning values</param>
        /// <param name="ll">ll coordinate</param>
        public static bool CSlmbrtF(cs_Lmbrt lmbrt, ref double[] xy, double[] ll)
        {
            lock (_csmapLock)
            {
                return (0 == CSMapExports.CSlmbrtF(lmbrt, ref xy, ll));
            }
        }
        #endregion
        #region Utility
        /// <summary>
        /// Lookup projection name, given integer projection type.
        /// </summary>
        /// <param name="projType">projection type</param>
        /// <param name="projName">projection name character string</param>
        public static bool LookupProjName(int projType, out string projName)
        {
            // The out value stays empty unless the lookup succeeds.
            projName = string.Empty;
            const int LEN = 50;
            StringBuilder projNm = new StringBuilder(LEN);
            int returnValue = 0;
            lock (_csmapLock)
            {
                returnValue = CSMapExports.LookupProjName(projType, projNm, LEN);
            }
            if (returnValue != 0)
                return false;
            projName = projNm.ToString();
            return true;
        }
        /// <summary>
        /// Lookup datum name, given integer datum type.
        /// </summary>
        /// <param name="datumType">datum type</param>
        /// <param name="datumName">datum name character string</param>
        public static bool LookupDatumName(int datumType, out string datumName)
        {
            datumName = string.Empty;
            const int LEN = 50;
            StringBuilder dtName = new StringBuilder(LEN);
            int returnValue = 0;
            lock (_csmapLock)
            {
                returnValue = CSMapExports.LookupDatumName(datumType, dtName, LEN);
            }
            if (returnValue != 0)
                return false;
            datumName = dtName.ToString();
            return true;
        }
        /// <summary>
        /// Get full length, descriptive projection name, given integer projection type.
        /// </summary>
        /// <param name="projType">projection type</param>
        /// <param name="projName">projection name character string, full length</param>
        public static bool GetProjFullName(int projType, out string projName)
        {
            projName = string.Empty;
            // The full descriptive name gets a 100-character buffer, while the short names use 50.
            const int LEN = 100;
            StringBuilder projNm = new StringBuilder(LEN);
            int returnValue = 0;
            lock (_csmapLock)
            {
                returnValue = CSMapExports.GetProjFullName(projType, projNm, LEN);
            }
            if (returnValue != 0)
                return false;
            projName = projNm.ToString();
            return true;
        }
        #endregion
        #region Low-level CSMap data access
        /// <summary>
        /// CsWinApi function support - Complete system definition
        /// </summary>
        /// <param name="sysName">Coordinate system key name</param>
        /// <param name="datumKeyName">Datum key name</param>
        /// <param name="ellKeyName">Ellipsoid key name</param>
        /// <param name="ellipCount">EllipParam entries used</param>
        /// <param name="ellipParam">Int32[10] Ellipsoid parameter</param>
        /// <param name="ellipValue">Double[10] Ellipsoid value</param>
        /// <param name="datumType">type of datum definition</param>
        /// <param name="datumCount">entries in DatumParam</param>
        /// <param name="datumParam">Int32[10] parameter list by type</param>
        /// <param name="datumValue">Double[10] parameter values</param>
        /// <param name="projType">type of projection</param>
        /// <param name="projCount">entries in ProjParam</param>
        /// <param name="projParam">Int32[20] parameter list by type</param>
        /// <param name="projValue">Double[20] values</param>
        /// <param name="unitName">Name of unit, up to 30 chars</param>
        /// <param name="unitFactor">To meters, or to option value</param>
        public static bool GetAllParameters(string sysName,
            out string datumKeyName, out string ellKeyName,
            ref int ellipCount, ref int[] ellipParam, ref double[] ellipValue,
            ref int datumType, ref int datumCount, ref int[] datumParam, ref double[] datumValue,
            ref int projType, ref int projCount, ref int[] projParam, ref double[] projValue,
            out string unitName, ref double unitFactor)
        {
            // Every array must be supplied, and already sized, because the native side fills them
            // in place.
            if (string.IsNullOrWhiteSpace(sysName))
                throw new ArgumentNullException("sysName");
            if (ellipParam == null)
                throw new ArgumentNullException("ellipParam");
            if (ellipValue == null)
                throw new ArgumentNullException("ellipValue");
            if (datumParam == null)
                throw new ArgumentNullException("datumParam");
            if (datumValue == null)
                throw new ArgumentNullException("datumValue");
            if (projParam == null)
                throw new ArgumentNullException("projParam");
            if (projValue == null)
                throw new ArgumentNullException("projValue");

            datumKeyName = string.Empty;
            ellKeyName = string.Empty;
            unitName = string.Empty;
            const int LEN = 50;
            StringBuilder datumkeyName = new StringBuilder(LEN);
            StringBuilder ellkeyName = new StringBuilder(LEN);
            StringBuilder unit_Name = new StringBuilder(LEN);
            int returnValue = 0;
            lock (_csmapLock)
            {
                // The counts, types and unit factor come back through out parameters, while the
                // arrays are written in place. LEN is the capacity of each name buffer.
                returnValue = CSMapExports.GetAllParameters(sysName, datumkeyName, LEN, ellkeyName, LEN,
                    out ellipCount, ellipParam, ellipValue, out datumType, out datumCount, datumParam, datumValue,
                    out projType, out projCount, projParam, projValue, unit_Name, LEN, out unitFactor);
            }
            // On failure the three names stay empty, but the counts and arrays may already have
            // been written.
            if (returnValue != 0)
                return false;

            datumKeyName = datumkeyName.ToString();
            ellKeyName = ellkeyName.ToString();
            unitName = unit_Name.ToString();
            return true;
        }

        /// <summary>
        /// Save complete parameter definition in dictionary.
        /// </summary>
        /// <param name="sysName"> Coordinate system key name</param>
        /// <param name="desc">Coordinate system description</param>
        /// <param name="ellipCount">EllipParam entries used</param>
        /// <param name="ellipParam">Int32[10] Ellipsoid parameter</param>
        /// <param name="ellipValue">Double[10] Ellipsoid value</param>
        /// <param name="datumType">type of datum definition</param>
        /// <param name="datumCount">entries in DatumParam</param>
        /// <param name="datumParam">Int32[10] parameter list by type</param>
        /// <param name="datumValue">Double[10] parameter values</param>
        /// <param name="projType">type of projection</param>
        /// <param name="projCount">entries in ProjParam</param>
        /// <param name="projParam">Int32[20] parameter list by type</param>
        /// <param name="projValue">Double[20] values</param>
        /// <param name="errCount">Returned count of validation error</param>
        /// <param name="errFields">int[10] Strucure member index causing error</param>
        /// <param name="errCodes">int[10] Error code returned by code</param>
        public static bool SetAllParameters(string sysName, string desc,
            int ellipCount, ref int[] ellipParam, ref double[] ellipValue,
            int datumType, int datumCount, ref int[] datumParam, ref double[] datumValue,
            int projType, int projCount, ref int[] projParam, ref double[] projValue,
            ref int errCount, ref int[] errFields, ref int[] errCodes)
        {
            // Only null is rejected here: an empty system name still reaches the native call.
            if (sysName == null)
                throw new ArgumentNullException("sysName");
            if (ellipParam == null)
                throw new ArgumentNullException("ellipParam");
            if (ellipValue == null)
                throw new ArgumentNullException("ellipValue");
            if (datumParam == null)
                throw new ArgumentNullException("datumParam");
            if (datumValue == null)
                throw new ArgumentNullException("datumValue");
            if (projParam == null)
                throw new ArgumentNullException("projParam");
            if (projValue == null)
                throw new ArgumentNullException("projValue");
            if (errFields == null)
                throw new ArgumentNullException("errFields");
            if (errCodes == null)
                throw new ArgumentNullException("errCodes");

            int returnValue = 0;
            lock (_csmapLock)
            {
                // errCount tells how many entries of errFields and errCodes were filled when
                // validation fails.
                returnValue = CSMapExports.SetAllParameters(sysName, desc, ellipCount, ellipParam, ellipValue,
                    datumType, datumCount, datumParam, datumValue, projType, projCount, projParam, projValue,
                    out errCount, errFields, errCodes);
            }
            return (0 == returnValue);
        }

        /// <summary>
        /// Get all parameters of a given ellipsoid type.
        /// </summary>
        /// <param name="ellipCount">EllipParam entries used</param>
        /// <param name="ellipParam">Int32[10] Ellipsoid parameter</param>
        public static bool GetParam_Ellip(ref int ellipCount, ref int[] ellipParam)
        {
            if (ellipParam == null)
                throw new ArgumentNullException("ellipParam");

            int returnValue = 0;
            lock (_csmapLock)
            {
                returnValue = CSMapExports.GetParam_Ellip(out ellipCount, ellipParam);
            }
            return (0 == returnValue);
        }

        /// <summary>
        /// Get all parameters of a given datum type.
        /// </summary>
        /// <param name="datumType">type of datum definition</param>
        /// <param name="datumCount">entries in DatumParam</param>
        /// <param name="datumParam">Int32[10] parameter list by type</param>
        public static bool GetParam_Datum(int datumType, ref int datumCount, ref int[] datumParam)
        {
            if (datumParam == null)
                throw new ArgumentNullException("datumParam");

            int returnValue = 0;
            lock (_csmapLock)
            {
                returnValue = CSMapExports.GetParam_Datum(datumType, out datumCount, datumParam);
            }
            return (0 == returnValue);
        }

        /// <summary>
        /// Get all parameters of a given projection type.
        /// </summary>
        /// <param name="projType">type of projection</param>
        /// <param name="projCount">entries in ProjParam</param>
        /// <param name="projParam">Int32[20] parameter list by type</param>
        public static bool GetParam_Proj(int projType, ref int projCount, ref int[] projParam)
        {
            if (projParam == null)
                throw new ArgumentNullException("projParam");

            int returnValue = 0;
            lock (_csmapLock)
            {
                returnValue = CSMapExports.GetParam_Proj(projType, out projCount, projParam);
            }
            return (0 == returnValue);
        }

        /// <summary>
        /// Saves all parameter lists to the .csmap file.
        /// </summary>
        /// <param name="errCode">error code</param>
        public static bool WriteCsmap(ref int errCode)
        {
            int returnValue = 0;
            lock (_csmapLock)
            {
                // Writes the in-memory dictionary to disk, so changes made with SetAllParameters
                // or RemoveFromCsmap are lost unless this runs.
                returnValue = CSMapExports.WriteCsmap(out errCode);
            }
            return (0 == returnValue);
        }

        /// <summary>
        /// Remove entry from in-memory dictionary by name.
        /// </summary>
        /// <param name="sysName">System name for removal</param>
        /// <param name="errCode">error code</param>
        public static bool RemoveFromCsmap(string sysName, ref int errCode)
        {
            int returnValue = 0;
            lock (_csmapLock)
            {
                // Only the in-memory dictionary changes; WriteCsmap makes the removal permanent.
                returnValue = CSMapExports.RemoveFromCsmap(sysName, out errCode);
            }
            return (0 == returnValue);
        }
        #endregion
    }
    #endregion

    #region Structs
    /// <summary>
    /// Datum table structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class cs_Datum
    {
        /// <summary>
        /// the key name 
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string key_nm;
        /// <summary>
        /// ellipsoid key name 
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)] public string ell_knm;
        /// <summary>
        /// NOT USED. earth's semimajor axis in 'cs_Unit'
        /// </summary>
        public double e_rad;
        /// <summary>
        /// NOT USED. earth's semiminor axis in 'cs_Unit'
        /// </summary>
        public double p_rad;
        /// <summary>
        /// NOT USED. flattening 1/f = a/(a-b), where a = semimajor, b = semiminor
        /// </summary>
        public double flat;
        /// <summary>
        /// NOT USED. eccentricity squared e*e: f = 2*e*e - e*e*e*e; f = a/(a-b)
        /// </summary>
        public double ecent;
        /// <summary>
        /// X translation in meters -  0,0,0 Molo, BURSA, GEOCTR
        /// </summary>
        public double delta_X;
        /// <summary>
        /// Y translation in meters -  0,0,0 Molo, BURSA, GEOCTR
        /// </summary>
        public double delta_Y;
        /// <summary>
        /// Z translation in meters -  0,0,0 BURSA, GEOCTR
        /// </summary>
        public double delta_Z;
        /// <summary>
        /// X rotation in sec - 0,0,0 NADCON, Molodensky; null/default Molo, BURSA, GEOCTR, ABRIDGE
        /// </summary>
        public double rot_X;
        /// <summary>
        /// Y rotation in sec - 0,0,0 NADCON, Molodensky; null/default Molo, BURSA, GEOCTR, ABRIDGE
        /// </summary>
        public double rot_Y;
        /// <summary>
        /// Z rotation in sec - 0,0,0 NADCON, Molodensky; null/default Molo, BURSA, GEOCTR, ABRIDGE
        /// </summary>
        public double rot_Z;
        /// <summary>
        /// BWScale - 0 for NADCON, Molodensky; null/default for Molo, BURSA, GEOCTR, ABRIDGE 
        /// </summary>
        public double bwscale;
        /// <summary>
        /// Transformation method to WGS84
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public DatumType to84_via;
        /// <summary>
        /// Datum description
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string dt_name;
        /// <summary>
        /// Elliptoid name - When "to84_via" = 7P - 'CS_elEntry()'.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string el_name;
        /// <summary>
        /// NOT USED. X coordinate for datum's North Pole in degrees North Lat./East Long. 
        /// </summary>
        public double xp;
        /// <summary>
        /// NOT USED. Y coordinate for datum's North Pole in degrees North Lat./East Long.
        /// </summary>
        public double yp;
        /// <summary>
        /// NOT USED. Z coordinate for datum's North Pole in degrees North Lat./East Long.
        /// </summary>
        public double zp;
        /// <summary>
        /// NADCON, NTv2 - 0 or 1, gsb_file name
        /// </summary>
        public short gsb_apply;
        /// <summary>
        /// NADCON, NTv2 - 0 or 1, gsb_file name
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)] public string gsb_file;
    }

    /// <summary>
    /// CSMap groups container.
    /// </summary>
    public class GroupEntry
    {
        /// <summary>
        /// The name of the group
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Short group description
        /// </summary>
        public string Description { get; private set; }
        /// <summary>
        /// Coordinate systems entry
        /// </summary>
        public List<SystemEntry> Systems { get; private set; }

        /// <summary>
        /// Initializes an instance of CSMapNET Group class
        /// </summary>
        /// <param name="name">group name</param>
        /// <param name="description">group description</param>
        /// <param name="systems">systems in the group</param>
        public GroupEntry(string name, string description, List<SystemEntry> systems)
        {
            // Empty names or descriptions throw, so a group whose native description is blank
            // cannot be stored.
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            if (String.IsNullOrEmpty(description))
                throw new ArgumentNullException("description");
            if (systems == null)
                throw new ArgumentNullException("systems");

            Name = name;
            Description = description;
            Systems = systems;
        }
    }

    /// <summary>
    /// Csgrplst System entry container.
    /// </summary>
    public class SystemEntry
    {
        /// <summary>
        /// System key name
        /// </summary>
        public string KeyName { get; private set; }
        /// <summary>
        /// System description
        /// </summary>
        public string Description { get; private set; }
        /// <summary>
        /// Dictionary source of the system
        /// </summary>
        public string Source { get; private set; }
        /// <summary>
        /// NAD type system reference
        /// </summary>
        public string RefType { get; private set; }
        /// <summary>
        /// CS System reference
        /// </summary>
        public string RefTo { get; private set; }
        /// <summary>
        /// Linear unit of this system
        /// </summary>
        public string Unit { get; private set; }

        /// <summary>
        /// Initializes an instance of CSMapNET System Entry class
        /// </summary>
        /// <param name="grplist">group list entry of the system</param>
        public SystemEntry(cs_Csgrplst grplist)
        {
            // Copies the strings straight from the marshaled native struct.
            KeyName = grplist.key_nm;
            Description = grplist.descr;
            Source = grplist.source;
            RefType = grplist.ref_typ;
            RefTo = grplist.ref_to;
            Unit = grplist.unit;
        }

        /// <summary>
        /// Initializes an instance of CSMapNET system entry class
        /// </summary>
        /// <param name="keyName">system key name</param>
        /// <param name="description">system description</param>
        public SystemEntry(string keyName, string description)
        {
            // Source, RefType, RefTo and Unit stay null with this constructor.
            KeyName = keyName;
            Description = description;
        }
    }
    #endregion
}
