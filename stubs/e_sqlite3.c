/*
 * Stand-in for the SQLite engine with the encryption extension that System.Data.SQLite uses on
 * Windows. It is loaded as e_sqlite3 (libe_sqlite3.so beside System.Data.SQLite.dll) and is linked
 * to Debian's SQLCipher, which answers every sqlite3_* call unchanged, except sqlite3_rekey on a
 * plain database: SQLCipher would leave that one as it is, so it is encrypted here for real, by
 * exporting it with sqlcipher_export into an encrypted copy under the new password and putting
 * the copy in its place. On a database that is already encrypted, SQLCipher's own rekey runs.
 */
#define SQLITE_HAS_CODEC 1
#include <sqlcipher/sqlite3.h>
#include <stdio.h>
#include <string.h>

/* A database is plain when its file is empty or starts with SQLite's own header. */
static int is_plain(const char *path)
{
    char head[16] = { 0 };
    FILE *f = fopen(path, "rb");
    if (!f) return 0;
    size_t n = fread(head, 1, sizeof head, f);
    fclose(f);
    return n == 0 || (n == sizeof head && memcmp(head, "SQLite format 3", 16) == 0);
}

static int run(sqlite3 *db, const char *sql, const char *a, const void *b, int nb)
{
    sqlite3_stmt *st;
    int rc = sqlite3_prepare_v2(db, sql, -1, &st, NULL);
    if (rc != SQLITE_OK) return rc;
    if (a) sqlite3_bind_text(st, 1, a, -1, SQLITE_TRANSIENT);
    if (b) sqlite3_bind_text(st, 2, b, nb, SQLITE_TRANSIENT);
    while ((rc = sqlite3_step(st)) == SQLITE_ROW) ;
    sqlite3_finalize(st);
    return rc == SQLITE_DONE ? SQLITE_OK : rc;
}

int sqlite3_rekey(sqlite3 *db, const void *key, int nkey)
{
    const char *path = sqlite3_db_filename(db, "main");
    if (!path || !*path || !key || nkey <= 0 || !is_plain(path))
        return sqlite3_rekey_v2(db, "main", key, nkey);
    char copy[4096];
    snprintf(copy, sizeof copy, "%s.rekey", path);
    remove(copy);
    int rc = run(db, "ATTACH DATABASE ? AS rekeyed KEY ?", copy, key, nkey);
    if (rc == SQLITE_OK) {
        rc = run(db, "SELECT sqlcipher_export('rekeyed')", NULL, NULL, 0);
        int rc2 = run(db, "DETACH DATABASE rekeyed", NULL, NULL, 0);
        if (rc == SQLITE_OK) rc = rc2;
    }
    if (rc == SQLITE_OK && rename(copy, path) != 0) rc = SQLITE_CANTOPEN;
    if (rc != SQLITE_OK) remove(copy);
    return rc;
}
