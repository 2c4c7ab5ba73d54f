// A stand-in replacing the Windows image library dmImageLib20.dll, for this project's Linux/Mono
// build. It builds libdmImageLib20.so with the entry points that CaldaLix/dmImageLibWrapper.cs
// P/Invokes, under plain C names; the exe's .config maps the DLL's C++-mangled EntryPoint names to
// them with <dllmap>/<dllentry> (a '@@' in an ELF name means a symbol version, so the mangled
// names cannot be exported as they are).
// The real work is handed on to packaged libraries: ImageMagick's MagickWand (read, write, scale,
// rotate, flip, resolution, watermark, brand, band, icons), OpenJPEG (JPEG 2000 encoding with the
// caller's parameters, and codestream facts) and exiv2 (EXIF and IPTC as XML elements).
//
// Conventions of the original kept here: strings are UTF-16 (uint16_t, not wchar_t); every int is
// 32-bit; 0 is success, positive values are errors whose text dmImgGetError gives, and -1 means
// "the image was left alone". An image handle is a MagickWand holding one image.

#include <algorithm>
#include <cmath>
#include <cstdarg>
#include <cstdint>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <ctime>
#include <mutex>
#include <set>
#include <string>
#include <sys/stat.h>

#include <wand/MagickWand.h>
#include <openjpeg.h>
#include <exiv2/exiv2.hpp>

typedef uint16_t u16;

#define DM_API extern "C" __attribute__((visibility("default")))

// Return codes. dmErrorCodes.DM_NOERROR in the C# is 0.
enum
{
    DM_NOT_CHANGED = -1,
    DM_NOERROR = 0,
    DM_ERR_INVALID_ARGUMENT = 1,
    DM_ERR_FILE_NOT_FOUND = 2,
    DM_ERR_READ = 3,
    DM_ERR_WRITE = 4,
    DM_ERR_UNSUPPORTED_FORMAT = 5,
    DM_ERR_OUT_OF_MEMORY = 6,
    DM_ERR_IMAGE_OPERATION = 7,
    DM_ERR_JPEG2000 = 8,
    DM_ERR_METADATA = 9,
    DM_ERR_LOGGING = 10
};

// Resolution units, as dmConstants.DM_RESUNITS_* (TIFF codes).
enum
{
    DM_RESUNITS_UNKNOWN = 1,
    DM_RESUNITS_INCH = 2,
    DM_RESUNITS_CM = 3
};

// dmImageLibWrapper.FileTypeEnum
enum
{
    JPEG_FILE = 0,
    TIFF_FILE = 1,
    PNG_FILE = 2,
    GIF_FILE = 3,
    BMP_FILE = 4,
    JP2_FILE = 5
};

// Largest side of the icon dmGenerateIcon writes (the thumbnail mapper grid rows are 120 high).
static const size_t IconSize = 120;

struct FileFormat
{
    uint32_t type;
    int jpegQuality;        // 0 = library default
    uint32_t levels;        // wavelet decomposition levels, 0 = default (5)
    uint32_t layers;        // quality layers
    uint32_t tileWidth;     // 0 = one tile
    uint32_t tileHeight;
    int reversible;         // TRUE = lossless 5/3 wavelet
    int rateMode;           // 0 none, 1 compression ratio, 2 quality (PSNR in dB)
    float rate;
    std::string comment;    // administrative metadata, written as a codestream comment
};

// ---------------------------------------------------------------------------------------------
// Errors and logging

static thread_local int t_lastCode = DM_NOERROR;
static thread_local std::string t_lastDetail;

static std::mutex g_logMutex;
static FILE *g_log = nullptr;

static int fail(int code, const std::string &detail)
{
    t_lastCode = code;
    t_lastDetail = detail;
    std::lock_guard<std::mutex> guard(g_logMutex);
    if (g_log)
    {
        char stamp[32];
        time_t now = time(nullptr);
        struct tm tmNow;
        localtime_r(&now, &tmNow);
        strftime(stamp, sizeof stamp, "%Y-%m-%d %H:%M:%S", &tmNow);
        fprintf(g_log, "%s error %d: %s\n", stamp, code, detail.c_str());
        fflush(g_log);
    }
    return code;
}

static std::string wandError(MagickWand *wand)
{
    ExceptionType severity;
    char *text = MagickGetException(wand, &severity);
    std::string result = text ? text : "";
    if (text)
        MagickRelinquishMemory(text);
    MagickClearException(wand);
    return result;
}

// ---------------------------------------------------------------------------------------------
// UTF-16 <-> UTF-8

static std::string toUtf8(const u16 *s)
{
    std::string out;
    if (!s)
        return out;
    for (size_t i = 0; s[i]; i++)
    {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80)
            out += (char)c;
        else if (c < 0x800)
        {
            out += (char)(0xC0 | (c >> 6));
            out += (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            out += (char)(0xE0 | (c >> 12));
            out += (char)(0x80 | ((c >> 6) & 0x3F));
            out += (char)(0x80 | (c & 0x3F));
        }
        else
        {
            out += (char)(0xF0 | (c >> 18));
            out += (char)(0x80 | ((c >> 12) & 0x3F));
            out += (char)(0x80 | ((c >> 6) & 0x3F));
            out += (char)(0x80 | (c & 0x3F));
        }
    }
    return out;
}

// A path from the caller: backslashes become slashes (MONO_IOMAP does not reach native code).
static std::string toPath(const u16 *s)
{
    std::string path = toUtf8(s);
    std::replace(path.begin(), path.end(), '\\', '/');
    return path;
}

// Decodes UTF-8 into UTF-16 units; a byte that is not valid UTF-8 is taken as Latin-1, as camera
// text often is.
static std::u16string toUtf16(const std::string &s)
{
    std::u16string out;
    const unsigned char *p = (const unsigned char *)s.data();
    size_t n = s.size();
    for (size_t i = 0; i < n;)
    {
        uint32_t c = p[i];
        size_t extra = 0;
        if (c >= 0xF0 && c < 0xF8)
        {
            extra = 3;
            c &= 0x07;
        }
        else if (c >= 0xE0)
        {
            extra = 2;
            c &= 0x0F;
        }
        else if (c >= 0xC2 && c < 0xE0)
        {
            extra = 1;
            c &= 0x1F;
        }
        bool valid = c < 0x80 || extra > 0;
        if (extra > 0)
        {
            for (size_t k = 1; valid && k <= extra; k++)
            {
                if (i + k >= n || (p[i + k] & 0xC0) != 0x80)
                    valid = false;
                else
                    c = (c << 6) | (p[i + k] & 0x3F);
            }
        }
        if (!valid)
        {
            out += (char16_t)p[i];
            i++;
            continue;
        }
        i += extra + 1;
        if (c >= 0x10000)
        {
            c -= 0x10000;
            out += (char16_t)(0xD800 + (c >> 10));
            out += (char16_t)(0xDC00 + (c & 0x3FF));
        }
        else
            out += (char16_t)c;
    }
    return out;
}

// Writes at most len-1 units plus a NUL, never splitting a surrogate pair.
static void putString(u16 *buf, uint32_t len, const std::string &utf8)
{
    if (!buf || len == 0)
        return;
    std::u16string s = toUtf16(utf8);
    size_t n = std::min<size_t>(s.size(), len - 1);
    if (n > 0 && n < s.size() && s[n - 1] >= 0xD800 && s[n - 1] < 0xDC00)
        n--;
    for (size_t i = 0; i < n; i++)
        buf[i] = s[i];
    buf[n] = 0;
}

