using System;
using System.Runtime.InteropServices;

namespace CSMap;

/// <summary>
/// The first six values are single bits from 1 to 32, so they can be combined as category flags.
/// The detailed codes begin at 102 and skip some numbers, such as 372 and 426.
/// </summary>
public enum CSMapError {
    cs_ERSUP_SOFT = 1,
    cs_ERSUP_SYS = 2,
    cs_ERSUP_CONFIG = 4,
    cs_ERSUP_OPR = 8,
    cs_ERSUP_DATA = 16,
    cs_ERSUP_RNG = 32,
    cs_CSDICT = 102,
    cs_CS_NOT_FND = 103,
    cs_NO_MEM = 104,
    cs_UNKWN_PROJ = 105,
    cs_CS_BAD_MAGIC = 106,
    cs_IOERR = 107,
    cs_DTDICT = 109,
    cs_DT_BAD_MAGIC = 110,
    cs_DT_NOT_FND = 111,
    cs_INV_FILE = 113,
    cs_TMP_CRT = 114,
    cs_DISK_FULL = 115,
    cs_UNLINK = 116,
    cs_RENAME = 117,
    cs_INV_NAME = 118,
    cs_INV_UNIT = 119,
    cs_DTC_NO_FILE = 120,
    cs_DTC_MAGIC = 122,
    cs_DTC_NO_SETUP = 124,
    cs_NADCON_ICNT = 126,
    cs_NADCON_CONS = 127,
    cs_DTC_FILE = 128,
    cs_DTC_DAT_F = 129,
    cs_DTC_DAT_W = 130,
    cs_DTC_BLK_F = 131,
    cs_DTC_BLK_W = 132,
    cs_DTC_BLK_Q = 133,
    cs_WGS_CNVRG = 134,
    cs_EL_NOT_FND = 135,
    cs_ELDICT = 136,
    cs_EL_BAD_MAGIC = 137,
    cs_NAD_NO_DATA = 138,
    cs_ISER = 139,
    cs_HPGN_ICNT = 140,
    cs_HPGN_CONS = 141,
    cs_HPG_NO_DATA = 142,
    cs_HPG_BLK_F = 143,
    cs_HPG_BLK_W = 144,
    cs_HPG_BLK_Q = 145,
    cs_MREG_RANGE = 146,
    cs_MREG_BADMAG = 147,
    cs_NWDT_READ = 148,
    cs_NWDT_WRIT = 149,
    cs_TMPFN_MAXED = 150,
    cs_BSWP_UNKWN = 151,
    cs_NWCS_READ = 152,
    cs_NWCS_WRIT = 153,
    cs_NWEL_READ = 154,
    cs_NWEL_WRIT = 155,
    cs_NO_REFERNCE = 156,
    cs_CSGRP_INVKEY = 157,
    cs_FL_OPEN = 158,
    cs_SWP_TYPE = 159,
    cs_ELDEF_INV = 160,
    cs_DTDEF_INV = 161,
    cs_RGN_PNTCNT = 162,
    cs_CNTV2_MULT = 163,
    cs_CS_PROT = 164,
    cs_DT_PROT = 165,
    cs_EL_PROT = 166,
    cs_CS_UPROT = 167,
    cs_DT_UPROT = 168,
    cs_EL_UPROT = 169,
    cs_UNIQUE = 170,
    cs_A2F_MLTSGN = 171,
    cs_A2F_ERRCMA = 172,
    cs_A2F_MLTPNT = 173,
    cs_A2F_SECS60 = 174,
    cs_A2F_MINS60 = 175,
    cs_A2F_FMTERR = 176,
    cs_INV_INDX = 177,
    cs_INV_ARG1 = 178,
    cs_INV_ARG2 = 179,
    cs_INV_ARG3 = 180,
    cs_INV_ARG4 = 181,
    cs_INV_ARG5 = 182,
    cs_INV_UTYP = 183,
    cs_GEOID_NO_DATA = 184,
    cs_GEOID_FILE = 185,
    cs_GEOID_NO_SETUP = 186,
    cs_DYMUTM = 187,
    cs_MIF_UNIT = 188,
    cs_MIF_ELREF = 189,
    cs_MIF_DATUM = 190,
    cs_MIF_FEATR = 191,
    cs_MIF_PROJ = 192,
    cs_DBL_SPACE = 193,
    cs_MRT_NTFND = 194,
    cs_DTC_FIL_F = 195,
    cs_DTC_FIL_W = 196,
    cs_DTC_RNG_F = 197,
    cs_DTC_RNG_W = 198,
    cs_SPZ_INVALID = 199,
    cs_CSQ_AZM = 201,
    cs_CSQ_AZMTH = 202,
    cs_CSQ_LAT = 203,
    cs_CSQ_LATEQU = 204,
    cs_CSQ_LNG = 205,
    cs_CSQ_LNGEQU = 206,
    cs_CSQ_MAPSCL = 207,
    cs_CSQ_MEREQU = 208,
    cs_CSQ_MRCAT = 209,
    cs_CSQ_MSCOEF = 210,
    cs_CSQ_NOREF = 211,
    cs_CSQ_NOTNRTH = 212,
    cs_CSQ_NRTHLAT = 213,
    cs_CSQ_NRTHPNT = 214,
    cs_CSQ_ORGLAT = 215,
    cs_CSQ_ORGLNG = 216,
    cs_CSQ_PLL90 = 217,
    cs_CSQ_PLLEQU = 218,
    cs_CSQ_PLLLRG = 219,
    cs_CSQ_PLLREV = 220,
    cs_CSQ_PLLZERO = 221,
    cs_CSQ_POLDD = 222,
    cs_CSQ_POLDUP = 223,
    cs_CSQ_POLLAT = 224,
    cs_CSQ_POLLNG = 225,
    cs_CSQ_QUAD = 226,
    cs_CSQ_SCLRED = 227,
    cs_CSQ_SOTHLAT = 228,
    cs_CSQ_STDLAT = 229,
    cs_CSQ_STDLNG = 230,
    cs_CSQ_STDPLL = 231,
    cs_CSQ_STDSOU = 232,
    cs_CSQ_STDWEST = 233,
    cs_CSQ_UNIT = 234,
    cs_CSQ_INVPRJ = 235,
    cs_CSQ_INVDTM = 236,
    cs_CSQ_INVELP = 237,
    cs_CSQ_LLRNG = 238,
    cs_CSQ_RNGORD = 239,
    cs_CSQ_INVQUAD = 240,
    cs_CSQ_GEOMM = 241,
    cs_CSQ_CRTMM = 242,
    cs_CSQ_PLLED = 243,
    cs_CSQ_PLRLAT = 244,
    cs_CSQ_USEPLR = 245,
    cs_CSQ_UTMZON = 246,
    cs_CSQ_HMISPHR = 247,
    cs_CSQ_USESW = 248,
    cs_CSQ_MAX15 = 249,
    cs_CSQ_OBLQPOLE = 250,
    cs_CSQ_AFFZERO = 251,
    cs_CSQ_NRDATUM = 252,
    cs_CSQ_DENRGN = 253,
    cs_CSQ_ELEVEL = 254,
    cs_CSQ_GRID = 255,
    cs_DLM_CSIDX_FULL = 301,
    cs_DLM_DTIDX_FULL = 302,
    cs_A2F_RATIO = 303,
    cs_AGD66_RNG_F = 304,
    cs_AGD66_RNG_W = 305,
    cs_XYZ_ITR = 306,
    cs_MO_CNVRG = 307,
    cs_BW_CNVRG = 308,
    cs_7P_CNVRG = 309,
    cs_3P_CNVRG = 310,
    cs_6P_CNVRG = 311,
    cs_4P_CNVRG = 312,
    cs_DTC_PATH = 313,
    cs_NAD_HPGN = 314,
    cs_NAD_EXT = 315,
    cs_NAD_LAS = 316,
    cs_NAD_LOS = 317,
    cs_HPGN_NAD = 318,
    cs_HPGN_EXTA = 319,
    cs_HPGN_EXTO = 320,
    cs_HPGN_EXTX = 321,
    cs_GHGT_GEO = 322,
    cs_GHGT_EXT = 323,
    cs_VCON_94 = 324,
    cs_VCON_EXT = 325,
    cs_DTC_CATFILE = 326,
    cs_DTC_EXT = 327,
    cs_AGD84_RNG_F = 328,
    cs_AGD84_RNG_W = 329,
    cs_NZGD49_RNG_F = 330,
    cs_NZGD49_RNG_W = 331,
    cs_ATS77_RNG_F = 332,
    cs_ATS77_RNG_W = 333,
    cs_NAD_RNG_F = 334,
    cs_NAD_RNG_W = 335,
    cs_HARN_RNG_F = 336,
    cs_HARN_RNG_W = 337,
    cs_MGRS_LL = 338,
    cs_MGRS_XY = 339,
    cs_MGRS_ZONE = 340,
    cs_MGRS_UTM = 341,
    cs_MGRS_STR1 = 342,
    cs_MGRS_STR2 = 343,
    cs_MGRS_STR3 = 344,
    cs_MGRS_STR4 = 345,
    cs_MGRS_STR5 = 346,
    cs_MGRS_STR6 = 347,
    cs_MGRS_STR7 = 348,
    cs_MGRS_STR8 = 349,
    cs_MGRS_STR9 = 350,
    cs_MGRS_STRA = 351,
    cs_MGRS_STRB = 352,
    cs_MGRS_STRC = 353,
    cs_MGRS_NOSET = 354,
    cs_FLBK_NOSET = 355,
    cs_FLBK_NTFND = 356,
    cs_FLBK_WRNGT = 357,
    cs_NOT_NERTH = 358,
    cs_NAD_RNG_A = 359,
    cs_AGD66_RNG_A = 360,
    cs_AGD84_RNG_A = 361,
    cs_NZGD49_RNG_A = 362,
    cs_ATS77_RNG_A = 363,
    cs_HARN_RNG_A = 364,
    cs_CSRS_RNG_F = 365,
    cs_CSRS_RNG_W = 366,
    cs_CSRS_RNG_A = 367,
    cs_DTC_SOFTMAX = 368,
    cs_MREG_RANGEF = 369,
    cs_MREG_CNVRG = 370,
    cs_DTC_SOFTIGNR = 371,
    cs_GEOID_INIT = 373,
    cs_TOKYO_ICNT = 374,
    cs_TOKYO_RNG_F = 375,
    cs_TOKYO_RNG_W = 376,
    cs_TOKYO_RNG_A = 377,
    cs_TOKYO_EXT = 378,
    cs_RGF93_ICNT = 379,
    cs_RGF93_RNG_F = 380,
    cs_RGF93_RNG_W = 381,
    cs_RGF93_RNG_A = 382,
    cs_CSRS27_RNG_F = 383,
    cs_CSRS27_RNG_W = 384,
    cs_CSRS27_RNG_A = 385,
    cs_ED50_RNG_F = 386,
    cs_ED50_RNG_W = 387,
    cs_ED50_RNG_A = 388,
    cs_UADD_TYPE = 389,
    cs_UADD_DUP = 390,
    cs_UADD_FULL = 391,
    cs_UDEL_NONE = 392,
    cs_N27A77_RNG_F = 393,
    cs_N27A77_RNG_W = 394,
    cs_N27A77_RNG_A = 395,
    cs_THRD_LCK = 396,
    cs_GDC_DENSITY = 397,
    cs_LLENUM_NOSU = 398,
    cs_WKT_WRNGTYP = 399,
    cs_WKT_NOELLIP = 400,
    cs_WKT_NODATUM = 401,
    cs_WKT_NOUNIT = 402,
    cs_WKT_INVUNIT = 403,
    cs_WKT_NOGEOCS = 404,
    cs_WKT_NOGUNIT = 405,
    cs_WKT_INVGUNIT = 406,
    cs_WKT_NOPROJ = 407,
    cs_WKT_INVPROJ = 408,
    cs_WKT_GEOGCNT = 409,
    cs_WKT_NOSRCDT = 410,
    cs_WKT_NOMETH = 411,
    cs_WKT_MTHERR = 412,
    cs_WKT_UKMETH = 413,
    cs_WKT_WRNGTRG = 414,
    cs_WKT_PRMSUPRT = 415,
    cs_WKT_UNITMAP = 416,
    cs_WKT_PRJSUPRT = 417,
    cs_WKT_NODTMNM = 418,
    cs_WKT_NODTMSPC = 419,
    cs_WKT_NOLLBASE = 420,
    cs_HTRS_RNG = 421,
    cs_ROM_RNG = 422,
    cs_JTSK_RNG = 423,
    cs_EOV_RNG = 424,
    cs_BAHRAIN_RNG = 425,
    cs_GRD_RNG = 427,
}

