/*
 * Stand-in for the Windows profile API of kernel32 (GetPrivateProfileStringW, WritePrivateProfileStringW),
 * which Mono lacks: a small working replacement that reads and writes INI files. Strings are UTF-16 as on
 * Windows; files are read and written as UTF-8 text. Studio.dll.config routes IniFileReader's imports here.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef uint16_t wchar16;

static char *to_utf8(const wchar16 *s)
{
    if (!s) return NULL;
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        unsigned c = s[i];
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = (char)(0xC0 | c >> 6); *p++ = (char)(0x80 | (c & 0x3F)); }
        else { *p++ = (char)(0xE0 | c >> 12); *p++ = (char)(0x80 | ((c >> 6) & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
    }
    *p = 0;
    return out;
}

/* Appends UTF-8 text as UTF-16 to out (capacity cap, position *len); returns 0 when it did not fit. */
static int put_utf16(wchar16 *out, int cap, int *len, const char *s)
{
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        unsigned c;
        if (*p < 0x80) c = *p++;
        else if ((*p & 0xE0) == 0xC0) { c = ((p[0] & 0x1F) << 6) | (p[1] & 0x3F); p += 2; }
        else { c = ((p[0] & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        if (*len >= cap) return 0;
        out[(*len)++] = (wchar16)c;
    }
    return 1;
}

static char *trim(char *s)
{
    while (*s == ' ' || *s == '\t') s++;
    char *e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n')) *--e = 0;
    return s;
}

typedef struct { char *section, *key, *value, *raw; } line_t;
typedef struct { line_t *lines; int count; } ini_t;

static void load(ini_t *ini, const char *path)
{
    ini->lines = NULL;
    ini->count = 0;
    FILE *f = fopen(path, "r");
    if (!f) return;
    char buf[4096], *section = NULL;
    while (fgets(buf, sizeof buf, f)) {
        ini->lines = realloc(ini->lines, sizeof(line_t) * (ini->count + 1));
        line_t *l = &ini->lines[ini->count++];
        memset(l, 0, sizeof *l);
        l->raw = strdup(buf);
        char *t = trim(buf), *eq;
        if (*t == '[' && strchr(t, ']')) {
            *strchr(t, ']') = 0;
            section = strdup(trim(t + 1));
            l->section = section;
        } else if (*t && *t != ';' && *t != '#' && (eq = strchr(t, '=')) != NULL) {
            *eq = 0;
            l->section = section;
            l->key = strdup(trim(t));
            l->value = strdup(trim(eq + 1));
        }
    }
    fclose(f);
}

static int is_header(const line_t *l) { return l->section && !l->key && l->raw[strspn(l->raw, " \t")] == '['; }

int GetPrivateProfileStringW(const wchar16 *app, const wchar16 *key, const wchar16 *def, wchar16 *out, int size, const wchar16 *file)
{
    char *section = to_utf8(app), *name = to_utf8(key), *fallback = to_utf8(def), *path = to_utf8(file);
    ini_t ini;
    load(&ini, path);
    int len = 0, result;
    if (size <= 0) { result = 0; goto done; }
    if (!section || !name) {
        /* a list: section names, or the key names of one section, each ended by a zero, then one more */
        int full = 1;
        for (int i = 0; i < ini.count && full; i++) {
            const line_t *l = &ini.lines[i];
            const char *item = !section ? (is_header(l) ? l->section : NULL)
                                        : (l->key && l->section && strcasecmp(l->section, section) == 0 ? l->key : NULL);
            if (!item) continue;
            full = put_utf16(out, size - 2, &len, item);
            if (full) out[len++] = 0;
        }
        if (len == 0) out[len++] = 0;
        out[len] = 0;
        result = full ? len - 1 : size - 2;
        goto done;
    }
    const char *value = fallback ? fallback : "";
    for (int i = 0; i < ini.count; i++) {
        const line_t *l = &ini.lines[i];
        if (l->key && l->section && strcasecmp(l->section, section) == 0 && strcasecmp(l->key, name) == 0) {
            value = l->value;
            break;
        }
    }
    put_utf16(out, size - 1, &len, value);
    out[len] = 0;
    result = len;
done:
    free(section); free(name); free(fallback); free(path);
    return result;
}

int WritePrivateProfileStringW(const wchar16 *app, const wchar16 *key, const wchar16 *value, const wchar16 *file)
{
    char *section = to_utf8(app), *name = to_utf8(key), *text = to_utf8(value), *path = to_utf8(file);
    if (!section || !path) return 0;
    ini_t ini;
    load(&ini, path);
    FILE *f = fopen(path, "w");
    if (!f) return 0;
    int in_section = 0, found_section = 0, written = 0;
    for (int i = 0; i < ini.count; i++) {
        const line_t *l = &ini.lines[i];
        if (is_header(l)) {
            if (in_section && name && text && !written) { fprintf(f, "%s=%s\n", name, text); written = 1; }
            in_section = strcasecmp(l->section, section) == 0;
            found_section |= in_section;
            if (in_section && !name) continue;                 /* no key: the section goes */
        } else if (in_section && !name) {
            continue;
        } else if (in_section && l->key && strcasecmp(l->key, name) == 0) {
            if (text && !written) { fprintf(f, "%s=%s\n", name, text); written = 1; }
            continue;                                          /* replaced, or removed when no value */
        }
        fputs(l->raw, f);
    }
    if (name && text && !written) {
        if (!found_section) fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", name, text);
    }
    fclose(f);
    free(section); free(name); free(text); free(path);
    return 1;
}
