/* Stand-in for DssFormat.dll, the DSS codec library: #71 DssDecryptTestW, DssEncryptFileW and
 * DssConvertFileW on the stand-in header (README: version 2 .dss 1024 bytes, version 3 .ds2
 * 1536 bytes, version 0 "enc" 1024 bytes wrapping a non-DSS file) and RIFF/WAVE files; a WMA
 * target is an ASF header object recording the rate, channels and bit rate. Encryption XORs the
 * payload with a keystream from the password; no real audio coding. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { Success, Error, InvalidPassword, NotEncrypted, NotSupported };   /* DssHeaderResult */
enum { Dss = 1, DssPro = 2, Wma = 3, Wave = 4 };                        /* DssFileFormat */
enum { LENGTH = 0x110, ENCRYPTION = 0x117, FORMAT = 0x118, ATTRIBUTE = 0x119, CHECK = 0x120, CHECK_SIZE = 16 };

typedef struct { uint8_t *data; long size; } Buffer;

/* UTF-16 to a malloc'd UTF-8 path, '\' turned into '/'. */
static char *path_of(const uint16_t *w)
{
    size_t n = 0;
    while (w && w[n]) n++;
    char *p = malloc(n * 3 + 1), *o = p;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (c == '\\') c = '/';
        if (c < 0x80) *o++ = c;
        else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
        else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 0x3F); *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    }
    *o = 0;
    return p;
}

