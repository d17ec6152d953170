/*
 * STAND-IN for the native CSMap library (libCsMap.so) that src/CSMapExports.cs binds.
 * The real library can't be had here. This small replacement is written from the wrapper's calls
 * only: it keeps the three dictionaries of stubs/dict in memory and hands the geodesy (projections,
 * datum shifts, grids, geoid heights, geodesics) to PROJ. Records are laid out as the C# declarations
 * marshal them (pack 1).
 */
#include <math.h>
#include <stdarg.h>
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <proj.h>
#include <geodesic.h>

#define EXPORT __attribute__((visibility("default")))

/* CSMapError values that this stand-in reports */
enum {
    cs_CSDICT = 102, cs_CS_NOT_FND = 103, cs_UNKWN_PROJ = 105, cs_IOERR = 107, cs_DT_NOT_FND = 111,
    cs_INV_UNIT = 119, cs_EL_NOT_FND = 135, cs_GEOID_NO_DATA = 184, cs_GEOID_FILE = 185,
    cs_CSQ_AZMTH = 202, cs_CSQ_LAT = 203, cs_CSQ_LNG = 205, cs_CSQ_ORGLAT = 215, cs_CSQ_ORGLNG = 216,
    cs_CSQ_SCLRED = 227, cs_CSQ_STDLAT = 229, cs_CSQ_INVPRJ = 235, cs_CSQ_INVDTM = 236,
    cs_CSQ_INVELP = 237, cs_CSQ_LLRNG = 238, cs_CSQ_UTMZON = 246, cs_CSQ_HMISPHR = 247
};
/* ProjectionCode and DatumType values */
enum { PRJ_UNITY = 1, PRJ_TRMER = 3, PRJ_OBLQM = 5, PRJ_LM2SP = 37, PRJ_UTM = 44 };
enum { DT_MOLO = 1, DT_7PARM = 9, DT_3PARM = 11, DT_WGS84 = 6, DT_10PARM = 29, DT_GEOALT = 33, DT_GRID = -1 };

#pragma pack(push, 1)
typedef struct {
    char key_nm[48], dat_knm[48], elp_knm[48], prj_knm[48], group[24], locatn[24], cntry_st[48], unit[16];
    unsigned char fill[16];
    double prj_prm[24];
    double org_lng, org_lat, x_off, y_off, scl_red, unit_scl, map_scl, scale, zero[2];
    double hgt_lng, hgt_lat, hgt_zz, geoid_sep;
    double ll_min[2], ll_max[2], xy_min[2], xy_max[2];
    char desc_nm[64], source[64];
    short quad, order, zones, protect, auto_geoid, elev_tech, fill01, fill02;
} cs_Csdef;

typedef struct {
    char key_nm[48], ell_knm[48], group[24], locatn[24], cntry_st[48], fill[8];
    double delta_X, delta_Y, delta_Z, rot_X, rot_Y, rot_Z, bwscale;
    char name[64], source[64];
    short protect, to84_via;
    double xp, yp, zp;
    short gsb_apply;
    char gsb_file[200];
} cs_Dtdef;

typedef struct {
    char key_nm[48], group[6];
    unsigned char fill1, fill2;
    double e_rad, p_rad, flat, ecent;
    char name[64], source[64];
    short protect, fill01, fill02, fill03, fill04, fill05, fill06, fill07;
} cs_Eldef;

typedef struct {
    char key_nm[48], ell_knm[48];
    double e_rad, p_rad, flat, ecent, delta_X, delta_Y, delta_Z, rot_X, rot_Y, rot_Z, bwscale;
    short to84_via;
    char dt_name[64], el_name[64];
    double xp, yp, zp;
    short gsb_apply;
    char gsb_file[200];
} cs_Datum;

typedef struct {
    void *next;
    char key_nm[48], descr[64], source[64], ref_typ[10], ref_to[24], unit[16];
} cs_Csgrplst;

typedef struct {
    double cent_lng, org_lat, k, k0, x_off, y_off, ecent, e_sq, e_rad, Rk, Rk_ovr_2, var_K, eprim_sq, xx_max, M0;
    double affine[9], mmcofF[5], mmcofI[5];
    short quad;
    int prj_code;
} cs_Trmer;

typedef struct {
    double org_lng, org_lat, k, x_off, y_off, belgium, e_rad, ecent, e_sq, e_ovr_2, pole_test, theta_max,
        infinity, t0, n, one_ovr_n, pi_o2n, F, rho0, aF, k_tlat, k0, chicofI[4];
    short quad;
} cs_Lmbrt;

typedef struct {
    double lng_1, lat_1, lng_2, lat_2, lng_c, lat_c, lng_0, lat_0, az, lng_p, lat_p, k, k0, x_off, y_off, uc,
        ecent, e_sq, e_ovr_2, e_rad, ak, sin_lat_p, cos_lat_p, sin_az, cos_az, vv_max, uu_max, sin_gam_0,
        cos_gam_0, A, B, A_ovr_B, one_ovr_B, E, gamma_0, chicofI[4];
    short one_pnt, uv_ctr, rect_flg, azmIsSkew, quad;
} cs_Oblqm;

/* csdef at 0 (832 bytes), datum at 832 (540 bytes), four bytes of padding before cent_mer */
typedef struct {
    unsigned char defs[1376];
    double cent_mer, min_ll[2], max_ll[2], min_xy[2], max_xy[2];
    int prj_code;
    unsigned int prj_flags;
    unsigned char fptrs[32];
    union { cs_Lmbrt lmbrt; cs_Trmer trmer; cs_Oblqm oblqm; } prj;
} cs_Csprm;
#pragma pack(pop)

_Static_assert(sizeof(cs_Csdef) == 832, "cs_Csdef");
_Static_assert(sizeof(cs_Dtdef) == 614, "cs_Dtdef");
_Static_assert(sizeof(cs_Datum) == 540, "cs_Datum");
_Static_assert(sizeof(cs_Csgrplst) == 234, "cs_Csgrplst");
_Static_assert(sizeof(cs_Csprm) == 1810, "cs_Csprm");

#define CSDEF(p) ((cs_Csdef *)(p)->defs)
#define DATUM(p) ((cs_Datum *)((p)->defs + 832))

/* ---------------------------------------------------------------- tables */
static const struct { const char *name, *descr; } groups[] = {
    { "LL", "Geographic (longitude and latitude)" },
    { "UTM", "Universal Transverse Mercator" },
    { "OTHR", "Other projected systems" },
    { "USER", "User-defined systems" },
};
#define NGROUPS ((int)(sizeof groups / sizeof groups[0]))

/* parameter codes: a member's index in the C# record (cs_Csdef, cs_Dtdef, cs_Eldef) */
static const struct { int code; const char *key, *name; int n; int prm[6]; int chk[6]; } projs[] = {
    { PRJ_UNITY, "LL", "Geographic (longitude and latitude)", 0, { 0 }, { 0 } },
    { PRJ_TRMER, "TM", "Transverse Mercator", 5, { 33, 34, 37, 35, 36 },
      { cs_CSQ_ORGLNG, cs_CSQ_ORGLAT, cs_CSQ_SCLRED, 0, 0 } },
    { PRJ_UTM, "UTM", "Universal Transverse Mercator", 2, { 9, 10 }, { cs_CSQ_UTMZON, cs_CSQ_HMISPHR } },
    { PRJ_LM2SP, "LM", "Lambert Conformal Conic, two standard parallels", 6, { 9, 10, 33, 34, 35, 36 },
      { cs_CSQ_STDLAT, cs_CSQ_STDLAT, cs_CSQ_ORGLNG, cs_CSQ_ORGLAT, 0, 0 } },
    { PRJ_OBLQM, "OBLQM", "Hotine Oblique Mercator, variant A", 6, { 9, 10, 11, 37, 35, 36 },
      { cs_CSQ_LNG, cs_CSQ_LAT, cs_CSQ_AZMTH, cs_CSQ_SCLRED, 0, 0 } },
};
#define NPROJS ((int)(sizeof projs / sizeof projs[0]))