/// <summary>
/// The values are distinct bits (0, 2, 4), which leaves room for flags to be tested or combined.
/// </summary>
public enum CSMapResult{
    Valid = 0,
    Warn = 2,
    Invalid = 4
}

/// <summary>
/// The Int16 base makes this enum two bytes, the same width as the Int16 fields in the datum
/// definition.
/// </summary>
public enum DatumType : Int16
{
    cs_DTCTYP_NONE = 0,
    cs_DTCTYP_MOLO = 1,
    cs_DTCTYP_MREG = 2,
    cs_DTCTYP_BURS = 3,      /* Not Used           */
    cs_DTCTYP_NAD27 = 4,     /* Not Used           */
    cs_DTCTYP_NAD83 = 5,     /* Not Used           */
    cs_DTCTYP_WGS84 = 6,
    cs_DTCTYP_WGS72 = 7,     /* Not used           */
    cs_DTCTYP_HPGN = 8,
    cs_DTCTYP_7PARM = 9,
    cs_DTCTYP_AGD66 = 10,    /* Not used           */
    cs_DTCTYP_3PARM = 11,
    cs_DTCTYP_6PARM = 12,
    cs_DTCTYP_4PARM = 13,
    cs_DTCTYP_AGD84 = 14,    /* Not used           */
    cs_DTCTYP_NZGD49 = 15,   /* Not used           */
    cs_DTCTYP_ATS77 = 16,    /* Not used           */
    cs_DTCTYP_GDA94 = 17,    /* Not used           */
    cs_DTCTYP_NZGD2K = 18,   /* Not used           */
    cs_DTCTYP_CSRS = 19,     /* Not used           */
    cs_DTCTYP_TOKYO = 20,    /* Not used           */
    cs_DTCTYP_RGF93 = 21,    /* Not used           */
    cs_DTCTYP_ED50 = 22,
    cs_DTCTYP_ETRF89 = 23,   /* Not used           */
    cs_DTCTYP_NETHERLAND =24,
    /// <summary>
    /// There is no value 25, so a raw 25 read from native memory does not match any named member.
    /// </summary>
    cs_DTCTYP_ROM = 26,
    cs_DTCTYP_HELM = 27,     /* Not used           */
    cs_DTCTYP_JTSKTS =28,
    cs_DTCTYP_10PARM = 29,
    cs_DTCTYP_EOV = 30,
    cs_DTCTYP_BAHRAIN = 31,
    cs_DTCTYP_CZECH = 32,
    GeographicAlt = 33
}

