/*
 * Stand-in for the native registration-card decoder azteccodeBRILADOR.dll (AZTECDeCode), which can't
 * be had here. A small working replacement: it takes the card's scanned Aztec text (base64 of a
 * 4-byte little-endian length and an NRV2E stream), decompresses it with libucl, splits the UTF-16LE
 * text at '|' and returns the <Dane> XML that MivoTia.RegistrationCard reads, as a UTF-16 string
 * allocated with malloc (Mono frees it).
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <ucl/ucl.h>

typedef uint16_t wchar16;

static const char *FIELD_NAMES[] = {
    "Numer_DR", "Rodzaj_pojazdu", "Przeznaczenie", "Rok_produkcji", "Dopuszczalna_ladownosc",
    "Dopuszczalny_nacisk_na_os", "Numer_karty_pojazdu", "C.1.1", "C.1.2", "C.1.3", "C.2.1", "C.2.2",
    "C.2.3", "F.1", "F.2", "F.3", "G", "J", "K", "L", "O.1", "O.2", "P.1", "P.2", "P.3", "Q", "S.1",
    "S.2", "Organ_wydajacy1", "Organ_wydajacy2", "Organ_wydajacy3", "Organ_wydajacy4", "A", "D1",
    "D2", "D3", "D4", "D5", "E", "B", "I", "H", "Identyfikator_ITS", "Rodzaj_pojazdu_kod_ITS",
    "Podrodzaj_pojazdu_kod_ITS", "Przeznaczenie_pojazdu_kod_ITS"
};
#define FIELD_COUNT (sizeof(FIELD_NAMES) / sizeof(FIELD_NAMES[0]))
#define MAX_TEXT_BYTES (1 << 20)

typedef struct { wchar16 *buf; size_t len, cap; } out_t;

static void put(out_t *o, wchar16 c)
{
    if (o->len + 1 >= o->cap) {
        o->cap = o->cap ? o->cap * 2 : 1024;
        o->buf = realloc(o->buf, o->cap * sizeof(wchar16));
    }
    o->buf[o->len++] = c;
}

static void put_ascii(out_t *o, const char *s)
{
    while (*s) put(o, (unsigned char)*s++);
}

/* Appends UTF-8 text (the messages below) as UTF-16. */
static void put_utf8(out_t *o, const char *s)
{
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        if (*p < 0x80) put(o, *p++);
        else if ((*p & 0xE0) == 0xC0) { put(o, (wchar16)(((p[0] & 0x1F) << 6) | (p[1] & 0x3F))); p += 2; }
        else { put(o, (wchar16)(((p[0] & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F))); p += 3; }
    }
}

static void put_escaped(out_t *o, const wchar16 *s, size_t n)
{
    for (size_t i = 0; i < n; i++) {
        switch (s[i]) {
        case '<': put_ascii(o, "&lt;"); break;
        case '>': put_ascii(o, "&gt;"); break;
        case '&': put_ascii(o, "&amp;"); break;
        case '"': put_ascii(o, "&quot;"); break;
        default: put(o, s[i]);
        }
    }
}

static void put_element(out_t *o, const char *name, const wchar16 *text, size_t n)
{
    put(o, '<'); put_ascii(o, name); put(o, '>');
    put_escaped(o, text, n);
    put_ascii(o, "</"); put_ascii(o, name); put(o, '>');
}

static wchar16 *finish(out_t *o)
{
    put_ascii(o, "</Dane>");
    put(o, 0);
    return o->buf;
}

static wchar16 *error_result(int code, const char *message)
{
    out_t o = {0};
    put_ascii(&o, "<Dane><Error>");
    put(&o, (wchar16)('0' + code));
    put_ascii(&o, "</Error><Error_name>");
    put_utf8(&o, message);
    put_ascii(&o, "</Error_name>");
    return finish(&o);
}

static int base64_value(unsigned char c)
{
    if (c >= 'A' && c <= 'Z') return c - 'A';
    if (c >= 'a' && c <= 'z') return c - 'a' + 26;
    if (c >= '0' && c <= '9') return c - '0' + 52;
    if (c == '+') return 62;
    if (c == '/') return 63;
    return -1;
}

/* Decodes base64 up to the first byte that is neither a base64 character nor '='. */
static unsigned char *base64_decode(const unsigned char *in, size_t *out_len)
{
    size_t n = 0, pad = 0;
    while (base64_value(in[n]) >= 0 || in[n] == '=') {
        if (in[n] == '=') pad++;
        else if (pad) return NULL;
        n++;
    }
    if (pad > 2 || (n % 4 == 1) || (pad && n % 4 != 0))
        return NULL;
    unsigned char *out = malloc(n * 3 / 4 + 3);
    uint32_t acc = 0;
    int bits = 0;
    size_t len = 0;
    for (size_t i = 0; i < n - pad; i++) {
        acc = (acc << 6) | (uint32_t)base64_value(in[i]);
        bits += 6;
        if (bits >= 8) { bits -= 8; out[len++] = (unsigned char)(acc >> bits); }
    }
    *out_len = len;
    return out;
}

wchar16 *AZTECDeCode(const unsigned char *text)
{
    size_t packed_len = 0;
    unsigned char *packed = base64_decode(text, &packed_len);
    if (packed == NULL || packed_len < 5) {
        free(packed);
        return error_result(1, "Nieprawidłowe dane wejściowe: tekst nie jest poprawnym ciągiem base64");
    }

    ucl_uint expected = (ucl_uint)packed[0] | ((ucl_uint)packed[1] << 8) | ((ucl_uint)packed[2] << 16) | ((ucl_uint)packed[3] << 24);
    if (expected == 0 || expected > MAX_TEXT_BYTES || expected % 2 != 0) {
        free(packed);
        return error_result(2, "Nieprawidłowa długość rozpakowanych danych");
    }

    unsigned char *plain = malloc(expected);
    ucl_uint plain_len = expected;
    int rc = ucl_init() == UCL_E_OK
        ? ucl_nrv2e_decompress_safe_8(packed + 4, (ucl_uint)(packed_len - 4), plain, &plain_len, NULL)
        : UCL_E_ERROR;
    free(packed);
    /* The stream ends at its own end marker; base64 padding bytes after it are left unread. */
    if ((rc != UCL_E_OK && rc != UCL_E_INPUT_NOT_CONSUMED) || plain_len != expected) {
        free(plain);
        return error_result(3, "Błąd dekompresji danych kodu AZTEC");
    }

    const wchar16 *chars = malloc(plain_len);
    memcpy((void *)chars, plain, plain_len);
    free(plain);
    size_t count = plain_len / 2;

    out_t o = {0};
    put_ascii(&o, "<Dane><Error>0</Error><Error_name></Error_name>");
    size_t start = 0, field = 0;
    for (size_t i = 0; i <= count && field < FIELD_COUNT; i++) {
        if (i == count || chars[i] == '|') {
            put_element(&o, FIELD_NAMES[field++], chars + start, i - start);
            start = i + 1;
        }
    }
    free((void *)chars);
    return finish(&o);
}