static const struct { int code; const char *name; int n; int prm[10]; } dtypes[] = {
    { DT_WGS84, "WGS84", 0, { 0 } },
    { DT_MOLO, "MOLODENSKY", 3, { 6, 7, 8 } },
    { DT_3PARM, "3PARAMETER", 3, { 6, 7, 8 } },
    { DT_7PARM, "7PARAMETER", 7, { 6, 7, 8, 9, 10, 11, 12 } },
    { DT_10PARM, "10PARAMETER", 10, { 6, 7, 8, 9, 10, 11, 12, 17, 18, 19 } },
    { DT_GEOALT, "GEOGRAPHICALT", 0, { 0 } },
};
#define NDTYPES ((int)(sizeof dtypes / sizeof dtypes[0]))

static const struct { const char *name; double factor; } units[] = {
    { "METER", 1.0 }, { "FOOT", 0.3048 }, { "US-FOOT", 1200.0 / 3937.0 }, { "DEGREE", 1.0 },
};

static int proj_index(int code)
{
    for (int i = 0; i < NPROJS; i++)
        if (projs[i].code == code) return i;
    return -1;
}

static int proj_by_key(const char *key)
{
    for (int i = 0; i < NPROJS; i++)
        if (!strcasecmp(projs[i].key, key)) return projs[i].code;
    return 0;
}

static int dtype_index(int code)
{
    for (int i = 0; i < NDTYPES; i++)
        if (dtypes[i].code == code) return i;
    return -1;
}

static double unit_factor(const char *name)
{
    for (size_t i = 0; i < sizeof units / sizeof units[0]; i++)
        if (!strcasecmp(units[i].name, name)) return units[i].factor;
    return 0;
}

/* ---------------------------------------------------------------- errors */
static int err_num, err_num2;
static char err_msg[512], err_msg2[512];
static double debug_dbl1, debug_dbl2;

/* Records a failure: the CSMapError code, a sentence, and PROJ's own error (0 where none). */
static int fail(int code, int proj_err, const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(err_msg, sizeof err_msg, fmt, ap);
    va_end(ap);
    err_num = code;
    err_num2 = proj_err;
    snprintf(err_msg2, sizeof err_msg2, "%s", proj_err ? proj_context_errno_string(NULL, proj_err) : "");
    return -1;
}

static void copy_out(char *dst, int size, const char *src)
{
    if (dst && size > 0) snprintf(dst, (size_t)size, "%s", src ? src : "");
}

#define SET(field, text) snprintf(field, sizeof field, "%s", text)

/* ---------------------------------------------------------------- dictionaries */
static char map_dir[1024];
static cs_Eldef *ells;
static cs_Dtdef *dats;
static cs_Csdef *syss;
static int n_ell, n_dat, n_sys;

#define FIND(arr, n, key)                                  \
    for (int i = 0; key && i < n; i++)                     \
        if (!strcasecmp(arr[i].key_nm, key)) return &arr[i]; \
    return NULL

static cs_Eldef *find_ell(const char *key) { FIND(ells, n_ell, key); }
static cs_Dtdef *find_dat(const char *key) { FIND(dats, n_dat, key); }
static cs_Csdef *find_sys(const char *key) { FIND(syss, n_sys, key); }

/* Stores a record under its key: replaces the one of that key, or appends. */
static void *store(void **arr, int *n, size_t size, const void *rec)
{
    for (int i = 0; i < *n; i++)
        if (!strcasecmp((char *)*arr + i * size, rec)) return memcpy((char *)*arr + i * size, rec, size);
    *arr = realloc(*arr, (*n + 1) * size);
    return memcpy((char *)*arr + (*n)++ * size, rec, size);
}

static int split(char *line, char **f, int max)
{
    int n = 0;
    line[strcspn(line, "\r\n")] = 0;
    for (char *p = line; n < max; p++) {
        f[n++] = p;
        if (!(p = strchr(p, '|'))) break;
        *p = 0;
    }
    return n;
}

static FILE *dict_open(const char *name, const char *mode)
{
    char path[1200];
    snprintf(path, sizeof path, "%s/%s.csmap", map_dir, name);
    return fopen(path, mode);
}

static void cache_clear(void);

/* Reads the dictionary files of the mapping directory; each record is one line of '|' fields. */
static int load_dict(void)
{
    static const char *names[] = { "Map3_Ellipsoids", "Map3_Datums", "Map3_Systems" };
    char line[2048], *f[20];
    for (int k = 0; k < 3; k++) {
        FILE *fp = dict_open(names[k], "r");
        if (!fp) return fail(cs_CSDICT, 0, "The dictionary %s/%s.csmap cannot be opened.", map_dir, names[k]);
        while (fgets(line, sizeof line, fp)) {
            if (line[0] == '#' || line[0] == '\n' || line[0] == '\r') continue;
            int n = split(line, f, 20);
            if (k == 0 && n >= 6) {
                cs_Eldef e = { 0 };
                SET(e.key_nm, f[0]); SET(e.group, f[1]);
                e.e_rad = atof(f[2]); e.p_rad = atof(f[3]);
                SET(e.name, f[4]); SET(e.source, f[5]);
                store((void **)&ells, &n_ell, sizeof e, &e);
            } else if (k == 1 && n >= 18) {
                cs_Dtdef d = { 0 };
                SET(d.key_nm, f[0]); SET(d.group, f[1]); SET(d.ell_knm, f[2]);
                for (int i = 0; i < NDTYPES; i++)
                    if (!strcasecmp(dtypes[i].name, f[3])) d.to84_via = (short)dtypes[i].code;
                d.delta_X = atof(f[4]); d.delta_Y = atof(f[5]); d.delta_Z = atof(f[6]);
                d.rot_X = atof(f[7]); d.rot_Y = atof(f[8]); d.rot_Z = atof(f[9]); d.bwscale = atof(f[10]);
                d.xp = atof(f[11]); d.yp = atof(f[12]); d.zp = atof(f[13]);
                d.gsb_apply = (short)atoi(f[14]); SET(d.gsb_file, f[15]);
                SET(d.name, f[16]); SET(d.source, f[17]);
                store((void **)&dats, &n_dat, sizeof d, &d);
            } else if (k == 2 && n >= 19) {
                cs_Csdef c = { 0 };
                cs_Dtdef *d = find_dat(f[5]);
                SET(c.key_nm, f[0]); SET(c.group, f[1]); SET(c.desc_nm, f[2]); SET(c.source, f[3]);
                SET(c.prj_knm, f[4]); SET(c.dat_knm, f[5]); SET(c.unit, f[6]);
                SET(c.elp_knm, d ? d->ell_knm : "");
                c.org_lng = atof(f[7]); c.org_lat = atof(f[8]); c.scl_red = atof(f[9]);
                c.x_off = atof(f[10]); c.y_off = atof(f[11]);
                for (int i = 0; i < 3; i++) c.prj_prm[i] = atof(f[12 + i]);
                c.ll_min[0] = atof(f[15]); c.ll_min[1] = atof(f[16]);
                c.ll_max[0] = atof(f[17]); c.ll_max[1] = atof(f[18]);
                c.unit_scl = unit_factor(c.unit);
                store((void **)&syss, &n_sys, sizeof c, &c);
            }
        }
        fclose(fp);
    }
    return 0;
}

