/* Stand-in for the two INI calls of Windows' kernel32 that mainFrame and reg make,
 * GetPrivateProfileString and WritePrivateProfileString. It is built as libkernel32.so beside the
 * .exe only where the OS is not Windows; Mono looks for it there and passes strings as UTF-8.
 * Section and key names match without regard to case; names and values are trimmed of blanks. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* The whole file, NUL-terminated; NULL when it cannot be read. */
static char *load(const char *path)
{
    FILE *f = fopen(path, "rb");
    char *buf = NULL;
    long n;
    if (!f) return NULL;
    if (fseek(f, 0, SEEK_END) == 0 && (n = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0 && (buf = malloc(n + 1)))
        buf[fread(buf, 1, n, f)] = '\0';
    fclose(f);
    return buf;
}

static void trim(const char **s, const char **e)
{
    while (*s < *e && isspace((unsigned char)**s)) (*s)++;
    while (*e > *s && isspace((unsigned char)(*e)[-1])) (*e)--;
}

static int same(const char *s, const char *e, const char *name)
{
    size_t n = strlen(name);
    return (size_t)(e - s) == n && strncasecmp(s, name, n) == 0;
}

/* The line [s, e): 1 for a "[section]" header, with the name in [*ns, *ne); 2 for "key=value",
 * with the key in [*ns, *ne) and the value in [*vs, *ve); 0 for anything else. */
static int parse(const char *s, const char *e, const char **ns, const char **ne, const char **vs, const char **ve)
{
    const char *mark;
    trim(&s, &e);
    if (s < e && *s == '[') {
        if (!(mark = memchr(s, ']', e - s))) return 0;
        *ns = s + 1; *ne = mark; trim(ns, ne);
        return 1;
    }
    if (!(mark = memchr(s, '=', e - s))) return 0;
    *ns = s; *ne = mark; trim(ns, ne);
    *vs = mark + 1; *ve = e; trim(vs, ve);
    return 2;
}

/* Copies the value of key in section, or def when the file, section or key is missing, into ret,
 * cut to size - 1 bytes and NUL-terminated; returns the bytes copied, the NUL left out. */
int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char *buf = load(path);
    const char *val = def ? def : "", *end = val + strlen(val);
    const char *s, *e, *ns, *ne, *vs, *ve;
    int in = 0, found = 0, kind, n = 0;
    for (s = buf; s && *s && !found; s = *e ? e + 1 : e) {
        if (!(e = strchr(s, '\n'))) e = s + strlen(s);
        kind = parse(s, e, &ns, &ne, &vs, &ve);
        if (kind == 1) in = same(ns, ne, section);
        else if (kind == 2 && in && same(ns, ne, key)) { val = vs; end = ve; found = 1; }
    }
    if (size > 0) {
        n = end - val < size - 1 ? (int)(end - val) : size - 1;
        memcpy(ret, val, n);
        ret[n] = '\0';
    }
    free(buf);
    return n;
}

/* Sets key in section to val: replaces the key's line, or adds the key at the end of the section,
 * or adds the section at the end of the file, which is created when missing. Returns 0 when the
 * file cannot be written. */
int WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    char *buf = load(path);
    const char *s, *e, *ns, *ne, *vs, *ve;
    int in = 0, done = 0, kind, ok;
    FILE *f = fopen(path, "wb");
    if (!f) { free(buf); return 0; }
    for (s = buf; s && *s; s = *e ? e + 1 : e) {
        if (!(e = strchr(s, '\n'))) e = s + strlen(s);
        kind = parse(s, e, &ns, &ne, &vs, &ve);
        if (kind == 1) {
            if (in && !done) { fprintf(f, "%s=%s\n", key, val); done = 1; }
            in = same(ns, ne, section);
        } else if (kind == 2 && in && !done && same(ns, ne, key)) {
            fprintf(f, "%s=%s\n", key, val); done = 1;
            continue;
        }
        fwrite(s, 1, e - s, f);
        fputc('\n', f);
    }
    if (!done) {
        if (!in) fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", key, val);
    }
    ok = fclose(f) == 0;
    free(buf);
    return ok;
}