// ---------------------------------------------------------------------------------------------
// Helpers

static void magickStart()
{
    static std::once_flag once;
    std::call_once(once, []()
    {
        MagickWandGenesis();
        Exiv2::LogMsg::setLevel(Exiv2::LogMsg::mute);
    });
}

static bool fileExists(const std::string &path)
{
    struct stat st;
    return 0 == stat(path.c_str(), &st) && S_ISREG(st.st_mode);
}

static std::string lowerExtension(const std::string &path)
{
    size_t slash = path.find_last_of('/');
    size_t dot = path.find_last_of('.');
    if (dot == std::string::npos || (slash != std::string::npos && dot < slash))
        return "";
    std::string ext = path.substr(dot + 1);
    for (char &c : ext)
        c = (char)tolower((unsigned char)c);
    return ext;
}

static bool isJpeg2000Extension(const std::string &ext)
{
    return ext == "jp2" || ext == "j2k" || ext == "j2c" || ext == "jpc" || ext == "jpf" || ext == "jpx";
}

static bool isJpegExtension(const std::string &ext)
{
    return ext == "jpg" || ext == "jpeg" || ext == "jpe" || ext == "jfif";
}

// Reads the first frame of a file into a new wand.
static int readImage(const std::string &path, MagickWand **out)
{
    magickStart();
    if (!fileExists(path))
        return fail(DM_ERR_FILE_NOT_FOUND, path);
    MagickWand *wand = NewMagickWand();
    if (!wand)
        return fail(DM_ERR_OUT_OF_MEMORY, path);
    std::string spec = path + "[0]";
    if (MagickFalse == MagickReadImage(wand, spec.c_str()))
    {
        std::string detail = wandError(wand);
        DestroyMagickWand(wand);
        return fail(DM_ERR_READ, path + ": " + detail);
    }
    MagickResetIterator(wand);
    MagickNextImage(wand);
    *out = wand;
    return DM_NOERROR;
}

// Replaces *image by result, freeing the old wand.
static void swapImage(void **image, MagickWand *result)
{
    DestroyMagickWand((MagickWand *)*image);
    *image = result;
}

// A copy of the wand whose transparent parts are laid on white (for JPEG and JPEG 2000).
static MagickWand *flattenedCopy(MagickWand *wand)
{
    if (MagickFalse == MagickGetImageAlphaChannel(wand))
        return CloneMagickWand(wand);
    PixelWand *white = NewPixelWand();
    PixelSetColor(white, "white");
    MagickWand *copy = CloneMagickWand(wand);
    MagickSetImageBackgroundColor(copy, white);
    MagickWand *flat = MagickMergeImageLayers(copy, FlattenLayer);
    DestroyMagickWand(copy);
    DestroyPixelWand(white);
    return flat;
}

static void setArgb(PixelWand *pixel, uint32_t argb)
{
    PixelSetRed(pixel, ((argb >> 16) & 0xFF) / 255.0);
    PixelSetGreen(pixel, ((argb >> 8) & 0xFF) / 255.0);
    PixelSetBlue(pixel, (argb & 0xFF) / 255.0);
    PixelSetAlpha(pixel, ((argb >> 24) & 0xFF) / 255.0);
}

// Resizes to fit within maxWidth x maxHeight (0 = no limit on that side), keeping the aspect
// ratio. Never enlarges unless enlarge is set.
static bool fitWithin(MagickWand *wand, size_t maxWidth, size_t maxHeight, bool enlarge)
{
    size_t width = MagickGetImageWidth(wand);
    size_t height = MagickGetImageHeight(wand);
    if (width == 0 || height == 0)
        return false;
    double scale = 1e300;
    if (maxWidth > 0)
        scale = std::min(scale, (double)maxWidth / width);
    if (maxHeight > 0)
        scale = std::min(scale, (double)maxHeight / height);
    if (scale >= 1e299 || (scale >= 1.0 && !enlarge) || scale == 1.0)
        return true;
    size_t newWidth = std::max<size_t>(1, (size_t)llround(width * scale));
    size_t newHeight = std::max<size_t>(1, (size_t)llround(height * scale));
    return MagickFalse != MagickResizeImage(wand, newWidth, newHeight, LanczosFilter, 1.0);
}

// ---------------------------------------------------------------------------------------------
// JPEG 2000 through OpenJPEG

static void opjError(const char *msg, void *data)
{
    std::string *detail = (std::string *)data;
    detail->append(msg);
}

static void opjQuiet(const char *, void *)
{
}