EXPORT int CS_altdr(const char *path)
{
    proj_log_level(NULL, PJ_LOG_NONE);
    snprintf(map_dir, sizeof map_dir, "%s", path ? path : ".");
    n_ell = n_dat = n_sys = 0;
    cache_clear();
    return load_dict();
}

EXPORT int GroupCount(void) { return NGROUPS; }

EXPORT int GroupNameByIdx(int idx, char *name, int size)
{
    if (idx < 0 || idx >= NGROUPS) return -1;
    copy_out(name, size, groups[idx].name);
    return 0;
}

EXPORT int GroupDescByIdx(int idx, char *descr, int size)
{
    if (idx < 0 || idx >= NGROUPS) return -1;
    copy_out(descr, size, groups[idx].descr);
    return 0;
}

/* The idx-th system of a group, or NULL past the end. */
static cs_Csdef *sys_in_group(const char *group, int idx)
{
    for (int i = 0; group && i < n_sys; i++)
        if (!strcasecmp(syss[i].group, group) && idx-- == 0) return &syss[i];
    return NULL;
}

EXPORT int SystemCount(const char *group)
{
    int n = 0;
    while (sys_in_group(group, n)) n++;
    return n;
}

EXPORT int SystemNameByIdx(const char *group, int idx, char *name, int size)
{
    cs_Csdef *c = sys_in_group(group, idx);
    copy_out(name, size, c ? c->key_nm : "");
    return c ? 0 : -1;
}

EXPORT int SystemDescByIdx(const char *group, int idx, char *descr, int size)
{
    cs_Csdef *c = sys_in_group(group, idx);
    copy_out(descr, size, c ? c->desc_nm : "");
    return c ? 0 : -1;
}

EXPORT int CS_csGrpEnum(int idx, char *name, int nsize, char *descr, int dsize)
{
    int ok = idx >= 0 && idx < NGROUPS;
    copy_out(name, nsize, ok ? groups[idx].name : "");
    copy_out(descr, dsize, ok ? groups[idx].descr : "");
    return ok;
}

EXPORT int CS_csEnumByGroup(int idx, const char *group, cs_Csgrplst **out)
{
    static cs_Csgrplst rec;
    cs_Csdef *c = sys_in_group(group, idx);
    memset(&rec, 0, sizeof rec);
    *out = &rec;
    if (!c) return 0;
    SET(rec.key_nm, c->key_nm); SET(rec.descr, c->desc_nm); SET(rec.source, c->source);
    SET(rec.ref_typ, "Datum"); SET(rec.ref_to, c->dat_knm); SET(rec.unit, c->unit);
    return 1;
}

static cs_Csdef *need_sys(const char *key)
{
    cs_Csdef *c = find_sys(key);
    if (!c) fail(cs_CS_NOT_FND, 0, "Coordinate system %s was not found in the dictionary.", key ? key : "");
    return c;
}

static cs_Dtdef *need_dat(const char *key)
{
    cs_Dtdef *d = find_dat(key);
    if (!d) fail(cs_DT_NOT_FND, 0, "Datum %s was not found in the dictionary.", key ? key : "");
    return d;
}

static cs_Eldef *need_ell(const char *key)
{
    cs_Eldef *e = find_ell(key);
    if (!e) fail(cs_EL_NOT_FND, 0, "Ellipsoid %s was not found in the dictionary.", key ? key : "");
    return e;
}

EXPORT int SystemInfo(const char *group, const char *sys, char *projDesc, int psize, char *datDesc, int dsize,
                      char *ellDesc, int esize, int *gsbApply, char *gsbName, int gsize)
{
    cs_Csdef *c = find_sys(sys);
    if (!c || strcasecmp(c->group, group))
        return fail(cs_CS_NOT_FND, 0, "Coordinate system %s was not found in group %s.", sys, group);
    cs_Dtdef *d = need_dat(c->dat_knm);
    cs_Eldef *e = d ? need_ell(d->ell_knm) : NULL;
    int p = proj_index(proj_by_key(c->prj_knm));
    if (!e) return -1;
    copy_out(projDesc, psize, p < 0 ? "" : projs[p].name);
    copy_out(datDesc, dsize, d->name);
    copy_out(ellDesc, esize, e->name);
    *gsbApply = d->gsb_apply;
    copy_out(gsbName, gsize, d->gsb_file);
    return 0;
}

EXPORT int GetEllipsoidOther(const char *sys, char *datum, int size)
{
    cs_Csdef *c = need_sys(sys);
    if (!c) return -1;
    copy_out(datum, size, c->dat_knm);
    return 0;
}

static void *dup_rec(const void *rec, size_t size)
{
    return rec ? memcpy(malloc(size), rec, size) : NULL;
}

EXPORT cs_Csdef *CS_csdef(const char *name) { return dup_rec(need_sys(name), sizeof(cs_Csdef)); }
EXPORT cs_Dtdef *CS_dtdef(const char *name) { return dup_rec(need_dat(name), sizeof(cs_Dtdef)); }
EXPORT cs_Eldef *CS_eldef(const char *name) { return dup_rec(need_ell(name), sizeof(cs_Eldef)); }
EXPORT void CS_free(void *p) { free(p); }

EXPORT void CS_errmsg(char *buf, int size) { copy_out(buf, size, err_msg); }
EXPORT void CS_errmsg2(char *buf, int size) { copy_out(buf, size, err_msg2); }
EXPORT int CS_errnum(void) { return err_num; }
EXPORT int CS_errnum2(void) { return err_num2; }
EXPORT double CS_DebugDbl1(void) { return debug_dbl1; }
EXPORT double CS_DebugDbl2(void) { return debug_dbl2; }

/* ---------------------------------------------------------------- PROJ transformations */
/* One PJ per definition string, kept until CS_recvr or a new mapping directory. */
static struct pj_entry { char *def; PJ *pj; } *pjs;
static int n_pjs;

static PJ *get_pj(const char *def)
{
    for (int i = 0; i < n_pjs; i++)
        if (!strcmp(pjs[i].def, def)) return pjs[i].pj;
    PJ *pj = proj_create(NULL, def);
    if (!pj) {
        fail(cs_UNKWN_PROJ, proj_context_errno(NULL), "The transformation cannot be set up: %s", def);
        return NULL;
    }
    pjs = realloc(pjs, (n_pjs + 1) * sizeof *pjs);
    pjs[n_pjs].def = strdup(def);
    pjs[n_pjs++].pj = pj;
    return pj;
}

static char *cat(char *buf, size_t size, const char *fmt, ...)
{
    size_t len = strlen(buf);
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(buf + len, size - len, fmt, ap);
    va_end(ap);
    return buf;
}

