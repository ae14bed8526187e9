/* Stand-in for the HANA client's ODBC driver, over the company database stand-in (PostgreSQL): every ODBC call
 * goes to Debian's psqlODBC driver (psqlodbcw.so, linked in, so the driver manager finds its entry points through
 * this library), except HANA's session statement SET SCHEMA "<company database>", which PostgreSQL cannot parse;
 * it becomes the PostgreSQL search path, as in SwissAddonFramework/Utils/HanaConnection.cs. Built with gcc into
 * libhanaodbc.so (016_rensaFen/TALLANIX_Layouter.csproj); the framework's ODBC connection string names it by the
 * setting ZENTEREL_ODBC_DRIVER. */
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
#include <ctype.h>

/* the ODBC types of these calls (unixODBC's, on Linux) */
typedef void *SQLHSTMT;
typedef short SQLRETURN;
typedef unsigned char SQLCHAR;
typedef unsigned short SQLWCHAR;
typedef int SQLINTEGER;
#define SQL_NTS (-3)

static void *driver(const char *name)
{
    static void *lib = NULL;
    if (lib == NULL)
        lib = dlopen("psqlodbcw.so", RTLD_NOW);
    return lib == NULL ? NULL : dlsym(lib, name);
}

/* SET SCHEMA "name" [;] -> SET search_path TO "name", public; anything else stays (returns 0). */
static int set_schema(const char *sql, char *out, size_t size)
{
    const char *p = sql, *name, *end;
    while (isspace((unsigned char)*p)) p++;
    if (strncasecmp(p, "SET", 3) != 0 || !isspace((unsigned char)p[3])) return 0;
    p += 3;
    while (isspace((unsigned char)*p)) p++;
    if (strncasecmp(p, "SCHEMA", 6) != 0 || !isspace((unsigned char)p[6])) return 0;
    p += 6;
    while (isspace((unsigned char)*p)) p++;
    if (*p != '"') return 0;
    name = ++p;
    end = strchr(name, '"');
    if (end == NULL || end == name) return 0;
    for (p = end + 1; *p; p++)
        if (!isspace((unsigned char)*p) && *p != ';') return 0;
    return snprintf(out, size, "SET search_path TO \"%.*s\", public", (int)(end - name), name) < (int)size;
}

/* The statement as 8-bit text (UTF-16 code units above 0x7f become '?', which SET SCHEMA never holds); a statement
 * longer than the buffer gives "" (not a SET SCHEMA). */
static void narrow(const SQLWCHAR *text, SQLINTEGER length, char *out, size_t size)
{
    size_t i;
    for (i = 0; i + 1 < size && (length == SQL_NTS ? text[i] != 0 : (SQLINTEGER)i < length); i++)
        out[i] = text[i] < 0x80 ? (char)text[i] : '?';
    if (length == SQL_NTS ? text[i] != 0 : (SQLINTEGER)i < length)
        i = 0;
    out[i] = 0;
}

/* the same for 8-bit text */
static void copy(const SQLCHAR *text, SQLINTEGER length, char *out, size_t size)
{
    size_t n = length == SQL_NTS ? strlen((const char *)text) : (size_t)length;
    snprintf(out, size, "%.*s", n < size ? (int)n : 0, (const char *)text);
}

static void widen(const char *text, SQLWCHAR *out)
{
    while ((*out++ = (unsigned char)*text++) != 0) ;
}

/* hands the statement on to the driver's entry point name, HANA's SET SCHEMA as the search path */
static SQLRETURN pass(const char *name, SQLHSTMT statement, SQLCHAR *text, SQLINTEGER length)
{
    SQLRETURN (*real)(SQLHSTMT, SQLCHAR *, SQLINTEGER) = driver(name);
    char sql[512], path[600];
    copy(text, length, sql, sizeof sql);
    if (set_schema(sql, path, sizeof path))
        return real(statement, (SQLCHAR *)path, SQL_NTS);
    return real(statement, text, length);
}

/* the same for wide text */
static SQLRETURN passW(const char *name, SQLHSTMT statement, SQLWCHAR *text, SQLINTEGER length)
{
    SQLRETURN (*real)(SQLHSTMT, SQLWCHAR *, SQLINTEGER) = driver(name);
    char sql[512], path[600];
    SQLWCHAR wide[600];
    narrow(text, length, sql, sizeof sql);
    if (set_schema(sql, path, sizeof path))
    {
        widen(path, wide);
        return real(statement, wide, SQL_NTS);
    }
    return real(statement, text, length);
}

SQLRETURN SQLExecDirect(SQLHSTMT statement, SQLCHAR *text, SQLINTEGER length)
{
    return pass("SQLExecDirect", statement, text, length);
}

SQLRETURN SQLExecDirectW(SQLHSTMT statement, SQLWCHAR *text, SQLINTEGER length)
{
    return passW("SQLExecDirectW", statement, text, length);
}

SQLRETURN SQLPrepare(SQLHSTMT statement, SQLCHAR *text, SQLINTEGER length)
{
    return pass("SQLPrepare", statement, text, length);
}

SQLRETURN SQLPrepareW(SQLHSTMT statement, SQLWCHAR *text, SQLINTEGER length)
{
    return passW("SQLPrepareW", statement, text, length);
}