static int writeJpeg2000(MagickWand *source, const std::string &path, const FileFormat *ff)
{
    FileFormat defaults = FileFormat();
    defaults.type = JP2_FILE;
    defaults.layers = 1;
    defaults.reversible = 1;
    if (!ff)
        ff = &defaults;

    MagickWand *wand = flattenedCopy(source);
    if (!wand)
        return fail(DM_ERR_IMAGE_OPERATION, path);
    bool gray = GRAYColorspace == MagickGetImageColorspace(wand);
    if (!gray && sRGBColorspace != MagickGetImageColorspace(wand) && RGBColorspace != MagickGetImageColorspace(wand))
        MagickTransformImageColorspace(wand, sRGBColorspace);
    OPJ_UINT32 width = (OPJ_UINT32)MagickGetImageWidth(wand);
    OPJ_UINT32 height = (OPJ_UINT32)MagickGetImageHeight(wand);
    bool sixteen = MagickGetImageDepth(wand) > 8;
    int components = gray ? 1 : 3;

    opj_image_cmptparm_t parms[3];
    memset(parms, 0, sizeof parms);
    for (int i = 0; i < components; i++)
    {
        parms[i].dx = 1;
        parms[i].dy = 1;
        parms[i].w = width;
        parms[i].h = height;
        parms[i].prec = sixteen ? 16 : 8;
        parms[i].sgnd = 0;
    }
    opj_image_t *image = opj_image_create(components, parms, gray ? OPJ_CLRSPC_GRAY : OPJ_CLRSPC_SRGB);
    if (!image)
    {
        DestroyMagickWand(wand);
        return fail(DM_ERR_OUT_OF_MEMORY, path);
    }
    image->x0 = 0;
    image->y0 = 0;
    image->x1 = width;
    image->y1 = height;

    size_t rowBytes = (size_t)width * components * (sixteen ? 2 : 1);
    unsigned char *row = (unsigned char *)malloc(rowBytes);
    for (OPJ_UINT32 y = 0; row && y < height; y++)
    {
        MagickExportImagePixels(wand, 0, y, width, 1, gray ? "I" : "RGB", sixteen ? ShortPixel : CharPixel, row);
        for (OPJ_UINT32 x = 0; x < width; x++)
            for (int c = 0; c < components; c++)
            {
                size_t k = (size_t)x * components + c;
                image->comps[c].data[(size_t)y * width + x] = sixteen ? ((unsigned short *)row)[k] : row[k];
            }
    }
    free(row);
    DestroyMagickWand(wand);

    opj_cparameters_t params;
    opj_set_default_encoder_parameters(&params);
    OPJ_UINT32 smallest = std::min(width, height);
    if (ff->tileWidth > 0 && ff->tileHeight > 0 && (ff->tileWidth < width || ff->tileHeight < height))
    {
        params.tile_size_on = OPJ_TRUE;
        params.cp_tdx = (int)ff->tileWidth;
        params.cp_tdy = (int)ff->tileHeight;
        smallest = std::min(smallest, std::min(ff->tileWidth, ff->tileHeight));
    }
    int resolutions = (int)(ff->levels > 0 ? ff->levels : 5) + 1;
    resolutions = std::min(resolutions, 33);
    while (resolutions > 1 && (1u << (resolutions - 1)) > smallest)
        resolutions--;
    params.numresolution = resolutions;
    params.irreversible = ff->reversible ? 0 : 1;
    if (!gray)
        params.tcp_mct = 1;

    int layers = (int)std::min<uint32_t>(std::max<uint32_t>(ff->layers, 1), 100);
    params.tcp_numlayers = layers;
    if (2 == ff->rateMode && ff->rate > 0)
    {
        // Quality is a PSNR in dB for the last layer; earlier layers step up to it.
        params.cp_fixed_quality = 1;
        for (int i = 0; i < layers; i++)
            params.tcp_distoratio[i] = layers == 1 ? ff->rate : ff->rate * (0.5f + 0.5f * i / (layers - 1));
        if (ff->reversible)
            params.tcp_distoratio[layers - 1] = 0;
    }
    else
    {
        // A compression ratio N means N:1 for the last layer; earlier layers are smaller, down
        // to 256 times that. A ratio of 1 or less, or none when reversible, means lossless.
        float ratio = 1 == ff->rateMode ? ff->rate : (ff->reversible ? 0.0f : 20.0f);
        if (ratio <= 1.0f)
            ratio = 0.0f;
        params.cp_disto_alloc = 1;
        float base = ratio > 0 ? ratio : 2.0f;
        for (int i = 0; i < layers; i++)
            params.tcp_rates[i] = layers == 1 ? base : base * powf(256.0f, (float)(layers - 1 - i) / (layers - 1));
        if (ratio == 0.0f || ff->reversible)
            params.tcp_rates[layers - 1] = 0;
    }
    char *comment = ff->comment.empty() ? nullptr : strdup(ff->comment.c_str());
    params.cp_comment = comment;

    std::string ext = lowerExtension(path);
    OPJ_CODEC_FORMAT format = (ext == "j2k" || ext == "j2c" || ext == "jpc") ? OPJ_CODEC_J2K : OPJ_CODEC_JP2;
    opj_codec_t *codec = opj_create_compress(format);
    std::string detail;
    opj_set_error_handler(codec, opjError, &detail);
    opj_set_warning_handler(codec, opjQuiet, nullptr);
    opj_set_info_handler(codec, opjQuiet, nullptr);
    bool ok = opj_setup_encoder(codec, &params, image);
    opj_stream_t *stream = ok ? opj_stream_create_default_file_stream(path.c_str(), OPJ_FALSE) : nullptr;
    ok = stream && opj_start_compress(codec, image, stream) && opj_encode(codec, stream) &&
         opj_end_compress(codec, stream);
    if (stream)
        opj_stream_destroy(stream);
    opj_destroy_codec(codec);
    opj_image_destroy(image);
    free(comment);
    if (!ok)
    {
        remove(path.c_str());
        return fail(stream ? DM_ERR_JPEG2000 : DM_ERR_WRITE, path + ": " + detail);
    }
    return DM_NOERROR;
}

// ---------------------------------------------------------------------------------------------
// Writing

static int writeImage(const std::string &path, MagickWand *wand, const FileFormat *ff)
{
    magickStart();
    if (path.empty() || !wand)
        return fail(DM_ERR_INVALID_ARGUMENT, "write: no file or image");
    std::string ext = lowerExtension(path);
    if ((ff && JP2_FILE == ff->type) || (!ff && isJpeg2000Extension(ext)))
        return writeJpeg2000(wand, path, ff);

    static const char *formats[] = { "JPEG", "TIFF", "PNG", "GIF", "BMP" };
    bool jpeg = ff ? JPEG_FILE == ff->type : isJpegExtension(ext);
    MagickWand *copy = jpeg ? flattenedCopy(wand) : CloneMagickWand(wand);
    if (!copy)
        return fail(DM_ERR_IMAGE_OPERATION, path);
    if (ff)
        MagickSetImageFormat(copy, formats[ff->type]);
    if (ff && jpeg && ff->jpegQuality > 0)
        MagickSetImageCompressionQuality(copy, (size_t)ff->jpegQuality);
    // An explicit prefix keeps the format of the format object, whatever the extension says.
    std::string target = ff ? std::string(formats[ff->type]) + ":" + path : path;
    MagickBooleanType written = MagickWriteImage(copy, target.c_str());
    std::string detail = written ? "" : wandError(copy);
    DestroyMagickWand(copy);
    if (!written)
        return fail(DM_ERR_WRITE, path + ": " + detail);
    return DM_NOERROR;
}

// ---------------------------------------------------------------------------------------------
// Entry points

DM_API void dmDestroyImage(void **image)
{
    if (image && *image)
    {
        DestroyMagickWand((MagickWand *)*image);
        *image = nullptr;
    }
}

DM_API void dmDestroyFileFormat(void **fileFormat)
{
    if (fileFormat && *fileFormat)
    {
        delete (FileFormat *)*fileFormat;
        *fileFormat = nullptr;
    }
}

DM_API int dmCreateFileFormatObject(void **fileFormat, uint32_t fileType)
{
    if (!fileFormat || fileType > JP2_FILE)
        return fail(DM_ERR_INVALID_ARGUMENT, "unknown file type");
    FileFormat *ff = new FileFormat();
    ff->type = fileType;
    ff->layers = 1;
    ff->reversible = 1;
    *fileFormat = ff;
    return DM_NOERROR;
}

DM_API void dmSetJPEGQuality(int quality, void *fileFormat)
{
    if (fileFormat && quality >= 5 && quality <= 100)
        ((FileFormat *)fileFormat)->jpegQuality = quality;
}

static FileFormat *jpeg2000Format(void *fileFormat)
{
    FileFormat *ff = (FileFormat *)fileFormat;
    return ff && JP2_FILE == ff->type ? ff : nullptr;
}

DM_API int dmSetJPEG2000Params(uint32_t levels, uint32_t layers, uint32_t tileWidth, uint32_t tileHeight,
                               int reversible, void *fileFormat)
{
    FileFormat *ff = jpeg2000Format(fileFormat);
    if (!ff || levels > 32)
        return fail(DM_ERR_INVALID_ARGUMENT, "JPEG 2000 parameters");
    ff->levels = levels;
    ff->layers = std::min<uint32_t>(std::max<uint32_t>(layers, 1), 100);
    ff->tileWidth = tileWidth;
    ff->tileHeight = tileHeight;
    ff->reversible = reversible ? 1 : 0;
    return DM_NOERROR;
}

DM_API int dmSetJPEG2000CompressionRatio(float ratio, void *fileFormat)
{
    FileFormat *ff = jpeg2000Format(fileFormat);
    if (!ff || !(ratio >= 0.0f))
        return fail(DM_ERR_INVALID_ARGUMENT, "JPEG 2000 compression ratio");
    ff->rateMode = 1;
    ff->rate = ratio;
    return DM_NOERROR;
}

DM_API int dmSetJPEG2000Quality(float quality, void *fileFormat)
{
    FileFormat *ff = jpeg2000Format(fileFormat);
    if (!ff || !(quality > 0.0f))
        return fail(DM_ERR_INVALID_ARGUMENT, "JPEG 2000 quality");
    ff->rateMode = 2;
    ff->rate = quality;
    return DM_NOERROR;
}