/* The system's projection, from longitude/latitude in radians on its ellipsoid to its unit. */
static int proj_def(const cs_Csdef *c, double a, double b, char *buf, size_t size)
{
    double uf = unit_factor(c->unit), x0 = c->x_off * uf, y0 = c->y_off * uf;
    buf[0] = 0;
    if (uf == 0) return fail(cs_INV_UNIT, 0, "Coordinate system %s has an unknown unit %s.", c->key_nm, c->unit);
    switch (proj_by_key(c->prj_knm)) {
    case PRJ_TRMER:
        cat(buf, size, "+proj=tmerc +lon_0=%.17g +lat_0=%.17g +k_0=%.17g +x_0=%.17g +y_0=%.17g",
            c->org_lng, c->org_lat, c->scl_red, x0, y0);
        break;
    case PRJ_UTM:
        cat(buf, size, "+proj=utm +zone=%d%s", (int)c->prj_prm[0], c->prj_prm[1] < 0 ? " +south" : "");
        break;
    case PRJ_LM2SP:
        cat(buf, size, "+proj=lcc +lat_1=%.17g +lat_2=%.17g +lon_0=%.17g +lat_0=%.17g +x_0=%.17g +y_0=%.17g",
            c->prj_prm[0], c->prj_prm[1], c->org_lng, c->org_lat, x0, y0);
        break;
    case PRJ_OBLQM:
        cat(buf, size, "+proj=omerc +no_uoff +lonc=%.17g +lat_0=%.17g +alpha=%.17g +k_0=%.17g +x_0=%.17g +y_0=%.17g",
            c->prj_prm[0], c->prj_prm[1], c->prj_prm[2], c->scl_red, x0, y0);
        break;
    default:
        return fail(cs_UNKWN_PROJ, 0, "Coordinate system %s has an unknown projection %s.", c->key_nm, c->prj_knm);
    }
    cat(buf, size, " +a=%.17g +b=%.17g +to_meter=%.17g", a, b, uf);
    return 0;
}

static int is_geographic(const cs_Csdef *c) { return proj_by_key(c->prj_knm) == PRJ_UNITY; }

/* Pipeline steps from the datum (longitude/latitude in radians, height in metres) to WGS84 by the
 * given method; with inv, the steps from WGS84 back to the datum. Rotations are coordinate frame,
 * in arc-seconds, the scale in ppm. */
static int datum_steps(char *buf, size_t size, int type, const cs_Datum *d, int inv)
{
    cs_Eldef *e = need_ell(d->ell_knm);
    char step[3][512] = { "", "", "" };
    int fwd[3] = { 1, 1, 1 }, n = 0;
    if (!e) return -1;
    double f = (e->e_rad - e->p_rad) / e->e_rad, fw = 1 / 298.257223563;
    switch (type) {
    case DT_GRID:
        snprintf(step[n++], 512, "+proj=hgridshift +grids=%s", d->gsb_file);
        break;
    case DT_MOLO:
        snprintf(step[n++], 512, "+proj=molodensky +a=%.17g +b=%.17g +dx=%.17g +dy=%.17g +dz=%.17g +da=%.17g +df=%.17g",
                 e->e_rad, e->p_rad, d->delta_X, d->delta_Y, d->delta_Z, 6378137.0 - e->e_rad, fw - f);
        break;
    case DT_3PARM:
    case DT_7PARM:
    case DT_10PARM:
        snprintf(step[n++], 512, "+proj=cart +a=%.17g +b=%.17g", e->e_rad, e->p_rad);
        snprintf(step[n], 512, "+proj=%s +x=%.17g +y=%.17g +z=%.17g", type == DT_10PARM ? "molobadekas" : "helmert",
                 d->delta_X, d->delta_Y, d->delta_Z);
        if (type != DT_3PARM)
            cat(step[n], 512, " +rx=%.17g +ry=%.17g +rz=%.17g +s=%.17g +convention=coordinate_frame",
                d->rot_X, d->rot_Y, d->rot_Z, d->bwscale);
        if (type == DT_10PARM) cat(step[n], 512, " +px=%.17g +py=%.17g +pz=%.17g", d->xp, d->yp, d->zp);
        snprintf(step[++n], 512, "+proj=cart +ellps=WGS84");
        fwd[n++] = 0;
        break;
    }
    for (int i = 0; i < n; i++) {
        int k = inv ? n - 1 - i : i;
        cat(buf, size, " +step %s%s", fwd[k] != inv ? "" : "+inv ", step[k]);
    }
    return 0;
}

/* cs_Datum of a dictionary datum and its ellipsoid. */
static int fill_datum(cs_Datum *d, const char *key)
{
    cs_Dtdef *dt = need_dat(key);
    cs_Eldef *e = dt ? need_ell(dt->ell_knm) : NULL;
    if (!e) return -1;
    memset(d, 0, sizeof *d);
    SET(d->key_nm, dt->key_nm); SET(d->ell_knm, dt->ell_knm);
    d->e_rad = e->e_rad; d->p_rad = e->p_rad;
    d->flat = (e->e_rad - e->p_rad) / e->e_rad; d->ecent = sqrt(d->flat * (2 - d->flat));
    d->delta_X = dt->delta_X; d->delta_Y = dt->delta_Y; d->delta_Z = dt->delta_Z;
    d->rot_X = dt->rot_X; d->rot_Y = dt->rot_Y; d->rot_Z = dt->rot_Z; d->bwscale = dt->bwscale;
    d->to84_via = dt->to84_via;
    SET(d->dt_name, dt->name); SET(d->el_name, e->name);
    d->xp = dt->xp; d->yp = dt->yp; d->zp = dt->zp;
    d->gsb_apply = dt->gsb_apply; SET(d->gsb_file, dt->gsb_file);
    return 0;
}

/* The method that takes a datum to WGS84: its grid file where it applies one, else its type. */
#define SHIFT_TYPE(d) ((d)->gsb_apply ? DT_GRID : (d)->to84_via)

/* The step between a system's coordinates (degrees, or its unit) and radians on its ellipsoid: out of
 * the system, or into it. */
static int system_step(char *def, size_t size, const cs_Csdef *c, const cs_Datum *d, int into)
{
    char pd[1024];
    if (is_geographic(c))
        cat(def, size, " +step +proj=unitconvert +xy_in=%s +xy_out=%s", into ? "rad" : "deg", into ? "deg" : "rad");
    else if (proj_def(c, d->e_rad, d->p_rad, pd, sizeof pd))
        return -1;
    else
        cat(def, size, " +step %s%s", into ? "" : "+inv ", pd);
    return 0;
}

/* The pipeline from system src to system dst: projection, datum to WGS84, WGS84 to datum, projection. */
static PJ *convert_pj(const char *src, const char *dst)
{
    cs_Csdef *cs = need_sys(src), *cd = cs ? need_sys(dst) : NULL;
    cs_Datum ds, dd;
    char def[4096] = "+proj=pipeline";
    if (!cd || fill_datum(&ds, cs->dat_knm) || fill_datum(&dd, cd->dat_knm) || system_step(def, sizeof def, cs, &ds, 0))
        return NULL;
    if (strcasecmp(ds.key_nm, dd.key_nm) && (datum_steps(def, sizeof def, SHIFT_TYPE(&ds), &ds, 0) ||
                                             datum_steps(def, sizeof def, SHIFT_TYPE(&dd), &dd, 1)))
        return NULL;
    return system_step(def, sizeof def, cd, &dd, 1) ? NULL : get_pj(def);
}

#define RAD(deg) ((deg) * M_PI / 180)
#define DEG(rad) ((rad) * 180 / M_PI)

EXPORT int CS_cnvrt(const char *src, const char *dst, double *coord)
{
    debug_dbl1 = coord[0];
    debug_dbl2 = coord[1];
    PJ *pj = convert_pj(src, dst);
    if (!pj) return -1;
    PJ_COORD o = proj_trans(pj, PJ_FWD, proj_coord(coord[0], coord[1], 0, 0));
    if (!isfinite(o.v[0]) || !isfinite(o.v[1]))
        return fail(cs_CSQ_LLRNG, proj_errno_reset(pj), "The point %.9g %.9g cannot be converted from %s to %s.",
                    coord[0], coord[1], src, dst);
    coord[0] = o.v[0];
    coord[1] = o.v[1];
    return 0;
}