static int load(const uint16_t *wpath, Buffer *b)
{
    char *path = path_of(wpath);
    FILE *f = fopen(path, "rb");
    free(path);
    b->data = NULL;
    if (!f) return 0;
    int ok = fseek(f, 0, SEEK_END) == 0 && (b->size = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0
             && (b->data = malloc(b->size + 1)) && fread(b->data, 1, b->size, f) == (size_t)b->size;
    fclose(f);
    return ok;
}

static int save(const uint16_t *wpath, const uint8_t *head, long headSize, const uint8_t *body, long bodySize)
{
    char *path = path_of(wpath);
    FILE *f = fopen(path, "wb");
    free(path);
    if (!f) return 0;
    int ok = fwrite(head, 1, headSize, f) == (size_t)headSize && fwrite(body, 1, bodySize, f) == (size_t)bodySize;
    return fclose(f) == 0 && ok;
}

/* Keystream: xorshift32 seeded by an FNV-1a hash of the password and a salt. */
static void scramble(uint8_t *p, long n, const uint16_t *password, uint32_t salt)
{
    uint32_t s = 2166136261u ^ salt;
    for (; password && *password; password++) s = (s ^ *password) * 16777619u;
    if (!s) s = 1;
    for (long i = 0; i < n; i++) {
        s ^= s << 13; s ^= s >> 17; s ^= s << 5;
        p[i] ^= (uint8_t)(s >> 24);
    }
}

static void check_of(const uint16_t *password, uint8_t *check)
{
    memset(check, 0, CHECK_SIZE);
    scramble(check, CHECK_SIZE, password, 0x5A17C0DEu);
}

static uint32_t u32(const uint8_t *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }
static void put32(uint8_t *p, uint32_t v) { for (int i = 0; i < 4; i++) p[i] = v >> (8 * i); }
static void put16(uint8_t *p, uint16_t v) { p[0] = v; p[1] = v >> 8; }

/* Header size of a stand-in file (version 2, 3 or wrapped 0), 0 for any other file. */
static long header_size(const Buffer *b)
{
    long size = 0;
    if (b->size >= 4 && b->data[0] == 2 && !memcmp(b->data + 1, "dss", 3)) size = 1024;
    if (b->size >= 4 && b->data[0] == 3 && !memcmp(b->data + 1, "ds2", 3)) size = 1536;
    if (b->size >= 4 && b->data[0] == 0 && !memcmp(b->data + 1, "enc", 3)) size = 1024;
    return size <= b->size ? size : 0;
}

/* Finds the data chunk of a RIFF/WAVE image; returns 0 when it is none. */
static int wave_data(const uint8_t *p, long n, long *offset, long *size, uint32_t *byteRate)
{
    if (n < 12 || memcmp(p, "RIFF", 4) || memcmp(p + 8, "WAVE", 4)) return 0;
    *byteRate = 0;
    for (long at = 12; at + 8 <= n; at += 8 + u32(p + at + 4) + (u32(p + at + 4) & 1)) {
        if (!memcmp(p + at, "fmt ", 4) && at + 20 <= n) *byteRate = u32(p + at + 16);
        if (!memcmp(p + at, "data", 4)) {
            *offset = at + 8;
            *size = u32(p + at + 4) < (uint32_t)(n - *offset) ? (long)u32(p + at + 4) : n - *offset;
            return 1;
        }
    }
    return 0;
}

int DssDecryptTestW(const uint16_t *path, const uint16_t *password)
{
    Buffer b;
    uint8_t check[CHECK_SIZE];
    if (!load(path, &b)) { free(b.data); return Error; }
    int result = NotEncrypted;
    if (header_size(&b) && b.data[ENCRYPTION]) {
        check_of(password, check);
        result = memcmp(b.data + CHECK, check, CHECK_SIZE) ? InvalidPassword : Success;
    }
    free(b.data);
    return result;
}

int DssEncryptFileW(const uint16_t *source, const uint16_t *dest, int fileFormat, const uint16_t *password, int encryptionFormat)
{
    Buffer b;
    uint8_t wrap[1024] = { 0, 'e', 'n', 'c' }, *head = wrap;
    long headSize = sizeof wrap, offset, size;
    uint32_t byteRate;
    if (!load(source, &b)) { free(b.data); return Error; }
    if (header_size(&b) && b.data[0] != 0) {
        head = b.data;
        headSize = header_size(&b);
    } else {
        wrap[FORMAT] = fileFormat;
        if (wave_data(b.data, b.size, &offset, &size, &byteRate) && byteRate)
            put32(wrap + LENGTH, (uint32_t)(size * 1000LL / byteRate));
    }
    head[ENCRYPTION] = encryptionFormat + 1;
    check_of(password, head + CHECK);
    long bodySize = b.size - (head == b.data ? headSize : 0);
    uint8_t *body = b.data + (b.size - bodySize);
    scramble(body, bodySize, password, 0);
    int ok = save(dest, head, headSize, body, bodySize);
    free(b.data);
    return ok ? Success : Error;
}

int DssConvertFileW(const uint16_t *source, const uint16_t *dest, const uint16_t *password, int targetFormat, int formatAttribute)
{
    static const uint32_t rates[] = { 44100, 32000, 22050, 16000, 12000, 11025, 8000 };
    Buffer b;
    uint8_t head[1536], check[CHECK_SIZE];
    long headSize, offset, size;
    uint32_t byteRate = 0, length = 0;
    if (!load(source, &b)) { free(b.data); return Error; }
    long sourceHead = header_size(&b);
    uint8_t *payload = b.data + sourceHead;
    long payloadSize = b.size - sourceHead;
    if (sourceHead && b.data[ENCRYPTION]) {
        check_of(password, check);
        if (memcmp(b.data + CHECK, check, CHECK_SIZE)) { free(b.data); return InvalidPassword; }
        scramble(payload, payloadSize, password, 0);
    }
    if (sourceHead) length = u32(b.data + LENGTH);
    if (wave_data(payload, payloadSize, &offset, &size, &byteRate)) {
        if (byteRate) length = (uint32_t)(size * 1000LL / byteRate);
        payload += offset;
        payloadSize = size;
    }

    memset(head, 0, sizeof head);
    if (targetFormat == Dss || targetFormat == DssPro) {
        headSize = targetFormat == Dss ? 1024 : 1536;
        if (sourceHead && b.data[0] != 0) memcpy(head, b.data, sourceHead < headSize ? sourceHead : headSize);
        else { memset(head + 0x00C, ' ', 0x032); memset(head + 0x100, ' ', 16); memset(head + 0x140, ' ', 0x21E); }
        memcpy(head, targetFormat == Dss ? "\2dss" : "\3ds2", 4);
        put32(head + LENGTH, length);
        head[ENCRYPTION] = 0;
        head[FORMAT] = targetFormat;
        head[ATTRIBUTE] = formatAttribute;
        memset(head + CHECK, 0, CHECK_SIZE);
    } else if (targetFormat == Wave && formatAttribute >= 1 && formatAttribute <= 14) {
        uint16_t channels = formatAttribute % 2 ? 2 : 1;
        uint32_t rate = rates[(formatAttribute - 1) / 2];
        headSize = 44;
        memcpy(head, "RIFF", 4); put32(head + 4, 36 + payloadSize);
        memcpy(head + 8, "WAVEfmt ", 8); put32(head + 16, 16);
        put16(head + 20, 1); put16(head + 22, channels); put32(head + 24, rate);
        put32(head + 28, rate * channels * 2); put16(head + 32, channels * 2); put16(head + 34, 16);
        memcpy(head + 36, "data", 4); put32(head + 40, payloadSize);
    } else if (targetFormat == Wma && formatAttribute >= 20 && formatAttribute <= 28) {
        /* An ASF header object (GUID, size, no sub-objects) holding a WAVEFORMATEX for the
         * attribute (WMA8kbps800kHzMonoCBR .. WMA64kbps4410kHzMonoCBR: rate, channels, kbps). */
        static const uint32_t wma[][3] = { { 8000, 1, 8 }, { 22050, 1, 16 }, { 44100, 1, 32 }, { 44100, 1, 48 },
            { 8000, 2, 12 }, { 22050, 2, 32 }, { 44100, 2, 64 }, { 44100, 2, 128 }, { 44100, 1, 64 } };
        static const uint8_t asf[16] = { 0x30, 0x26, 0xB2, 0x75, 0x8E, 0x66, 0xCF, 0x11, 0xA6, 0xD9, 0x00, 0xAA, 0x00, 0x62, 0xCE, 0x6C };
        const uint32_t *w = wma[formatAttribute - 20];
        headSize = 48;
        memcpy(head, asf, 16); put32(head + 16, headSize);
        head[28] = 1; head[29] = 2;
        put16(head + 30, 0x161); put16(head + 32, w[1]); put32(head + 34, w[0]);
        put32(head + 38, w[2] * 1000 / 8); put16(head + 42, w[1] * 2); put16(head + 44, 16);
    } else {
        free(b.data);
        return NotSupported;
    }
    int ok = save(dest, head, headSize, payload, payloadSize);
    free(b.data);
    return ok ? Success : Error;
}