/// <summary>
/// The skewed oblique Mercator variants sit at 1281 and above, apart from the small sequential
/// codes. cs_PRJCOD_END (0) ends a code list.
/// </summary>
public enum ProjectionCode
{
    /* Projection Codes */
    cs_PRJCOD_END    = 0,
    cs_PRJCOD_UNITY  = 1,
    cs_PRJCOD_TRMER  = 3,
    cs_PRJCOD_ALBER  = 4,
    cs_PRJCOD_OBLQM  = 5,
    cs_PRJCOD_MRCAT  = 6,
    cs_PRJCOD_AZMED  = 7,
    cs_PRJCOD_LMTAN  = 8,
    cs_PRJCOD_PLYCN  = 9,
    cs_PRJCOD_MODPC  = 10,
    cs_PRJCOD_AZMEA  = 11,
    cs_PRJCOD_EDCNC  = 12,
    cs_PRJCOD_MILLR  = 13,
    cs_PRJCOD_MSTRO  = 15,
    cs_PRJCOD_NZLND  = 16,
    cs_PRJCOD_SINUS  = 17,
    cs_PRJCOD_ORTHO  = 18,
    cs_PRJCOD_GNOMC  = 19,
    cs_PRJCOD_EDCYL  = 20,
    cs_PRJCOD_VDGRN  = 21,
    cs_PRJCOD_CSINI  = 22,
    cs_PRJCOD_ROBIN  = 23,
    cs_PRJCOD_BONNE  = 24,
    cs_PRJCOD_EKRT4  = 25,
    cs_PRJCOD_EKRT6  = 26,
    cs_PRJCOD_MOLWD  = 27,
    cs_PRJCOD_HMLSN  = 28,
    cs_PRJCOD_NACYL  = 29,
    cs_PRJCOD_TACYL  = 30,
    cs_PRJCOD_BPCNC  = 31,
    cs_PRJCOD_SWISS  = 32,
    cs_PRJCOD_PSTRO  = 33,
    cs_PRJCOD_OSTRO  = 34,
    cs_PRJCOD_SSTRO  = 35,
    cs_PRJCOD_LM1SP  = 36,
    cs_PRJCOD_LM2SP  = 37,
    cs_PRJCOD_LMBLG  = 38,
    cs_PRJCOD_WCCSL  = 39,
    cs_PRJCOD_WCCST  = 40,
    cs_PRJCOD_MNDOTL = 41,
    cs_PRJCOD_MNDOTT = 42,
    cs_PRJCOD_SOTRM  = 43,
    cs_PRJCOD_UTM    = 44,
    cs_PRJCOD_TRMRS  = 45,
    cs_PRJCOD_GAUSSK = 46,
    cs_PRJCOD_KROVAK = 47,
    cs_PRJCOD_KROVK1 = 48,
    cs_PRJCOD_MRCATK = 49,
    cs_PRJCOD_OCCNC  = 50,
    cs_PRJCOD_KRVK95 = 51,
    cs_PRJCOD_KRVK951 = 52,
    cs_PRJCOD_PSTROSL = 53,
    cs_PRJCOD_TRMERAF = 54,
    cs_PRJCOD_NERTH = 55,
    cs_PRJCOD_OBQCYL = 56,
    cs_PRJCOD_SYS34 = 57,
    cs_PRJCOD_AZEDE = 59,
    cs_PRJCOD_OSTN02 = 60,
    cs_PRJCOD_SYS34_99 = 61,
    cs_PRJCOD_NETHERLANDRD = 62,
    cs_PRJCOD_ROMST70 = 64,
    cs_PRJCOD_ROMST30 = 65,
    cs_PRJCOD_EOV = 67,
    cs_PRJCOD_BAHRAIN = 68,
    cs_PRJCOD_CZJTSK = 69,
    /// <summary>
    /// The variants from 1281 to 1288 share one base number and differ only in the low bits, so
    /// they can be told apart by comparing those bits.
    /// </summary>
    cs_PRJCOD_HOM1UV = 1281,
    cs_PRJCOD_HOM1XY = 1282,
    cs_PRJCOD_HOM2UV = 1283,
    cs_PRJCOD_HOM2XY = 1284,
    cs_PRJCOD_RSKEW  = 1285,
    cs_PRJCOD_RSKEWC = 1286,
    cs_PRJCOD_RSKEWO = 1287,
    cs_PRJCOD_HOM1XC = 1288,
}