/* ---------------------------------------------------------------- cs_Csprm records and projections */
/* isometric latitude term t of the conformal projections */
static double tfun(double phi, double e)
{
    return tan(M_PI / 4 - phi / 2) / pow((1 - e * sin(phi)) / (1 + e * sin(phi)), e / 2);
}

static double lng_diff(double d)
{
    return remainder(d, 2 * M_PI);
}

static void trmer_setup(cs_Csprm *p)
{
    cs_Csdef *c = CSDEF(p);
    cs_Datum *d = DATUM(p);
    cs_Trmer *t = &p->prj.trmer;
    double uf = unit_factor(c->unit);
    memset(t, 0, sizeof *t);
    if (proj_by_key(c->prj_knm) == PRJ_UTM) {
        t->cent_lng = RAD(6 * c->prj_prm[0] - 183);
        t->k = 0.9996;
        t->x_off = 500000 / uf;
        t->y_off = c->prj_prm[1] < 0 ? 10000000 / uf : 0;
    } else {
        t->cent_lng = RAD(c->org_lng);
        t->org_lat = RAD(c->org_lat);
        t->k = c->scl_red;
        t->x_off = c->x_off;
        t->y_off = c->y_off;
    }
    t->k0 = t->k;
    t->e_rad = d->e_rad / uf;
    t->ecent = d->ecent;
    t->e_sq = d->ecent * d->ecent;
    t->prj_code = p->prj_code;
    p->cent_mer = t->cent_lng;
}

static void lmbrt_setup(cs_Csprm *p)
{
    cs_Csdef *c = CSDEF(p);
    cs_Datum *d = DATUM(p);
    cs_Lmbrt *l = &p->prj.lmbrt;
    double e = d->ecent, phi1 = RAD(c->prj_prm[0]), phi2 = RAD(c->prj_prm[1]);
    double m1 = cos(phi1) / sqrt(1 - e * e * sin(phi1) * sin(phi1));
    double m2 = cos(phi2) / sqrt(1 - e * e * sin(phi2) * sin(phi2));
    memset(l, 0, sizeof *l);
    l->org_lng = RAD(c->org_lng);
    l->org_lat = RAD(c->org_lat);
    l->k = l->k0 = 1;
    l->x_off = c->x_off;
    l->y_off = c->y_off;
    l->e_rad = d->e_rad / unit_factor(c->unit);
    l->ecent = e;
    l->e_sq = e * e;
    l->e_ovr_2 = e / 2;
    l->n = phi1 == phi2 ? sin(phi1)
                        : (log(m1) - log(m2)) / (log(tfun(phi1, e)) - log(tfun(phi2, e)));
    l->one_ovr_n = 1 / l->n;
    l->pi_o2n = M_PI / (2 * l->n);
    l->F = m1 / (l->n * pow(tfun(phi1, e), l->n));
    l->aF = l->e_rad * l->F;
    l->t0 = tfun(l->org_lat, e);
    l->rho0 = l->aF * pow(l->t0, l->n);
    p->cent_mer = l->org_lng;
}

/* Hotine oblique Mercator, variant A: u from the natural origin; the grid is rectified by the azimuth. */
static void oblqm_setup(cs_Csprm *p)
{
    cs_Csdef *c = CSDEF(p);
    cs_Datum *d = DATUM(p);
    cs_Oblqm *o = &p->prj.oblqm;
    double e = d->ecent, e2 = e * e, phic = RAD(c->prj_prm[1]), alpha = RAD(c->prj_prm[2]);
    double sp = sin(phic), cp = cos(phic), D, F;
    memset(o, 0, sizeof *o);
    o->lng_c = RAD(c->prj_prm[0]);
    o->lat_c = phic;
    o->az = alpha;
    o->k = o->k0 = c->scl_red;
    o->x_off = c->x_off;
    o->y_off = c->y_off;
    o->e_rad = d->e_rad / unit_factor(c->unit);
    o->ecent = e;
    o->e_sq = e2;
    o->e_ovr_2 = e / 2;
    o->B = sqrt(1 + e2 * pow(cp, 4) / (1 - e2));
    o->A = o->e_rad * o->B * o->k * sqrt(1 - e2) / (1 - e2 * sp * sp);
    o->A_ovr_B = o->A / o->B;
    o->one_ovr_B = 1 / o->B;
    D = fmax(1, o->B * sqrt(1 - e2) / (cp * sqrt(1 - e2 * sp * sp)));
    F = D + copysign(sqrt(D * D - 1), phic);
    o->E = F * pow(tfun(phic, e), o->B);
    o->gamma_0 = asin(sin(alpha) / D);
    o->sin_gam_0 = sin(o->gamma_0);
    o->cos_gam_0 = cos(o->gamma_0);
    o->lng_0 = o->lng_c - asin((F - 1 / F) / 2 * tan(o->gamma_0)) / o->B;
    o->sin_az = sin(alpha);
    o->cos_az = cos(alpha);
    p->cent_mer = o->lng_c;
}

/* Fills a cs_Csprm for a system: its definition, datum, limits, projection code and block. */
static int csprm_setup(cs_Csprm *p, const char *key)
{
    cs_Csdef *c = need_sys(key);
    cs_Datum d;
    if (!c || fill_datum(&d, c->dat_knm)) return -1;
    if (unit_factor(c->unit) == 0)
        return fail(cs_INV_UNIT, 0, "Coordinate system %s has an unknown unit %s.", c->key_nm, c->unit);
    memset(p, 0, sizeof *p);
    memcpy(CSDEF(p), c, sizeof *c);
    memcpy(DATUM(p), &d, sizeof d);
    memcpy(p->min_ll, c->ll_min, sizeof p->min_ll);
    memcpy(p->max_ll, c->ll_max, sizeof p->max_ll);
    memcpy(p->min_xy, c->xy_min, sizeof p->min_xy);
    memcpy(p->max_xy, c->xy_max, sizeof p->max_xy);
    p->prj_code = proj_by_key(c->prj_knm);
    if (p->prj_code == PRJ_TRMER || p->prj_code == PRJ_UTM) trmer_setup(p);
    if (p->prj_code == PRJ_LM2SP) lmbrt_setup(p);
    if (p->prj_code == PRJ_OBLQM) oblqm_setup(p);
    return 0;
}

/* CSbcclu's records, one per system, kept until CS_recvr */
static struct prm_entry { char key[48]; cs_Csprm *p; } *prms;
static int n_prms;

static void uncache(const char *key)
{
    for (int i = 0; i < n_prms; i++)
        if (!strcasecmp(prms[i].key, key)) {
            free(prms[i].p);
            prms[i--] = prms[--n_prms];
        }
}

static void cache_clear(void)
{
    while (n_prms) uncache(prms[0].key);
    for (int i = 0; i < n_pjs; i++) {
        proj_destroy(pjs[i].pj);
        free(pjs[i].def);
    }
    n_pjs = 0;
}

EXPORT cs_Csprm *CS_csloc(const char *key)
{
    cs_Csprm *p = malloc(sizeof *p);
    if (csprm_setup(p, key)) {
        free(p);
        return NULL;
    }
    return p;
}

EXPORT cs_Csprm *CSbcclu(const char *key)
{
    for (int i = 0; i < n_prms; i++)
        if (!strcasecmp(prms[i].key, key)) return prms[i].p;
    cs_Csprm *p = CS_csloc(key);
    if (!p) return NULL;
    prms = realloc(prms, (n_prms + 1) * sizeof *prms);
    SET(prms[n_prms].key, key);
    prms[n_prms++].p = p;
    return p;
}