// The mangled name says char*, but the C# sends UTF-16.
DM_API int dmSetJPEG2000AdministrativeMetadata(const u16 *appName, const u16 *version, const u16 *srcArchive,
                                               void *fileFormat)
{
    FileFormat *ff = jpeg2000Format(fileFormat);
    if (!ff)
        return fail(DM_ERR_INVALID_ARGUMENT, "JPEG 2000 administrative metadata");
    ff->comment = "Created by " + toUtf8(appName) + " " + toUtf8(version) + " from " + toUtf8(srcArchive);
    return DM_NOERROR;
}

DM_API int dmReadFile(const u16 *src, void **outputImage)
{
    if (!src || !outputImage)
        return fail(DM_ERR_INVALID_ARGUMENT, "read: no file");
    MagickWand *wand = nullptr;
    int result = readImage(toPath(src), &wand);
    if (DM_NOERROR == result)
        *outputImage = wand;
    return result;
}

DM_API int dmWriteFile2(const u16 *dest, void *image)
{
    return writeImage(toPath(dest), (MagickWand *)image, nullptr);
}

DM_API int dmWriteFile3(const u16 *dest, void *image, void *fileFormat)
{
    return writeImage(toPath(dest), (MagickWand *)image, (FileFormat *)fileFormat);
}

// Crops the window x,y,w,h (a zero or overlong side runs to the image edge).
static int cropWindow(MagickWand *wand, uint32_t x, uint32_t y, uint32_t w, uint32_t h)
{
    size_t width = MagickGetImageWidth(wand);
    size_t height = MagickGetImageHeight(wand);
    if (x >= width || y >= height)
        return fail(DM_ERR_INVALID_ARGUMENT, "window outside the image");
    if (0 == w || x + (size_t)w > width)
        w = (uint32_t)(width - x);
    if (0 == h || y + (size_t)h > height)
        h = (uint32_t)(height - y);
    if (x == 0 && y == 0 && w == width && h == height)
        return DM_NOERROR;
    if (MagickFalse == MagickCropImage(wand, w, h, x, y))
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    MagickResetImagePage(wand, "0x0+0+0");
    return DM_NOERROR;
}

DM_API int dmExtractWindowPercentage(const u16 *src, void **outputImage, double percentage, uint32_t x, uint32_t y,
                                     uint32_t width, uint32_t height)
{
    if (!src || !outputImage || !(percentage > 0.0))
        return fail(DM_ERR_INVALID_ARGUMENT, "extract window");
    MagickWand *wand = nullptr;
    int result = readImage(toPath(src), &wand);
    if (DM_NOERROR != result)
        return result;
    result = cropWindow(wand, x, y, width, height);
    if (DM_NOERROR == result && percentage != 100.0)
    {
        size_t newWidth = std::max<size_t>(1, (size_t)llround(MagickGetImageWidth(wand) * percentage / 100.0));
        size_t newHeight = std::max<size_t>(1, (size_t)llround(MagickGetImageHeight(wand) * percentage / 100.0));
        if (MagickFalse == MagickResizeImage(wand, newWidth, newHeight, LanczosFilter, 1.0))
            result = fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    }
    if (DM_NOERROR != result)
    {
        DestroyMagickWand(wand);
        return result;
    }
    *outputImage = wand;
    return DM_NOERROR;
}

DM_API int dmExtractWindowTargetSize(const u16 *src, void **outputImage, uint32_t targetWidth, uint32_t targetHeight,
                                     uint32_t x, uint32_t y, uint32_t width, uint32_t height)
{
    if (!src || !outputImage)
        return fail(DM_ERR_INVALID_ARGUMENT, "extract window");
    MagickWand *wand = nullptr;
    int result = readImage(toPath(src), &wand);
    if (DM_NOERROR != result)
        return result;
    result = cropWindow(wand, x, y, width, height);
    if (DM_NOERROR == result && !fitWithin(wand, targetWidth, targetHeight, false))
        result = fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    if (DM_NOERROR != result)
    {
        DestroyMagickWand(wand);
        return result;
    }
    *outputImage = wand;
    return DM_NOERROR;
}

static std::string colorSpaceName(MagickWand *wand)
{
    switch (MagickGetImageColorspace(wand))
    {
    case GRAYColorspace:
    case Rec601LumaColorspace:
    case Rec709LumaColorspace:
        return "Grayscale";
    case RGBColorspace:
    case sRGBColorspace:
    case scRGBColorspace:
    case TransparentColorspace:
    case UndefinedColorspace:
        return "RGB";
    case CMYKColorspace:
        return "CMYK";
    case CMYColorspace:
        return "CMY";
    case YCbCrColorspace:
    case Rec601YCbCrColorspace:
    case Rec709YCbCrColorspace:
        return "YCbCr";
    case LabColorspace:
        return "Lab";
    default:
        return CommandOptionToMnemonic(MagickColorspaceOptions, MagickGetImageColorspace(wand));
    }
}

DM_API int dmImgGetFileInfo(const u16 *src, int32_t *height, int32_t *width, u16 *colorSpace, int32_t colorSpaceLength,
                            int32_t *xRes, int32_t *yRes, int32_t *resUnits, int32_t *bitsPerSample,
                            int32_t *samplesPerPixel)
{
    if (!src || !height || !width || !xRes || !yRes || !resUnits || !bitsPerSample || !samplesPerPixel)
        return fail(DM_ERR_INVALID_ARGUMENT, "file info");
    magickStart();
    std::string path = toPath(src);
    if (!fileExists(path))
        return fail(DM_ERR_FILE_NOT_FOUND, path);
    MagickWand *wand = NewMagickWand();
    std::string spec = path + "[0]";
    if (MagickFalse == MagickPingImage(wand, spec.c_str()))
    {
        std::string detail = wandError(wand);
        DestroyMagickWand(wand);
        return fail(DM_ERR_READ, path + ": " + detail);
    }
    MagickResetIterator(wand);
    MagickNextImage(wand);
    *height = (int32_t)MagickGetImageHeight(wand);
    *width = (int32_t)MagickGetImageWidth(wand);
    double xr = 0, yr = 0;
    MagickGetImageResolution(wand, &xr, &yr);
    ResolutionType units = MagickGetImageUnits(wand);
    if (PixelsPerInchResolution == units)
        *resUnits = DM_RESUNITS_INCH;
    else if (PixelsPerCentimeterResolution == units)
        *resUnits = DM_RESUNITS_CM;
    else
    {
        *resUnits = DM_RESUNITS_UNKNOWN;
        // A bare aspect ratio (JFIF 1:1) is not a resolution.
        if (xr <= 1.0 && yr <= 1.0)
            xr = yr = 0;
    }
    *xRes = (int32_t)llround(xr);
    *yRes = (int32_t)llround(yr);
    *bitsPerSample = (int32_t)MagickGetImageDepth(wand);
    std::string name = colorSpaceName(wand);
    int samples = name == "Grayscale" ? 1 : (name == "CMYK" ? 4 : 3);
    if (MagickGetImageAlphaChannel(wand))
        samples++;
    *samplesPerPixel = samples;
    if (colorSpace && colorSpaceLength > 0)
        putString(colorSpace, (uint32_t)colorSpaceLength, name);
    DestroyMagickWand(wand);
    return DM_NOERROR;
}