/// <summary>
/// Four doubles, 32 bytes in total, are embedded by value in cs_Oblqm and cs_Lmbrt.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_ChicofI
{
    /*  Gauss Conformal Coefficients      */
    double a_prime;
    double b_prime;
    double c_prime;
    double d_prime;

}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_Csdef
{
    /***** name of coordinate system         *****/
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string key_nm;                              /* Coordinate System name   48 bytes*/
    
    /***** datum, spheroid, and projection   *****/
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string dat_knm;                            /* Datum key name           48 bytes    */
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string elp_knm;                            /* Ellipsoid key name       48 bytes  */
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string prj_knm;                           /* Projection  key name     48 bytes */
    
    /***** descriptive information           *****/
  
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
    public string group;                              /* group list name  24 bytes         */
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
    public string locatn;                             /* coordinate system location 24 bytes     */
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string cntry_st;                           /* Country/State location(48)         */
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
    public string unit;                               /* linear unit name        16 bytes  */

    /// <summary>
    /// The 16 filler bytes keep the projection parameters aligned where the native definition
    /// expects them. Give the array exactly 16 elements before marshalling.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] fill;                            /* fill 16 bytes                     */
    
    /***** projection parameters              *****/
    
    public double prj_prm1;
    public double prj_prm2;
    public double prj_prm3;
    public double prj_prm4;
    
    public double prj_prm5;
    public double prj_prm6;
    public double prj_prm7;
    public double prj_prm8;
    
    public double prj_prm9;
    public double prj_prm10;
    public double prj_prm11;
    public double prj_prm12;
    
    public double prj_prm13;
    public double prj_prm14;
    public double prj_prm15;
    public double prj_prm16;
    
    public double prj_prm17;
    public double prj_prm18;
    public double prj_prm19;
    public double prj_prm20;
    
    public double prj_prm21;
    public double prj_prm22;
    public double prj_prm23;
    public double prj_prm24;
    
    public double org_lng;
    public double org_lat;
    public double x_off;
    public double y_off;
    
    public double scl_red;
    
    public double unit_scl;
    
    public double map_scl;
    public double scale;
    
    /// <summary>
    /// Two doubles are reserved for the zero values. Like every ByValArray here, the array must
    /// hold exactly SizeConst elements, or marshalling to native memory fails.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] zero;
    
    /***** elevation conversion parameters         *****/
    public double hgt_lng;
    public double hgt_lat;
    public double hgt_zz;
    public double geoid_sep;
    
    /***** coordinate system bounds & check points *****/
    /* min_ll, max_ll in degrees */
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] ll_min;
    
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] ll_max;
    
    // min_xy, max_xy in meters
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] xy_min;
    
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] xy_max;
    
    /***** descriptive information             *****/
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string desc_nm;                            /* description 64 bytes         */
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string source;                           /* origin 64 bytes              */
    
    /***** flags                               *****/
    public Int16 quad;
    public Int16 order;
    public Int16 zones;
    public Int16 protect;
    public Int16 auto_geoid;
    public Int16 elev_tech;
    /// <summary>
    /// The two trailing Int16 fillers pad the flag block to 16 bytes, so the structure ends on an
    /// 8-byte boundary.
    /// </summary>
    public Int16 fill01;
    public Int16 fill02;
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_Csgrplst {
    
    /// <summary>
    /// next points at the following group entry in native memory, and a zero value ends the list.
    /// The native library owns that memory.
    /// </summary>
    public IntPtr	next;                         /* Next group structure   */
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string     key_nm;                    /* Key name,                48 bytes */
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string     descr;                     /* user description,        64 bytes */
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string     source;                    /* 64 bytes                           */
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
    public string     ref_typ;                   /* 10 bytes                           */
   /// <summary>
   /// ref_to holds 24 bytes, while key names elsewhere take 48, so longer names are cut off.
   /// </summary>
   [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
    public string     ref_to;                    /* Key name it refers to bytes 24,    */
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
    public string     unit;                      /* 16 bytes                           */
    
}

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_MmcofF {

    /* Floating point coefficients for transverse mercator */

     double rect_rad;
     double a_prime;
     double b_prime;
     double c_prime;
     double d_prime;

};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_MmcofI {

    /* Coefficients for transverse mercator */

     double rect_rad;

     /* Power series coefficients */

     double coef_0;
     double coef_2;
     double coef_4;
     double coef_6;

};

/// <summary>
/// Field order and types must match the native oblique Mercator constants exactly, because this
/// struct overlays the same memory as cs_Trmer and cs_Lmbrt at offset 1488.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_Oblqm
{
    private double lng_1;
    private double lat_1;
    private double lng_2;
    private double lat_2;
    
    private double lng_c;
    private double lat_c;
    private double lng_0;
    private double lat_0;
    private double az;                 /* azimuth east of north                   */
    private double lng_p;
    private double lat_p;

    private double k;                  /* k is the initial map scale factor           */
    private double k0;                 /* k is the intermediate map scale factor      */
    private double x_off;              /* x and y offsets                             */
    private double y_off;              /* x and y offsets                             */
    private double uc;                 /* convergence constant for U axis             */
    private double ecent;              /* eccentricity                                */
    private double e_sq;               /* eccentricity squared                        */

    private double e_ovr_2;            /* e/2                                         */
    private double e_rad;              /* equitorial radius                           */


    private double ak;

    private double sin_lat_p;          /* sin of skew origin latitude                 */
    private double cos_lat_p;          /* cos of skew origin latitude                 */
    private double sin_az;             /* Sine skew origin azimuth                    */
    private double cos_az;             /* Cosine skew origin azimuth                  */

    private double vv_max;             /* maximum value of the v transformed axis     */
    private double uu_max;

    private double sin_gam_0;
    private double cos_gam_0;

    private double A;                  /* coefficients                                */
    private double B;                  /* coefficients                                */
    private double A_ovr_B;            /* A/B                                         */
    private double one_ovr_B;          /* 1/B                                         */
    private double E;
    private double gamma_0;

    /// <summary>
    /// This embedded struct adds four doubles, 32 bytes, and the short flags come after it, so any
    /// change to cs_ChicofI shifts them.
    /// </summary>
    private cs_ChicofI chicofI;    /* Gauss Conformal Coefficients */
    private short one_pnt;
    private short uv_ctr;
    private short rect_flg;
    private short azmIsSkew;
    short quad;

};

/// <summary>
/// The mmcofF and mmcofI members together add 80 bytes before quad. With packing, prj_code follows
/// quad directly at an odd 2-byte offset.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_Trmer
{
    double cent_lng;        /* Longitude in radians of the central meridian line */
    double org_lat;         /* Latitude in radians of the point of origin.       */
    double k;               /* k is the initial map scale factor */
    double k0;              /* kt is the intermediate map scale factor */
    double x_off;           /* x and y offsets */
    double y_off;           /* x and y offsets */
    double ecent;           /* eccentricity */
    double e_sq;            /* eccentricity squared */
    double e_rad;           /* equitorial radius */

    double Rk;
    double Rk_ovr_2;              /* Rk/2 */
    double var_K;

    double eprim_sq;        /* eccentricity prime squared */
    double xx_max;
    double M0;

    double affineA0;        /* Affine transform coefficients */
    double affineA1;
    double affineA2;
    double affineB0;
    double affineB1;
    double affineB2;
    double affineK;
    double affineGamma;

    double affineDenom;

    cs_MmcofF mmcofF;
    cs_MmcofI mmcofI;

    /// <summary>
    /// Int16 followed by int with Pack = 1 leaves no padding between them. The native structure
    /// must pack them the same way.
    /// </summary>
    Int16 quad;
    int prj_code;

};

/// <summary>
/// The trailing cs_ChicofI and Int16 must stay last, in the same order, to mirror the native
/// Lambert constants.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_Lmbrt
{
    double   org_lng;                   /* Origin longitude in radians            */
    double   org_lat;                   /* Reference latitude in radians          */
    double   k;                       /* Central scale factor                 */
    double   x_off;                  /* False x and y for origin longitude   */
    double   y_off;                  /* False x and y for origin longitude   */
    double   belgium;               /* Belgium type false y                 */
    double   e_rad;                  /* equitorial radius                      */
    double   ecent;                  /* eccentricity                          */
    double   e_sq;                  /* eccentricity squared                  */

    double   e_ovr_2;               /* e/2                                   */
    double   pole_test;
    double   theta_max;             /* maximum angle from center             */
    double   infinity;             /* maximum distance from origin          */
    double   t0;
    double   n;                     /* independent conic constant     */
    double   one_ovr_n;             /* 1/n                            */
    double   pi_o2n;                /* pi/(2*n)                       */
    double   F;                     /* F, dependent conic constant    */
    double   rho0;                 /* radius at latitude of origin   */

    double aF;

    double k_tlat;

    double k0;
    cs_ChicofI   chicofI;
    Int16 quad;

};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_Dtdef {

    /**** Data dictionary key name                      ****/
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string key_nm;                              /* Datum key name        48 bytes */

    /***** ellipsoid                                  *****/
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string ell_knm;                          /* Ellipsoid key name 48 bytes    */

    /***** descriptive information                    *****/
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
    public string group;                                /* group list name 24 bytes     */

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
    public string locatn;                            /* Datum location   24 bytes      */
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string cntry_st;                         /* Country/State location 48 bytes*/

    /// <summary>
    /// These 8 filler bytes bring the descriptive block to 200 bytes, so delta_X lands on an 8-byte
    /// boundary.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
    public string fill;

    /***** Datum Shift Parameters                     *****/
    public double delta_X;
    public double delta_Y;
    public double delta_Z;
    public double rot_X;
    public double rot_Y;
    public double rot_Z;
    public double bwscale;

    /***** descriptive information                    *****/
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string name;                            /* description 64 bytes          */
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string source;                     /* origin 64 bytes               */

    /***** flags                                      *****/
    public Int16 protect;

    /// <summary>
    /// With Pack = 1, xp begins straight after the two Int16 flags and has no alignment padding.
    /// The native layout must be packed the same way.
    /// </summary>
    public Int16 to84_via;                         /* Indicates preferred method to transform to WGS84 */

    public double xp;
    public double yp;
    public double zp;

    public Int16 gsb_apply;

    /// <summary>
    /// The 200-character buffer holds the grid-shift file name. Longer names are truncated when
    /// marshalled.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 200)]
    public string gsb_file;		  /* Name of gsb file */

};

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct cs_Eldef {                /* Ellipsoid definition structure                                     */

    /***** Data dictionary key name               *****/

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
    public string key_nm;                   /* Ellipsoid Key name                    48 bytes               */

    /***** Grouping field                         *****/
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
    public string group;                    /* ellipsoid group name                  6 bytes                  */
    /// <summary>
    /// The two padding bytes take the 6-byte group to 8, so e_rad starts at offset 56.
    /// </summary>
    public byte fill1;					     /* Padding                         1 byte                 */
    public byte fill2;					     /* Padding                         1 byte                 */

    /***** Ellipsoid parameters                   *****/

    public Double e_rad;                /* Equitorial radius                 8 bytes                   */
    public Double p_rad;                /* Polar radius or minor axis         8 bytes                  */
    public Double flat;                 /* flattening of the ellipsoid        8 bytes                  */
    public Double ecent;                /* eccentricity                       8 bytes                  */

    /***** descriptive information for export     *****/
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string name;                  /* description                                                 */
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string source;                /* origin                                                      */

    /***** flags                                   *****/
    public Int16 protect;
    public Int16 fill01;                 /* Filler 2 bytes                          */
    public Int16 fill02;                 /* Filler 2 bytes                          */
    public Int16 fill03;                 /* Filler 2 bytes                          */
    public Int16 fill04;                 /* Filler 2 bytes                          */
    public Int16 fill05;                 /* Filler 2 bytes                          */
    public Int16 fill06;                 /* Filler 2 bytes                          */
    public Int16 fill07;                 /* Filler 2 bytes                          */

};

[StructLayout(LayoutKind.Explicit, Pack = 1)]
public struct cs_Csprm {   /* Coordinate system parameters */

    /// <summary>
    /// Explicit offsets must match the native layout byte for byte; csdef occupies bytes 0 to 831,
    /// so the datum starts at 832. Resizing any field in cs_Csdef shifts every later offset here.
    /// </summary>
    [FieldOffset(0)]
    public cs_Csdef csdef;

    /// <summary>
    /// cs_Datum spans 832 to 1371, 540 bytes, ending before cent_mer begins at 1376. If its size
    /// grows, cent_mer and everything after it must move.
    /// </summary>
    [FieldOffset(832)]
    public cs_Datum datum;

    [FieldOffset(1376)]
    public double cent_mer;

    /// <summary>
    /// Each two-element double array takes 16 bytes, so min_ll at 1384 is followed by max_ll at
    /// 1400, min_xy at 1416 and max_xy at 1432.
    /// </summary>
    [FieldOffset(1384)]
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] min_ll;
    [FieldOffset(1400)]
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] max_ll;

    [FieldOffset(1416)]
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] min_xy;                 /* 1416, 1424 */
    [FieldOffset(1432)]
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] max_xy;                 /* 1432 1440 */

    /* Projection group         */

    /* Projection operation codes */

    [FieldOffset(1448)]
    [MarshalAs(UnmanagedType.U4)]
    public ProjectionCode prj_code;

    /* Projection operation flags */
    [FieldOffset(1452)]
    public UInt32 prj_flags;

    /* Pointers for function references */
    /* size of pointer = 4 bytes         */
    [FieldOffset(1456)]
    public IntPtr ll2cs;                                            /* long,lat-to-x,y translator                */
    [FieldOffset(1460)]
    public IntPtr cs2ll;                               	        /* x,y-to-long,lat translator                */
    [FieldOffset(1464)]
    public IntPtr cs_scale;                                    /* Returns local scale factors               */
    [FieldOffset(1468)]
    public IntPtr cs_sclk;                                     /* Returns variation in K scale factor       */
    [FieldOffset(1472)]
    public IntPtr cs_sclh;                                     /* Returns variation in H scale factor       */
    [FieldOffset(1476)]
    public IntPtr cs_cnvrg;                                   /* Returns convergence angle for grid        */
    /// <summary>
    /// The eight 4-byte pointer slots end at 1487, where the projection block starts at 1488.
    /// </summary>
    [FieldOffset(1480)]
    public IntPtr llchk;
    [FieldOffset(1484)]
    public IntPtr xychk;


    /* Projection parameters       */

    /* Constants for projections which use them */
    [FieldOffset(1488)]
    public cs_Lmbrt lmbrt;
    [FieldOffset(1488)]
    public cs_Trmer trmer;
    [FieldOffset(1488)]
    public cs_Oblqm oblqm;

};


/// <summary>
/// These two pointers refer to native geoid state. They are copied as raw addresses, and managed
/// code does not free them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct csGeoidHeight_
{
    public IntPtr cachePtr;
    public IntPtr listHead;
};