EXPORT void CS_recvr(void) { cache_clear(); }

EXPORT int To84_via_From_cs_Csprm(const cs_Csprm *p) { return DATUM(p)->to84_via; }

/* True where the point, in the system's own coordinates, lies inside its longitude/latitude limits. */
EXPORT int CheckCoordSysLimits(cs_Csprm *p, const double *xyz)
{
    char def[1200] = "+proj=pipeline";
    if (system_step(def, sizeof def, CSDEF(p), DATUM(p), 0)) return 0;
    PJ *pj = get_pj(cat(def, sizeof def, " +step +proj=unitconvert +xy_in=rad +xy_out=deg"));
    if (!pj) return 0;
    PJ_COORD o = proj_trans(pj, PJ_FWD, proj_coord(xyz[0], xyz[1], 0, 0));
    double lon = o.v[0], lat = o.v[1];
    return isfinite(lon) && lon >= p->min_ll[0] && lon <= p->max_ll[0] && lat >= p->min_ll[1] && lat <= p->max_ll[1];
}

/* ---------------------------------------------------------------- geocentric, convergence, scale */
static PJ *geoctr;

EXPORT int CS_geoctrSetUp(const char *ellipsoid)
{
    cs_Eldef *e = need_ell(ellipsoid);
    char def[256];
    if (!e) return -1;
    snprintf(def, sizeof def, "+proj=cart +a=%.17g +b=%.17g", e->e_rad, e->p_rad);
    proj_destroy(geoctr);
    geoctr = proj_create(NULL, def);
    return geoctr ? 0 : fail(cs_UNKWN_PROJ, proj_context_errno(NULL), "The geocentric set-up failed: %s", def);
}

static int geoctr_trans(double *out, const double *in, PJ_DIRECTION dir)
{
    if (!geoctr) return fail(cs_EL_NOT_FND, 0, "No ellipsoid is set up for geocentric coordinates.");
    PJ_COORD c = dir == PJ_FWD ? proj_coord(RAD(in[0]), RAD(in[1]), in[2], 0) : proj_coord(in[0], in[1], in[2], 0);
    c = proj_trans(geoctr, dir, c);
    if (!isfinite(c.v[0])) return fail(cs_CSQ_LLRNG, proj_errno_reset(geoctr), "The point cannot be converted.");
    out[0] = dir == PJ_FWD ? c.v[0] : DEG(c.v[0]);
    out[1] = dir == PJ_FWD ? c.v[1] : DEG(c.v[1]);
    out[2] = c.v[2];
    return 0;
}

EXPORT int CS_geoctrGetXyz(double *xyz, const double *llh) { return geoctr_trans(xyz, llh, PJ_FWD); }
EXPORT int CS_geoctrGetLlh(double *llh, const double *xyz) { return geoctr_trans(llh, xyz, PJ_INV); }

/* PROJ's factors of the system's projection at ll; 1 for a geographic system, -1 on failure. */
static int factors(const char *name, const double *ll, PJ_FACTORS *f)
{
    cs_Csdef *c = need_sys(name);
    cs_Datum d;
    char pd[1024];
    if (!c || fill_datum(&d, c->dat_knm)) return -1;
    if (is_geographic(c)) return 1;
    if (proj_def(c, d.e_rad, d.p_rad, pd, sizeof pd)) return -1;
    PJ *pj = get_pj(pd);
    if (!pj) return -1;
    *f = proj_factors(pj, proj_coord(RAD(ll[0]), RAD(ll[1]), 0, 0));
    if (proj_errno(pj))
        return fail(cs_CSQ_LLRNG, proj_errno_reset(pj), "No scale at %.9g %.9g in %s.", ll[0], ll[1], name);
    return 0;
}

EXPORT double CS_cnvrg(const char *name, const double *ll)
{
    PJ_FACTORS f;
    int r = factors(name, ll, &f);
    return r < 0 ? -360 : r ? 0 : DEG(f.meridian_convergence);
}

EXPORT double CS_scale(const char *name, const double *ll)
{
    PJ_FACTORS f;
    int r = factors(name, ll, &f);
    return r < 0 ? -360 : r ? 1 : f.meridional_scale;
}

/* ---------------------------------------------------------------- geoid heights and distances */
/* The handle is a PROJ vgridshift over the grids that the catalog lists, one file name a line. */
EXPORT PJ *CSnewGeoidHeight(const char *catalog)
{
    char path[1200], line[512], grids[2048] = "", def[2100];
    snprintf(path, sizeof path, strchr(catalog, '/') ? "%s" : "%s/%s", strchr(catalog, '/') ? catalog : map_dir, catalog);
    FILE *fp = fopen(path, "r");
    if (!fp) {
        fail(cs_GEOID_FILE, 0, "The geoid catalog %s cannot be opened.", path);
        return NULL;
    }
    while (fgets(line, sizeof line, fp)) {
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] && line[0] != '#') cat(grids, sizeof grids, "%s%s", grids[0] ? "," : "", line);
    }
    fclose(fp);
    snprintf(def, sizeof def, "+proj=vgridshift +grids=%s", grids);
    PJ *pj = proj_create(NULL, def);
    if (!pj) fail(cs_GEOID_FILE, proj_context_errno(NULL), "The geoid grids of catalog %s cannot be opened.", path);
    return pj;
}

EXPORT void CSdeleteGeoidHeight(PJ *geoid) { proj_destroy(geoid); }

EXPORT int CScalcGeoidHeight(PJ *geoid, double *height, const double *ll84)
{
    PJ_COORD o = proj_trans(geoid, PJ_FWD, proj_coord(RAD(ll84[0]), RAD(ll84[1]), 0, 0));
    *height = 0;
    if (!isfinite(o.v[2]))
        return fail(cs_GEOID_NO_DATA, proj_errno_reset(geoid), "No geoid height at %.9g %.9g.", ll84[0], ll84[1]);
    *height = -o.v[2];
    return 0;
}

EXPORT int TestGeoid(PJ *geoid, double lat, double lng)
{
    double ll[2] = { lng, lat }, height;
    return CScalcGeoidHeight(geoid, &height, ll) == 0;
}

/* Geodesic distance in metres on the ellipsoid of the record's datum. */
EXPORT double GetDistance(const cs_Csprm *p, double lat1, double lng1, double lat2, double lng2)
{
    struct geod_geodesic g;
    double s12;
    geod_init(&g, DATUM(p)->e_rad, DATUM(p)->flat);
    geod_inverse(&g, lat1, lng1, lat2, lng2, &s12, NULL, NULL);
    return s12;
}

/* ---------------------------------------------------------------- datum transformations */
/* source -> WGS84 -> target by one method, on {longitude, latitude, height} in degrees and metres */
static PJ *datum_init(int type, const cs_Datum *src, const cs_Datum *trg)
{
    char def[4096] = "+proj=pipeline +step +proj=unitconvert +xy_in=deg +xy_out=rad";
    if (datum_steps(def, sizeof def, type, src, 0) || datum_steps(def, sizeof def, type, trg, 1)) return NULL;
    return get_pj(cat(def, sizeof def, " +step +proj=unitconvert +xy_in=rad +xy_out=deg"));
}

static int datum_fwd(double **trg, const double *src, PJ *pj)
{
    debug_dbl1 = src[0];
    debug_dbl2 = src[1];
    PJ_COORD o = proj_trans(pj, PJ_FWD, proj_coord(src[0], src[1], src[2], 0));
    if (!isfinite(o.v[0]))
        return fail(cs_CSQ_LLRNG, proj_errno_reset(pj), "The point %.9g %.9g cannot be transformed.", src[0], src[1]);
    for (int i = 0; i < 3; i++) (*trg)[i] = o.v[i];
    return 0;
}

