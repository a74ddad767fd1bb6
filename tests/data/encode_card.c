/*
 * Test-data encoder: turns a card's '|'-separated fields (UTF-8 on stdin) into scanned Aztec text the way
 * registration cards carry it: base64 of a 4-byte little-endian length and the NRV2E-packed UTF-16LE
 * text. Build: cc -o encode_card encode_card.c -lucl
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <ucl/ucl.h>

int main(void)
{
    static unsigned char in[65536], text[131072], packed[140000];
    size_t n = fread(in, 1, sizeof in, stdin), len = 0;
    while (n && (in[n - 1] == '\n' || in[n - 1] == '\r')) n--;
    for (size_t i = 0; i < n;) {
        unsigned c = in[i];
        if (c < 0x80) i += 1;
        else if ((c & 0xE0) == 0xC0) { c = ((c & 0x1F) << 6) | (in[i + 1] & 0x3F); i += 2; }
        else { c = ((c & 0x0F) << 12) | ((in[i + 1] & 0x3F) << 6) | (in[i + 2] & 0x3F); i += 3; }
        text[len++] = c & 0xFF;
        text[len++] = c >> 8;
    }
    ucl_uint packed_len = sizeof packed - 4;
    if (ucl_init() != UCL_E_OK || ucl_nrv2e_99_compress(text, len, packed + 4, &packed_len, NULL, 10, NULL, NULL) != UCL_E_OK)
        return 1;
    for (int i = 0; i < 4; i++) packed[i] = (len >> (8 * i)) & 0xFF;
    packed_len += 4;
    static const char *b64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    for (size_t i = 0; i < packed_len; i += 3) {
        uint32_t v = packed[i] << 16 | (i + 1 < packed_len ? packed[i + 1] << 8 : 0) | (i + 2 < packed_len ? packed[i + 2] : 0);
        putchar(b64[v >> 18 & 63]);
        putchar(b64[v >> 12 & 63]);
        putchar(i + 1 < packed_len ? b64[v >> 6 & 63] : '=');
        putchar(i + 2 < packed_len ? b64[v & 63] : '=');
    }
    return 0;
}