// ---------------------------------------------------------------------------------------------
// Embedded metadata as an XML fragment: <Name>value</Name>..., element names as the exe config's
// exif and iptc sections (standard tag names).

static std::string xmlEscape(const std::string &s)
{
    std::string out;
    for (char c : s)
    {
        switch (c)
        {
        case '&': out += "&amp;"; break;
        case '<': out += "&lt;"; break;
        case '>': out += "&gt;"; break;
        case '\0': break;
        default: out += c;
        }
    }
    return out;
}

static std::string trimmed(const std::string &s)
{
    size_t end = s.find_last_not_of(std::string(" \0", 2));
    return end == std::string::npos ? "" : s.substr(0, end + 1);
}

// Appends elements while they fit in the caller's buffer (len units, one kept for the NUL).
class XmlFragment
{
public:
    explicit XmlFragment(uint32_t len) : p_capacity(len > 0 ? len - 1 : 0), p_used(0) {}

    void add(const std::string &name, const std::string &value)
    {
        std::string element = "<" + name + ">" + xmlEscape(trimmed(value)) + "</" + name + ">";
        size_t units = toUtf16(element).size();
        if (p_used + units > p_capacity)
            return;
        p_used += units;
        p_text += element;
    }

    const std::string &text() const { return p_text; }

private:
    size_t p_capacity;
    size_t p_used;
    std::string p_text;
};

static const char *const ExifNames[] = {
    "ExifVersion", "FNumber", "ExposureTime", "ExposureProgram", "SpectralSensitivity", "ISOSpeedRatings", "OECF",
    "ShutterSpeedValue", "DateTimeOriginal", "DateTimeDigitized", "ApertureValue", "BrightnessValue",
    "ExposureBiasValue", "MaxApertureValue", "SubjectDistance", "MeteringMode", "LightSource", "Flash",
    "FocalLength", "SubjectArea", "FlashEnergy", "SpatialFrequencyResponse", "FocalPlaneXResolution",
    "FocalPlaneYResolution", "FocalPlaneResolutionUnit", "SubjectLocation", "ExposureIndex", "SensingMethod",
    "FileSource", "SceneType", "CFAPattern", "CustomRendered", "ExposureMode", "WhiteBalance", "DigitalZoomRatio",
    "FocalLengthIn35mmFilm", "SceneCaptureType", "GainControl", "Contrast", "Saturation", "Sharpness",
    "DeviceSettingDescription", "SubjectDistanceRange", "ImageUniqueID", "ComponentsConfiguration",
    "CompressedBitsPerPixel", "UserComment", "SubSecTime", "SubSecTimeOriginal", "SubSecTimeDigitized",
    "FlashpixVersion", "ColorSpace", "PixelXDimension", "PixelYDimension", "RelatedSoundFile", "DateTime",
    "ImageDescription", "Make", "Model", "Software", "Artist", "Copyright", "WhitePoint", "PrimaryChromaticities",
    "TransferFunction", "YCbCrCoefficients", "ReferenceBlackWhite", "StripOffsets", "RowsPerStrip",
    "StripByteCounts", "JPEGInterchangeFormat", "JPEGInterchangeFormatLength", "ImageWidth", "ImageLength",
    "BitsPerSample", "Compression", "PhotometricInterpretation", "Orientation", "SamplesPerPixel",
    "PlanarConfiguration", "YCbCrSubsampling", "YCbCrPositioning", "XResolution", "YResolution", "ResolutionUnit",
    "GPSVersionID", "GPSLatitudeRef", "GPSLatitude", "GPSLongitudeRef", "GPSLongitude", "GPSAltitudeRef",
    "GPSAltitude", "GPSTimeStamp", "GPSSatellites", "GPSStatus", "GPSMeasureMode", "GPSDOP", "GPSSpeedRef",
    "GPSSpeed", "GPSTrackRef", "GPSTrack", "GPSImgDirectionRef", "GPSImgDirection", "GPSMapDatum",
    "GPSDestLatitudeRef", "GPSDestLatitude", "GPSDestLongitudeRef", "GPSDestLongitude", "GPSDestBearingRef",
    "GPSDestBearing", "GPSDestDistanceRef", "GPSDestDistance", "GPSProcessingMethod", "GPSAreaInformation",
    "GPSDateStamp", "GPSDifferential", "InteroperabilityIndex"
};

// IPTC record 2 datasets, by number, under the element names the template reads.
struct IptcName
{
    uint16_t tag;
    const char *name;
};

static const IptcName IptcNames[] = {
    { 0, "RecordVersion" }, { 3, "ObjectTypeReference" }, { 4, "IntellectualGenre" }, { 5, "Title" },
    { 7, "EditStatus" }, { 8, "EditorialUpdate" }, { 10, "Urgency" }, { 12, "SubjectCode" }, { 15, "Category" },
    { 20, "SupplementalCategories" }, { 22, "FixtureIdentifier" }, { 25, "subject" }, { 26, "ContentLocationCode" },
    { 27, "ContentLocationName" }, { 30, "ReleaseDate" }, { 35, "ReleaseTime" }, { 37, "ExpirationDate" },
    { 38, "ExpirationTime" }, { 40, "Instructions" }, { 42, "ActionAdvised" }, { 45, "ReferenceService" },
    { 47, "ReferenceDate" }, { 50, "ReferenceNumber" }, { 55, "DateCreated" }, { 60, "TimeCreated" },
    { 62, "DigitalCreationDate" }, { 63, "DigitalCreationTime" }, { 65, "OriginatingProgram" },
    { 70, "ProgramVersion" }, { 75, "ObjectCycle" }, { 80, "ByLine" }, { 85, "ByLineTitle" }, { 90, "City" },
    { 92, "Location" }, { 95, "State" }, { 100, "CountryCode" }, { 101, "Country" },
    { 103, "TransmissionReference" }, { 105, "Headline" }, { 110, "Credit" }, { 115, "Source" },
    { 116, "CopyrightNotice" }, { 118, "ContactInfoDetails" }, { 120, "CaptionAbstract" },
    { 122, "CaptionWriter" }, { 125, "RasterizedCaption" }, { 130, "ImageType" }, { 131, "ImageOrientation" },
    { 135, "LanguageIdentifier" }
};

// exiv2 0.27 hands back an auto_ptr, 0.28 a unique_ptr.
typedef decltype(Exiv2::ImageFactory::open(std::string())) ImagePtr;

// Opens the file with exiv2. Returns DM_NOERROR, DM_NOT_CHANGED (a format exiv2 does not know,
// hence no metadata) or an error.
static int openMetadata(const u16 *src, ImagePtr &image)
{
    magickStart();
    std::string path = toPath(src);
    if (!fileExists(path))
        return fail(DM_ERR_FILE_NOT_FOUND, path);
    try
    {
        if (Exiv2::ImageType::none == Exiv2::ImageFactory::getType(path))
            return DM_NOT_CHANGED;
        image = Exiv2::ImageFactory::open(path);
        image->readMetadata();
    }
    catch (const std::exception &e)
    {
        return fail(DM_ERR_METADATA, path + ": " + e.what());
    }
    return DM_NOERROR;
}