EXPORT PJ *CS_bwInit(const cs_Datum *src, const cs_Datum *trg) { return datum_init(DT_3PARM, src, trg); }
EXPORT PJ *CS_7pInit(const cs_Datum *src, const cs_Datum *trg) { return datum_init(DT_7PARM, src, trg); }
EXPORT PJ *CS_moInit(const cs_Datum *src, const cs_Datum *trg) { return datum_init(DT_MOLO, src, trg); }
EXPORT PJ *CS_10pInit(const cs_Datum *src, const cs_Datum *trg) { return datum_init(DT_10PARM, src, trg); }
EXPORT int CS_bw3dFowrd(double **trg, const double *src, PJ *pj) { return datum_fwd(trg, src, pj); }
EXPORT int CS_7p3dFowrd(double **trg, const double *src, PJ *pj) { return datum_fwd(trg, src, pj); }
EXPORT int CS_mo3dFowrd(double **trg, const double *src, PJ *pj) { return datum_fwd(trg, src, pj); }
EXPORT int CS_10p3dFowrd(double **trg, const double *src, PJ *pj) { return datum_fwd(trg, src, pj); }

/* ---------------------------------------------------------------- projection set-up and forward calls */
EXPORT void CStrmerS(cs_Csprm p) { trmer_setup(&p); }
EXPORT void CSlmbrtS(cs_Csprm p) { lmbrt_setup(&p); }
EXPORT void CSoblqmS(cs_Csprm p) { oblqm_setup(&p); }

static int put_xy(double **xy, double x, double y, const char *what)
{
    if (!isfinite(x) || !isfinite(y)) return fail(cs_CSQ_LLRNG, 0, "The point cannot be projected (%s).", what);
    (*xy)[0] = x;
    (*xy)[1] = y;
    return 0;
}

/* Transverse Mercator from the block's constants, by PROJ; ll in degrees. */
EXPORT int CStrmerF(cs_Trmer t, double **xy, const double *ll)
{
    char def[512];
    snprintf(def, sizeof def, "+proj=tmerc +lon_0=%.17g +lat_0=%.17g +k_0=%.17g +x_0=%.17g +y_0=%.17g +a=%.17g +es=%.17g",
             DEG(t.cent_lng), DEG(t.org_lat), t.k, t.x_off, t.y_off, t.e_rad, t.e_sq);
    PJ *pj = get_pj(def);
    if (!pj) return -1;
    PJ_COORD o = proj_trans(pj, PJ_FWD, proj_coord(RAD(ll[0]), RAD(ll[1]), 0, 0));
    return put_xy(xy, o.v[0], o.v[1], "transverse Mercator");
}

/* Lambert conformal conic from the block's cone constants; ll in degrees. */
EXPORT int CSlmbrtF(cs_Lmbrt l, double **xy, const double *ll)
{
    double rho = l.aF * pow(tfun(RAD(ll[1]), l.ecent), l.n);
    double theta = l.n * lng_diff(RAD(ll[0]) - l.org_lng);
    return put_xy(xy, l.x_off + rho * sin(theta), l.y_off + l.rho0 - rho * cos(theta), "Lambert");
}

/* Hotine oblique Mercator, variant A, from the block's constants; ll in radians. */
EXPORT int CSoblqmF(cs_Oblqm o, double **xy, const double *ll)
{
    double Q = o.E / pow(tfun(ll[1], o.ecent), o.B), S = (Q - 1 / Q) / 2, T = (Q + 1 / Q) / 2;
    double dl = o.B * lng_diff(ll[0] - o.lng_0), V = sin(dl);
    double U = (-V * o.cos_gam_0 + S * o.sin_gam_0) / T;
    double v = o.A_ovr_B * log((1 - U) / (1 + U)) / 2;
    double u = o.A_ovr_B * atan2(S * o.cos_gam_0 + V * o.sin_gam_0, cos(dl));
    return put_xy(xy, v * o.cos_az + u * o.sin_az + o.x_off, u * o.cos_az - v * o.sin_az + o.y_off, "oblique Mercator");
}

/* ---------------------------------------------------------------- names */
EXPORT int LookupProjName(int code, char *name, int size)
{
    int i = proj_index(code);
    copy_out(name, size, i < 0 ? "" : projs[i].key);
    return i < 0 ? fail(cs_UNKWN_PROJ, 0, "Projection code %d is unknown.", code) : 0;
}

EXPORT int GetProjFullName(int code, char *name, int size)
{
    int i = proj_index(code);
    copy_out(name, size, i < 0 ? "" : projs[i].name);
    return i < 0 ? fail(cs_UNKWN_PROJ, 0, "Projection code %d is unknown.", code) : 0;
}

EXPORT int LookupDatumName(int type, char *name, int size)
{
    int i = dtype_index(type);
    copy_out(name, size, i < 0 ? "" : dtypes[i].name);
    return i < 0 ? fail(cs_CSQ_INVDTM, 0, "Datum type %d is unknown.", type) : 0;
}

/* ---------------------------------------------------------------- parameter lists and user systems */
/* A parameter code's offset in its record; 0 where the record has no such parameter. */
static size_t eldef_off(int code) { return code == 4 || code == 5 ? offsetof(cs_Eldef, e_rad) + (code - 4) * 8 : 0; }

static size_t dtdef_off(int code)
{
    return code >= 6 && code <= 12 ? offsetof(cs_Dtdef, delta_X) + (code - 6) * 8
         : code >= 17 && code <= 19 ? offsetof(cs_Dtdef, xp) + (code - 17) * 8 : 0;
}

static size_t csdef_off(int code) { return code >= 9 && code <= 37 ? offsetof(cs_Csdef, prj_prm) + (code - 9) * 8 : 0; }

static double get_d(const void *rec, size_t off)
{
    double v;
    memcpy(&v, (const char *)rec + off, sizeof v);
    return v;
}

static void set_params(void *rec, size_t (*off)(int), int n, const int *codes, const double *values)
{
    for (int i = 0; i < n; i++)
        if (off(codes[i])) memcpy((char *)rec + off(codes[i]), &values[i], sizeof(double));
}

static void get_params(const void *rec, size_t (*off)(int), int n, const int *codes, double *values)
{
    for (int i = 0; i < n; i++) values[i] = get_d(rec, off(codes[i]));
}

EXPORT int GetParam_Ellip(int *count, int *codes)
{
    *count = 2;
    codes[0] = 4;
    codes[1] = 5;
    return 0;
}

EXPORT int GetParam_Datum(int type, int *count, int *codes)
{
    int i = dtype_index(type);
    *count = i < 0 ? 0 : dtypes[i].n;
    if (i < 0) return fail(cs_CSQ_INVDTM, 0, "Datum type %d is unknown.", type);
    memcpy(codes, dtypes[i].prm, dtypes[i].n * sizeof(int));
    return 0;
}

EXPORT int GetParam_Proj(int type, int *count, int *codes)
{
    int i = proj_index(type);
    *count = i < 0 ? 0 : projs[i].n;
    if (i < 0) return fail(cs_UNKWN_PROJ, 0, "Projection code %d is unknown.", type);
    memcpy(codes, projs[i].prm, projs[i].n * sizeof(int));
    return 0;
}

