/*
 * Stand-in replacing the native dmUtilities.dll (src/MetadataTemplates/cdmTemplateFieldDataTypes.cs,
 * template "Checksum" field), for this project's build on Linux/Mono. crc32W() computes zlib's
 * CRC-32 (Debian zlib1g-dev) over the bytes of a file named by a UTF-16 path.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <zlib.h>

/* UTF-16 path to a UTF-8 one, with '\' turned into '/'. The caller frees the result. */
static char *path_to_utf8(const uint16_t *src)
{
    size_t n = 0;
    while (src[n] != 0)
    {
        n++;
    }
    char *out = malloc(n * 3 + 1);
    char *o = out;
    if (out == NULL)
    {
        return NULL;
    }
    for (size_t i = 0; i < n; i++)
    {
        uint32_t c = src[i];
        if (c >= 0xD800 && c <= 0xDBFF && i + 1 < n && src[i + 1] >= 0xDC00 && src[i + 1] <= 0xDFFF)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (src[i + 1] - 0xDC00);
            i++;
        }
        if (c == '\\')
        {
            c = '/';
        }
        if (c < 0x80)
        {
            *o++ = (char)c;
        }
        else if (c < 0x800)
        {
            *o++ = (char)(0xC0 | (c >> 6));
            *o++ = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            *o++ = (char)(0xE0 | (c >> 12));
            *o++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *o++ = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            *o++ = (char)(0xF0 | (c >> 18));
            *o++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *o++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *o++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *o = '\0';
    return out;
}

/* Writes the file's CRC-32 to *crc and returns 0; on an error returns 1 and leaves *crc alone. */
int32_t crc32W(const uint16_t *filename, uint64_t *crc)
{
    unsigned char buf[65536];
    size_t got;
    uLong sum = crc32(0L, Z_NULL, 0);
    if (filename == NULL || crc == NULL)
    {
        return 1;
    }
    char *path = path_to_utf8(filename);
    if (path == NULL)
    {
        return 1;
    }
    FILE *f = fopen(path, "rb");
    free(path);
    if (f == NULL)
    {
        return 1;
    }
    while ((got = fread(buf, 1, sizeof buf, f)) > 0)
    {
        sum = crc32(sum, buf, (uInt)got);
    }
    int failed = ferror(f);
    fclose(f);
    if (failed)
    {
        return 1;
    }
    *crc = (uint64_t)(uint32_t)sum;
    return 0;
}