DM_API int dmGetEXIFEmbeddedMetadata(const u16 *src, u16 *buffer, uint32_t length)
{
    if (!src || !buffer || 0 == length)
        return fail(DM_ERR_INVALID_ARGUMENT, "EXIF: no file or buffer");
    buffer[0] = 0;
    ImagePtr image;
    int result = openMetadata(src, image);
    if (DM_NOERROR != result)
        return result;
    static const std::set<std::string> names(std::begin(ExifNames), std::end(ExifNames));
    XmlFragment xml(length);
    try
    {
        Exiv2::ExifData &exif = image->exifData();
        for (Exiv2::ExifData::const_iterator md = exif.begin(); md != exif.end(); ++md)
        {
            std::string group = md->groupName();
            std::string name = md->tagName();
            bool wanted = group == "Image" || group == "Photo" || group == "GPSInfo" || group == "Iop" ||
                          (group == "Thumbnail" && name.compare(0, 21, "JPEGInterchangeFormat") == 0);
            if (!wanted || 0 == names.count(name))
                continue;
            std::string value;
            if (name == "UserComment")
                value = static_cast<const Exiv2::CommentValue &>(md->value()).comment();
            else
                value = md->print(&exif);
            if (value.size() > 1024)
                continue;
            xml.add(name, value);
        }
    }
    catch (const std::exception &e)
    {
        return fail(DM_ERR_METADATA, e.what());
    }
    putString(buffer, length, xml.text());
    return DM_NOERROR;
}

DM_API int dmGetIPTCEmbeddedMetadata(const u16 *src, u16 *buffer, uint32_t length)
{
    if (!src || !buffer || 0 == length)
        return fail(DM_ERR_INVALID_ARGUMENT, "IPTC: no file or buffer");
    buffer[0] = 0;
    ImagePtr image;
    int result = openMetadata(src, image);
    if (DM_NOERROR != result)
        return result;
    XmlFragment xml(length);
    try
    {
        Exiv2::IptcData &iptc = image->iptcData();
        for (Exiv2::IptcData::const_iterator md = iptc.begin(); md != iptc.end(); ++md)
        {
            if (Exiv2::IptcDataSets::application2 != md->record())
                continue;
            for (const IptcName &entry : IptcNames)
                if (entry.tag == md->tag())
                    xml.add(entry.name, md->toString());
        }
    }
    catch (const std::exception &e)
    {
        return fail(DM_ERR_METADATA, e.what());
    }
    putString(buffer, length, xml.text());
    return DM_NOERROR;
}

DM_API int dmImgGetJPEG2000Info(const u16 *src, int32_t *tileHeight, int32_t *tileWidth, int32_t *precinctHeight,
                                int32_t *precinctWidth, int32_t *resolutionLevels, int32_t *qualityLayers,
                                u16 *progressionOrder, int32_t progressionOrderLength)
{
    if (!src || !tileHeight || !tileWidth || !precinctHeight || !precinctWidth || !resolutionLevels || !qualityLayers)
        return fail(DM_ERR_INVALID_ARGUMENT, "JPEG 2000 info");
    std::string path = toPath(src);
    FILE *file = fopen(path.c_str(), "rb");
    if (!file)
        return fail(DM_ERR_FILE_NOT_FOUND, path);
    unsigned char magic[12] = { 0 };
    size_t got = fread(magic, 1, sizeof magic, file);
    fclose(file);
    static const unsigned char jp2Magic[12] = { 0, 0, 0, 0x0C, 'j', 'P', ' ', ' ', 0x0D, 0x0A, 0x87, 0x0A };
    static const unsigned char j2kMagic[4] = { 0xFF, 0x4F, 0xFF, 0x51 };
    OPJ_CODEC_FORMAT format;
    if (got == 12 && 0 == memcmp(magic, jp2Magic, 12))
        format = OPJ_CODEC_JP2;
    else if (got >= 4 && 0 == memcmp(magic, j2kMagic, 4))
        format = OPJ_CODEC_J2K;
    else
        return fail(DM_ERR_UNSUPPORTED_FORMAT, path + ": not a JPEG 2000 file");

    opj_codec_t *codec = opj_create_decompress(format);
    std::string detail;
    opj_set_error_handler(codec, opjError, &detail);
    opj_set_warning_handler(codec, opjQuiet, nullptr);
    opj_set_info_handler(codec, opjQuiet, nullptr);
    opj_dparameters_t params;
    opj_set_default_decoder_parameters(&params);
    opj_stream_t *stream = opj_stream_create_default_file_stream(path.c_str(), OPJ_TRUE);
    opj_image_t *image = nullptr;
    bool ok = stream && opj_setup_decoder(codec, &params) && opj_read_header(stream, codec, &image);
    opj_codestream_info_v2_t *info = ok ? opj_get_cstr_info(codec) : nullptr;
    if (info && info->m_default_tile_info.tccp_info)
    {
        const opj_tccp_info_t &tccp = info->m_default_tile_info.tccp_info[0];
        OPJ_UINT32 top = tccp.numresolutions > 0 ? tccp.numresolutions - 1 : 0;
        *tileWidth = (int32_t)info->tdx;
        *tileHeight = (int32_t)info->tdy;
        // Without precinct partition (Scod bit 0) the precincts are 2^15, the standard's default.
        bool partitioned = 0 != (tccp.csty & 0x01);
        *precinctWidth = (int32_t)(1u << (partitioned ? tccp.prcw[top] : 15));
        *precinctHeight = (int32_t)(1u << (partitioned ? tccp.prch[top] : 15));
        *resolutionLevels = (int32_t)top;
        *qualityLayers = (int32_t)info->m_default_tile_info.numlayers;
        static const char *orders[] = { "LRCP", "RLCP", "RPCL", "PCRL", "CPRL" };
        int prg = (int)info->m_default_tile_info.prg;
        if (progressionOrder && progressionOrderLength > 0)
            putString(progressionOrder, (uint32_t)progressionOrderLength, prg >= 0 && prg < 5 ? orders[prg] : "");
    }
    else
        ok = false;
    if (info)
        opj_destroy_cstr_info(&info);
    if (image)
        opj_image_destroy(image);
    if (stream)
        opj_stream_destroy(stream);
    opj_destroy_codec(codec);
    if (!ok)
        return fail(DM_ERR_JPEG2000, path + ": " + detail);
    return DM_NOERROR;
}

// ---------------------------------------------------------------------------------------------
// In-memory image operations (void** handles; the image may be replaced)

static MagickWand *handle(void **image)
{
    return image && *image ? (MagickWand *)*image : nullptr;
}

DM_API int dmImgScale(void **image, uint32_t width, uint32_t height)
{
    MagickWand *wand = handle(image);
    if (!wand || (0 == width && 0 == height))
        return fail(DM_ERR_INVALID_ARGUMENT, "scale");
    if (!fitWithin(wand, width, height, false))
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    return DM_NOERROR;
}

DM_API int dmImgScalePercentage(void **image, double percentage)
{
    MagickWand *wand = handle(image);
    if (!wand || !(percentage > 0.0))
        return fail(DM_ERR_INVALID_ARGUMENT, "scale by percentage");
    size_t newWidth = std::max<size_t>(1, (size_t)llround(MagickGetImageWidth(wand) * percentage / 100.0));
    size_t newHeight = std::max<size_t>(1, (size_t)llround(MagickGetImageHeight(wand) * percentage / 100.0));
    if (MagickFalse == MagickResizeImage(wand, newWidth, newHeight, LanczosFilter, 1.0))
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    return DM_NOERROR;
}

