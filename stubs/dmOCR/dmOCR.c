/*
 * Stand-in replacing the licensed native OCR library dmOCR.dll (src/dmOCRWrapper.cs), for this
 * project's build on Linux/Mono. There is no OCR engine behind it and no licence: the library
 * loads and initOCR() succeeds, so the program runs; the licence queries always answer that no
 * licence is active, and every engine call refuses with that same code.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>

/* Must equal OCRErrors.OCR_Inactive_License (src/OCRErrors.cs). */
#define OCR_INACTIVE_LICENSE 1000

static const char p_lastError[] = "OCR is not licensed or not available on this system.";

/* Copies UTF-8 text into a UTF-16 buffer of len units, NUL-terminated. */
static void put_utf16(uint16_t *buf, int32_t len, const char *text)
{
    const unsigned char *s = (const unsigned char *)text;
    int32_t n = 0;
    if (buf == NULL || len <= 0)
    {
        return;
    }
    while (*s != 0 && n < len - 1)
    {
        uint32_t c = *s++;
        if (c >= 0xF0 && s[0] && s[1] && s[2])
        {
            c = ((c & 0x07) << 18) | ((s[0] & 0x3F) << 12) | ((s[1] & 0x3F) << 6) | (s[2] & 0x3F);
            s += 3;
        }
        else if (c >= 0xE0 && s[0] && s[1])
        {
            c = ((c & 0x0F) << 12) | ((s[0] & 0x3F) << 6) | (s[1] & 0x3F);
            s += 2;
        }
        else if (c >= 0xC0 && s[0])
        {
            c = ((c & 0x1F) << 6) | (s[0] & 0x3F);
            s += 1;
        }
        if (c >= 0x10000)
        {
            if (n + 2 > len - 1)
            {
                break;
            }
            c -= 0x10000;
            buf[n++] = (uint16_t)(0xD800 | (c >> 10));
            buf[n++] = (uint16_t)(0xDC00 | (c & 0x3FF));
        }
        else
        {
            buf[n++] = (uint16_t)c;
        }
    }
    buf[n] = 0;
}

int32_t initOCR(void)
{
    return 0;
}

int32_t releaseOCR(void)
{
    return 0;
}

/* No licence: counts 0, empty licence code. Never answers 0 (active). */
int32_t dmOCRGetLicenseInfo(int64_t *pagesRemaining, int64_t *totalPages, uint16_t *licenseCode)
{
    if (pagesRemaining != NULL)
    {
        *pagesRemaining = 0;
    }
    if (totalPages != NULL)
    {
        *totalPages = 0;
    }
    if (licenseCode != NULL)
    {
        licenseCode[0] = 0;
    }
    return OCR_INACTIVE_LICENSE;
}

/* No licensed modules. */
int32_t dmOCRGetSupportedLicenseModules(int64_t *modules)
{
    if (modules != NULL)
    {
        *modules = 0;
    }
    return OCR_INACTIVE_LICENSE;
}

int32_t dmOCRGetLastError(uint16_t *buffer, int32_t size)
{
    put_utf16(buffer, size, p_lastError);
    return 0;
}

/* The engine folder is OCREngine beside this library; it holds only an FREngine.ini without a serial. */
int32_t getEnginePath(uint16_t *buffer, int32_t len)
{
    Dl_info info;
    char path[4096];
    if (dladdr((void *)&getEnginePath, &info) == 0 || info.dli_fname == NULL)
    {
        put_utf16(buffer, len, "");
        return OCR_INACTIVE_LICENSE;
    }
    strncpy(path, info.dli_fname, sizeof path - 16);
    path[sizeof path - 16] = '\0';
    char *slash = strrchr(path, '/');
    if (slash != NULL)
    {
        strcpy(slash + 1, "OCREngine");
    }
    else
    {
        strcpy(path, "OCREngine");
    }
    put_utf16(buffer, len, path);
    return 0;
}

/* No page can be examined without the engine: no pages, so no page-count dialog. */
int32_t dmOCRCheckPageCount(const uint16_t *file)
{
    (void)file;
    return 0;
}

int32_t returnFullText_BufferSize(void)
{
    return 0;
}

int32_t returnFullText_UTF16(uint16_t *buffer, int32_t len)
{
    if (buffer != NULL && len > 0)
    {
        buffer[0] = 0;
    }
    return OCR_INACTIVE_LICENSE;
}

/* Every engine call below refuses: no licence is active. */
int32_t ocrScan(const uint16_t *file, const uint16_t *layoutFile)
{
    (void)file;
    (void)layoutFile;
    return OCR_INACTIVE_LICENSE;
}

int32_t setBoundingBoxOffsets(int32_t x, int32_t y)
{
    (void)x;
    (void)y;
    return OCR_INACTIVE_LICENSE;
}

int32_t setLanguage(int32_t lang)
{
    (void)lang;
    return OCR_INACTIVE_LICENSE;
}

int32_t addLanguage(int32_t lang)
{
    (void)lang;
    return OCR_INACTIVE_LICENSE;
}

int32_t setLayoutandImage(const uint16_t *layoutFile, const uint16_t *imageFile)
{
    (void)layoutFile;
    (void)imageFile;
    return OCR_INACTIVE_LICENSE;
}

int32_t setFastMode(int32_t mode)
{
    (void)mode;
    return OCR_INACTIVE_LICENSE;
}

int32_t writeXYWordsFile(const uint16_t *filename)
{
    (void)filename;
    return OCR_INACTIVE_LICENSE;
}

int32_t writeWordsFile(const uint16_t *filename)
{
    (void)filename;
    return OCR_INACTIVE_LICENSE;
}

int32_t createPDF(const uint16_t *pdfFile, int32_t resolution)
{
    (void)pdfFile;
    (void)resolution;
    return OCR_INACTIVE_LICENSE;
}

int32_t dmReset(void)
{
    return OCR_INACTIVE_LICENSE;
}

int32_t setWorkingDirectory(const uint16_t *dirName)
{
    (void)dirName;
    return OCR_INACTIVE_LICENSE;
}

int32_t dmSetOCRCallbackFunction(int64_t progress)
{
    (void)progress;
    return OCR_INACTIVE_LICENSE;
}