EXPORT int GetAllParameters(const char *sys, char *datKey, int datSize, char *ellKey, int ellSize,
                            int *ellCount, int *ellCodes, double *ellValues,
                            int *datType, int *datCount, int *datCodes, double *datValues,
                            int *prjType, int *prjCount, int *prjCodes, double *prjValues,
                            char *unitName, int unitSize, double *unitFactor)
{
    cs_Csdef *c = need_sys(sys);
    cs_Dtdef *d = c ? need_dat(c->dat_knm) : NULL;
    cs_Eldef *e = d ? need_ell(d->ell_knm) : NULL;
    *ellCount = *datCount = *prjCount = *datType = *prjType = 0;
    *unitFactor = 0;
    if (!e) return -1;
    copy_out(datKey, datSize, d->key_nm);
    copy_out(ellKey, ellSize, e->key_nm);
    GetParam_Ellip(ellCount, ellCodes);
    get_params(e, eldef_off, *ellCount, ellCodes, ellValues);
    *datType = d->to84_via;
    GetParam_Datum(*datType, datCount, datCodes);
    get_params(d, dtdef_off, *datCount, datCodes, datValues);
    *prjType = proj_by_key(c->prj_knm);
    GetParam_Proj(*prjType, prjCount, prjCodes);
    get_params(c, csdef_off, *prjCount, prjCodes, prjValues);
    copy_out(unitName, unitSize, c->unit);
    *unitFactor = unit_factor(c->unit);
    return 0;
}

/* Whether a value breaks the rule that its check code names. */
static int bad_value(int check, double v)
{
    switch (check) {
    case cs_CSQ_ORGLNG: case cs_CSQ_LNG: return !(fabs(v) <= 180);
    case cs_CSQ_ORGLAT: case cs_CSQ_LAT: case cs_CSQ_STDLAT: return !(fabs(v) <= 90);
    case cs_CSQ_AZMTH: return !(fabs(v) <= 360);
    case cs_CSQ_SCLRED: return !(v > 0);
    case cs_CSQ_UTMZON: return !(v >= 1 && v <= 60 && v == floor(v));
    case cs_CSQ_HMISPHR: return v != 1 && v != -1;
    }
    return 0;
}

#define MAX_ERRS 10

/* Checks a user system and, when it is sound, stores ellipsoid sys, datum sys on it and system sys on
 * that datum in group USER. Each fault is reported as (parameter code, CSMapError). */
EXPORT int SetAllParameters(const char *sys, const char *desc,
                            int ellCount, const int *ellCodes, const double *ellValues,
                            int datType, int datCount, const int *datCodes, const double *datValues,
                            int prjType, int prjCount, const int *prjCodes, const double *prjValues,
                            int *errCount, int *errFields, int *errCodes)
{
    cs_Eldef e = { 0 };
    cs_Dtdef d = { 0 };
    cs_Csdef c = { 0 };
    int p = proj_index(prjType), n = 0;
#define REPORT(field, code) if (n < MAX_ERRS) { errFields[n] = field; errCodes[n++] = code; }
    SET(e.key_nm, sys); SET(e.group, "USER"); SET(e.name, desc ? desc : "");
    set_params(&e, eldef_off, ellCount, ellCodes, ellValues);
    SET(d.key_nm, sys); SET(d.ell_knm, sys); SET(d.group, "USER"); SET(d.name, desc ? desc : "");
    d.to84_via = (short)datType;
    set_params(&d, dtdef_off, datCount, datCodes, datValues);
    SET(c.key_nm, sys); SET(c.dat_knm, sys); SET(c.elp_knm, sys); SET(c.group, "USER");
    SET(c.desc_nm, desc ? desc : ""); SET(c.prj_knm, p < 0 ? "" : projs[p].key);
    SET(c.unit, prjType == PRJ_UNITY ? "DEGREE" : "METER");
    c.unit_scl = 1;
    c.ll_min[0] = -180; c.ll_min[1] = -90; c.ll_max[0] = 180; c.ll_max[1] = 90;
    set_params(&c, csdef_off, prjCount, prjCodes, prjValues);

    if (!(e.e_rad > 0)) REPORT(4, cs_CSQ_INVELP);
    if (!(e.p_rad > 0 && e.p_rad <= e.e_rad)) REPORT(5, cs_CSQ_INVELP);
    if (dtype_index(datType) < 0) REPORT(16, cs_CSQ_INVDTM);
    if (p < 0) REPORT(3, cs_CSQ_INVPRJ);
    for (int i = 0; p >= 0 && i < projs[p].n; i++)
        if (bad_value(projs[p].chk[i], get_d(&c, csdef_off(projs[p].prm[i])))) REPORT(projs[p].prm[i], projs[p].chk[i]);
    *errCount = n;
    if (n) return fail(errCodes[0], 0, "Coordinate system %s has %d invalid parameter(s).", sys, n);

    store((void **)&ells, &n_ell, sizeof e, &e);
    store((void **)&dats, &n_dat, sizeof d, &d);
    store((void **)&syss, &n_sys, sizeof c, &c);
    uncache(sys);
    return 0;
}

EXPORT int RemoveFromCsmap(const char *sys, int *errCode)
{
    cs_Csdef *c = need_sys(sys);
    *errCode = c ? 0 : cs_CS_NOT_FND;
    if (!c) return -1;
    memmove(c, c + 1, (size_t)(syss + --n_sys - c) * sizeof *c);
    uncache(sys);
    return 0;
}

static const char *dtype_name(int type)
{
    int i = dtype_index(type);
    return i < 0 ? "" : dtypes[i].name;
}

/* Writes the three dictionaries back to the mapping directory, in the form that CS_altdr reads. */
EXPORT int WriteCsmap(int *errCode)
{
    FILE *fp[3] = { dict_open("Map3_Ellipsoids", "w"), dict_open("Map3_Datums", "w"), dict_open("Map3_Systems", "w") };
    int ok = fp[0] && fp[1] && fp[2];
    for (int i = 0; ok && i < n_ell; i++)
        fprintf(fp[0], "%s|%s|%.15g|%.15g|%s|%s\n", ells[i].key_nm, ells[i].group, ells[i].e_rad, ells[i].p_rad,
                ells[i].name, ells[i].source);
    for (int i = 0; ok && i < n_dat; i++) {
        cs_Dtdef *d = &dats[i];
        fprintf(fp[1], "%s|%s|%s|%s|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%d|%s|%s|%s\n",
                d->key_nm, d->group, d->ell_knm, dtype_name(d->to84_via), d->delta_X, d->delta_Y, d->delta_Z,
                d->rot_X, d->rot_Y, d->rot_Z, d->bwscale, d->xp, d->yp, d->zp, d->gsb_apply, d->gsb_file, d->name,
                d->source);
    }
    for (int i = 0; ok && i < n_sys; i++) {
        cs_Csdef *c = &syss[i];
        fprintf(fp[2], "%s|%s|%s|%s|%s|%s|%s|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g|%.15g\n",
                c->key_nm, c->group, c->desc_nm, c->source, c->prj_knm, c->dat_knm, c->unit, c->org_lng, c->org_lat,
                c->scl_red, c->x_off, c->y_off, c->prj_prm[0], c->prj_prm[1], c->prj_prm[2], c->ll_min[0],
                c->ll_min[1], c->ll_max[0], c->ll_max[1]);
    }
    for (int k = 0; k < 3; k++)
        if (fp[k] && fclose(fp[k])) ok = 0;
    *errCode = ok ? 0 : cs_IOERR;
    return ok ? 0 : fail(cs_IOERR, 0, "The dictionaries cannot be written to %s.", map_dir);
}

EXPORT int CS_csIsValid(const char *name)
{
    cs_Csprm p;
    return csprm_setup(&p, name) == 0;
}