// Scales a JPEG, TIFF or GIF down so that it has targetResolution pixels per inch. Returns -1
// (left alone) for other formats, an unknown resolution, or one already at or below the target.
DM_API int dmImgScaleResolution(void **image, uint32_t targetResolution)
{
    MagickWand *wand = handle(image);
    if (!wand)
        return fail(DM_ERR_INVALID_ARGUMENT, "scale resolution");
    char *format = MagickGetImageFormat(wand);
    std::string name = format ? format : "";
    if (format)
        MagickRelinquishMemory(format);
    if (name != "JPEG" && name != "TIFF" && name != "GIF")
        return DM_NOT_CHANGED;
    double xr = 0, yr = 0;
    MagickGetImageResolution(wand, &xr, &yr);
    ResolutionType units = MagickGetImageUnits(wand);
    if (PixelsPerCentimeterResolution == units)
        xr *= 2.54;
    else if (PixelsPerInchResolution != units)
        return DM_NOT_CHANGED;
    if (0 == targetResolution || xr <= targetResolution)
        return DM_NOT_CHANGED;
    double scale = targetResolution / xr;
    size_t newWidth = std::max<size_t>(1, (size_t)llround(MagickGetImageWidth(wand) * scale));
    size_t newHeight = std::max<size_t>(1, (size_t)llround(MagickGetImageHeight(wand) * scale));
    if (MagickFalse == MagickResizeImage(wand, newWidth, newHeight, LanczosFilter, 1.0))
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    MagickSetImageUnits(wand, PixelsPerInchResolution);
    MagickSetImageResolution(wand, targetResolution, targetResolution);
    return DM_NOERROR;
}

DM_API int dmImgSetResolution(void **image, int32_t resolution, int32_t units)
{
    MagickWand *wand = handle(image);
    if (!wand || resolution < 0)
        return fail(DM_ERR_INVALID_ARGUMENT, "set resolution");
    ResolutionType type = DM_RESUNITS_INCH == units ? PixelsPerInchResolution
                          : DM_RESUNITS_CM == units ? PixelsPerCentimeterResolution : UndefinedResolution;
    MagickSetImageUnits(wand, type);
    MagickSetImageResolution(wand, resolution, resolution);
    return DM_NOERROR;
}

DM_API int dmImgRotate(void **image, int32_t angle)
{
    MagickWand *wand = handle(image);
    if (!wand)
        return fail(DM_ERR_INVALID_ARGUMENT, "rotate");
    PixelWand *background = NewPixelWand();
    PixelSetColor(background, "white");
    MagickBooleanType done = MagickRotateImage(wand, background, angle);
    DestroyPixelWand(background);
    if (MagickFalse == done)
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    MagickResetImagePage(wand, "0x0+0+0");
    return DM_NOERROR;
}

DM_API int dmImgFlipVertical(void **image)
{
    MagickWand *wand = handle(image);
    if (!wand)
        return fail(DM_ERR_INVALID_ARGUMENT, "flip");
    if (MagickFalse == MagickFlipImage(wand))
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    return DM_NOERROR;
}

DM_API int dmImgFlipHorizontal(void **image)
{
    MagickWand *wand = handle(image);
    if (!wand)
        return fail(DM_ERR_INVALID_ARGUMENT, "flop");
    if (MagickFalse == MagickFlopImage(wand))
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    return DM_NOERROR;
}

// Blends a greyscale mark into the middle of the image (shrunk to fit if larger): the mark's
// light parts lighten and its dark parts darken the image by opacity percent; a negative opacity
// works the other way round (ImageMagick's "-watermark", the Modulate composite).
DM_API int dmImgWatermark(void **image, void *watermark, int32_t opacity)
{
    MagickWand *wand = handle(image);
    if (!wand || !watermark || opacity < -100 || opacity > 100)
        return fail(DM_ERR_INVALID_ARGUMENT, "watermark");
    if (0 == opacity)
        return DM_NOERROR;
    MagickWand *mark = CloneMagickWand((MagickWand *)watermark);
    size_t width = MagickGetImageWidth(wand);
    size_t height = MagickGetImageHeight(wand);
    fitWithin(mark, width, height, false);
    char args[32];
    snprintf(args, sizeof args, "%d", opacity);
    MagickSetImageArtifact(wand, "compose:args", args);
    MagickSetImageArtifact(mark, "compose:args", args);
    MagickBooleanType done = MagickCompositeImage(wand, mark, ModulateCompositeOp,
                                                  (ssize_t)(width - MagickGetImageWidth(mark)) / 2,
                                                  (ssize_t)(height - MagickGetImageHeight(mark)) / 2);
    MagickDeleteImageArtifact(wand, "compose:args");
    DestroyMagickWand(mark);
    if (MagickFalse == done)
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    return DM_NOERROR;
}

// Lays the brand (its transparent parts letting the image through) in the bottom right corner,
// shrunk to fit if larger than the image.
DM_API int dmImgBrand(void **image, void *brand, int32_t smooth, int32_t fuzzy)
{
    (void)smooth;
    (void)fuzzy;
    MagickWand *wand = handle(image);
    if (!wand || !brand)
        return fail(DM_ERR_INVALID_ARGUMENT, "brand");
    MagickWand *mark = CloneMagickWand((MagickWand *)brand);
    size_t width = MagickGetImageWidth(wand);
    size_t height = MagickGetImageHeight(wand);
    fitWithin(mark, width, height, false);
    MagickBooleanType done = MagickCompositeImage(wand, mark, OverCompositeOp,
                                                  (ssize_t)(width - MagickGetImageWidth(mark)),
                                                  (ssize_t)(height - MagickGetImageHeight(mark)));
    DestroyMagickWand(mark);
    if (MagickFalse == done)
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    return DM_NOERROR;
}

// Makes the background (the colour of the top left pixel, within 5%) transparent.
DM_API int dmImgCreateTransparentBrand(void **image)
{
    MagickWand *wand = handle(image);
    if (!wand)
        return fail(DM_ERR_INVALID_ARGUMENT, "transparent brand");
    PixelWand *background = NewPixelWand();
    MagickGetImagePixelColor(wand, 0, 0, background);
    MagickSetImageAlphaChannel(wand, SetAlphaChannel);
    MagickBooleanType done = MagickTransparentPaintImage(wand, background, 0.0, 0.05 * QuantumRange, MagickFalse);
    DestroyPixelWand(background);
    if (MagickFalse == done)
        return fail(DM_ERR_IMAGE_OPERATION, wandError(wand));
    MagickSetImageFormat(wand, "PNG");
    return DM_NOERROR;
}

// The band image carries this comment when it is to be stretched across the image's width.
static const char *FitComment = "dmImageLib20 band: fit to width";

// A band of text: its width is that of the text plus a margin, its height the given one (or the
// text's when 0). Colours are .NET ARGB values.
DM_API int dmImgCreateBand(void **outputImage, const u16 *message, int32_t backgroundArgb, uint32_t bandHeight,
                           const u16 *fontName, uint32_t fontSize, int32_t fontArgb, int32_t bold, int32_t italic,
                           int32_t fitToWidth, int32_t underline, int32_t strike)
{
    if (!outputImage || !message || bandHeight > 256)
        return fail(DM_ERR_INVALID_ARGUMENT, "band");
    magickStart();
    std::string text = toUtf8(message);
    DrawingWand *draw = NewDrawingWand();
    PixelWand *foreground = NewPixelWand();
    PixelWand *background = NewPixelWand();
    setArgb(foreground, (uint32_t)fontArgb);
    setArgb(background, (uint32_t)backgroundArgb);
    DrawSetFillColor(draw, foreground);
    std::string family = toUtf8(fontName);
    if (!family.empty())
        DrawSetFontFamily(draw, family.c_str());
    DrawSetFontSize(draw, fontSize > 0 ? fontSize : 12);
    DrawSetFontWeight(draw, bold ? 700 : 400);
    DrawSetFontStyle(draw, italic ? ItalicStyle : NormalStyle);
    DrawSetTextDecoration(draw, underline ? UnderlineDecoration : strike ? LineThroughDecoration : NoDecoration);
    DrawSetTextAntialias(draw, MagickTrue);
    DrawSetTextEncoding(draw, "UTF-8");

    MagickWand *wand = NewMagickWand();
    MagickNewImage(wand, 1, 1, background);
    double *metrics = MagickQueryFontMetrics(wand, draw, text.empty() ? " " : text.c_str());
    int result = DM_NOERROR;
    if (!metrics)
        result = fail(DM_ERR_IMAGE_OPERATION, "band: " + wandError(wand));
    else
    {
        size_t margin = (size_t)std::max(2.0, metrics[5] / 4);
        size_t width = (size_t)ceil(metrics[4]) + 2 * margin;
        size_t height = bandHeight > 0 ? bandHeight : (size_t)ceil(metrics[5]) + margin;
        MagickRelinquishMemory(metrics);
        ClearMagickWand(wand);
        MagickNewImage(wand, width, height, background);
        MagickSetImageFormat(wand, "PNG");
        DrawSetGravity(draw, CenterGravity);
        if (!text.empty() && MagickFalse == MagickAnnotateImage(wand, draw, 0, 0, 0, text.c_str()))
            result = fail(DM_ERR_IMAGE_OPERATION, "band: " + wandError(wand));
        if (fitToWidth)
            MagickSetImageProperty(wand, "comment", FitComment);
    }
    DestroyPixelWand(foreground);
    DestroyPixelWand(background);
    DestroyDrawingWand(draw);
    if (DM_NOERROR != result)
    {
        DestroyMagickWand(wand);
        return result;
    }
    *outputImage = wand;
    return DM_NOERROR;
}

// Adds a strip of the background colour (0x00RRGGBB) under the image, as wide as the image, with
// the band in its middle (shrunk if wider than the image, enlarged if made to fit).
DM_API int dmImgApplyBand(void **image, void *band, uint32_t backgroundRgb)
{
    MagickWand *wand = handle(image);
    if (!wand || !band)
        return fail(DM_ERR_INVALID_ARGUMENT, "apply band");
    MagickWand *strip = CloneMagickWand((MagickWand *)band);
    size_t width = MagickGetImageWidth(wand);
    char *comment = MagickGetImageProperty(strip, "comment");
    bool fit = comment && 0 == strcmp(comment, FitComment);
    if (comment)
        MagickRelinquishMemory(comment);
    // Made to fit, the band grows towards the image's width, but no taller than 256 or a quarter
    // of the image (whichever is smaller, unless the band already is taller).
    size_t maxHeight = MagickGetImageHeight(strip);
    if (fit)
        maxHeight = std::max(maxHeight, std::min<size_t>(256, MagickGetImageHeight(wand) / 4));
    fitWithin(strip, width, maxHeight, fit);
    size_t bandWidth = MagickGetImageWidth(strip);
    size_t bandHeight = MagickGetImageHeight(strip);

    PixelWand *background = NewPixelWand();
    setArgb(background, 0xFF000000u | backgroundRgb);
    MagickWand *result = CloneMagickWand(wand);
    MagickSetImageBackgroundColor(result, background);
    MagickSetImageGravity(result, NorthGravity);
    // Extend the canvas downwards by the band's height, then lay the band in the new strip.
    MagickBooleanType done = MagickExtentImage(result, width, MagickGetImageHeight(wand) + bandHeight, 0, 0);
    if (done)
        done = MagickCompositeImage(result, strip, OverCompositeOp, (ssize_t)(width - bandWidth) / 2,
                                    (ssize_t)MagickGetImageHeight(wand));
    DestroyPixelWand(background);
    DestroyMagickWand(strip);
    if (MagickFalse == done)
    {
        std::string detail = wandError(result);
        DestroyMagickWand(result);
        return fail(DM_ERR_IMAGE_OPERATION, detail);
    }
    swapImage(image, result);
    return DM_NOERROR;
}

DM_API int dmGenerateIcon(const u16 *src, const u16 *dest)
{
    if (!src || !dest || 0 == dest[0])
        return fail(DM_ERR_INVALID_ARGUMENT, "icon: no file");
    MagickWand *wand = nullptr;
    int result = readImage(toPath(src), &wand);
    if (DM_NOERROR != result)
        return result;
    size_t width = MagickGetImageWidth(wand);
    size_t height = MagickGetImageHeight(wand);
    if (width > IconSize || height > IconSize)
    {
        double scale = std::min((double)IconSize / width, (double)IconSize / height);
        MagickThumbnailImage(wand, std::max<size_t>(1, (size_t)llround(width * scale)),
                             std::max<size_t>(1, (size_t)llround(height * scale)));
    }
    result = writeImage(toPath(dest), wand, nullptr);
    DestroyMagickWand(wand);
    return result;
}

// ---------------------------------------------------------------------------------------------
// Error text and logging

DM_API int dmImgGetError(int32_t code, u16 *buffer, uint32_t length)
{
    const char *text;
    switch (code)
    {
    case DM_NOT_CHANGED: text = "The image was left unchanged"; break;
    case DM_NOERROR: text = "No error"; break;
    case DM_ERR_INVALID_ARGUMENT: text = "Invalid argument passed to the image library"; break;
    case DM_ERR_FILE_NOT_FOUND: text = "The image file was not found"; break;
    case DM_ERR_READ: text = "Unable to read the image file"; break;
    case DM_ERR_WRITE: text = "Unable to write the image file"; break;
    case DM_ERR_UNSUPPORTED_FORMAT: text = "Unsupported image file format"; break;
    case DM_ERR_OUT_OF_MEMORY: text = "Not enough memory for the image"; break;
    case DM_ERR_IMAGE_OPERATION: text = "The image operation failed"; break;
    case DM_ERR_JPEG2000: text = "JPEG 2000 coding failed"; break;
    case DM_ERR_METADATA: text = "Unable to read the embedded metadata"; break;
    case DM_ERR_LOGGING: text = "Unable to start the image library log"; break;
    default: text = nullptr;
    }
    std::string message = text ? text : "Unknown image library error " + std::to_string(code);
    if (code == t_lastCode && !t_lastDetail.empty())
        message += " (" + t_lastDetail + ")";
    putString(buffer, length, message);
    return DM_NOERROR;
}

DM_API int dmStartErrorLogging(const u16 *directory)
{
    std::string path = toPath(directory);
    if (path.empty())
        return DM_ERR_INVALID_ARGUMENT;
    if (path.back() != '/')
        path += '/';
    path += "dmImageLib20.log";
    std::lock_guard<std::mutex> guard(g_logMutex);
    if (g_log)
        fclose(g_log);
    g_log = fopen(path.c_str(), "a");
    return g_log ? DM_NOERROR : DM_ERR_LOGGING;
}

DM_API void dmStopErrorLogging(void)
{
    std::lock_guard<std::mutex> guard(g_logMutex);
    if (g_log)
        fclose(g_log);
    g_log = nullptr;
}
