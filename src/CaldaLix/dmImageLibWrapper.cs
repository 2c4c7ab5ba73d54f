/*
 * Exposes a native imaging library to managed code as static methods that read, transform, inspect
 * and write image files, and that configure output file formats. Most methods follow one path:
 * check the arguments, take the shared lock, get a native image handle from dmReadFile, run one or
 * more dmImg* operations on it, write it with dmWriteFile and free it with dmDestroyImage. Any
 * non-success return code becomes an ImageLibraryException. StartLogging, StopLogging,
 * CreateFileFormat, DestroyFileFormat, DestroyImage and the final release in GetJpegForPdfCreation
 * call the library without the lock. Handles returned by ReadFile, ExtractWindow and
 * CreateFileFormat belong to the caller, who frees them with DestroyImage or DestroyFileFormat.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SOLRINOR.Localization;
using SOLRINOR.Resources;

namespace CaldaLix
{
    /// <summary>
    /// Every member is static and they share one lock, one trace switch and one logging flag, so
    /// instances of the class carry no state of their own.
    /// </summary>
    public class dmImageLibWrapper
    {
        #region Public Enumerations
        /// <summary>
        /// Each value equals a native resolution-unit constant. SetResolution can therefore cast
        /// the enum straight to int for dmImgSetResolution, and GetFileInfo maps native codes back
        /// by comparing them with the same constants. The converter attribute controls how values
        /// are turned into text and parsed back through the TypeDescriptor system.
        /// </summary>
        [TypeConverter(typeof(LocalizedEnumConverter))]
        public enum ResolutionUnit
        {
            Unknown = dmConstants.DM_RESUNITS_UNKNOWN,
            InchesPerPixel = dmConstants.DM_RESUNITS_INCH,
            CentimetersPerPixel = dmConstants.DM_RESUNITS_CM
        }

        // Corresponds to enum in imgLibraryWrapperClass.h
        public enum FileTypeEnum
        {
            /// <summary>
            /// The numbers are explicit because they cross into native code as raw integers through
            /// CreateFileFormat. For example, (uint)FileTypeEnum.PNG_FILE sends 2. Renumbering a
            /// member would change which format the native side creates.
            /// </summary>
            JPEG_FILE = 0,
            TIFF_FILE = 1,
            PNG_FILE = 2,
            GIF_FILE = 3,
            BMP_FILE = 4,
            JP2_FILE = 5
        }
        #endregion

        /// <summary>
        /// Upper limit on band text, checked by CreateBand: a 512-character message is accepted and
        /// 513 characters throw ArgumentOutOfRangeException.
        /// </summary>
        public const int MaximumBandMessageLength = 512;
        /// <summary>
        /// Upper limit on band height, checked by CreateBand: 256 passes and 257 throws. The height
        /// is unsigned, so it has no lower check.
        /// </summary>
        public const UInt32 MaximumBandHeight = 256;

        /// <summary>
        /// Lock shared by the wrapper methods that call into the native library. Native calls made
        /// while holding it never overlap one another across threads, so any new method that
        /// touches native handles should take it as well.
        /// </summary>
        private static object p_syncObject = new object();
        /// <summary>
        /// The switch is configured under the name tsImageLibrary. Its level gates the managed
        /// Trace messages at Verbose and Info. It also decides whether StartLogging tries native
        /// error logging at all, which needs Error level or more verbose.
        /// </summary>
        private static TraceSwitch tsImageLibrary = new TraceSwitch("tsImageLibrary", "Trace switch for image library");
        /// <summary>
        /// Set to true only after dmStartErrorLogging returns success in StartLogging. StopLogging
        /// reads it so that the native stop runs only after a successful start. It is read and
        /// written without the lock.
        /// </summary>
        private static bool isLogging = false;

        #region dll interfaces

        //DM_DLLAPI void dmGetVersion(TCHAR *szVersionInfo, int bufferSize);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmGetVersion@@YAXPADH@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern void dmGetVersion(String versionInfo, int bufferSize);

        //DM_DLLAPI void dmDestroyImage(void **imageToDestroy);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmDestroyImage@@YAXAAPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern void dmDestroyImage(ref IntPtr imageToDestroy);

        //DM_DLLAPI void dmDestroyFileFormat(void **fileFormat);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmDestroyFileFormat@@YAXAAPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern void dmDestroyFileFormat(ref IntPtr fileFormat);

        //DM_DLLAPI int dmImgToRGB(void **inOutImage);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgToRGB@@YAHAAPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgToRGB(IntPtr inOutImage);

        //DM_DLLAPI int dmCreateFileFormatObject(void **fileFormatObject, UINT fileType);

        [DllImport("dmImageLib20.dll", EntryPoint = "?dmCreateFileFormatObject@@YAHAAPAXI@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmCreateFileFormatObject(ref IntPtr fileFormatObject, uint fileType);

        /// <summary>
        /// Public so callers can turn a native return code into text. The caller supplies a
        /// StringBuilder and passes its capacity as uiBufLen so the native side knows how much it
        /// may write.
        /// </summary>
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgGetError@@YAHHPA_WI@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int dmImgGetError(int iErrorCode, StringBuilder szBuffer, uint uiBufLen);

        /// <summary>
        /// Takes the directory that native error logs go to; StartLogging passes the configured
        /// ImageLibraryLogLocation here and checks the result against DM_NOERROR.
        /// </summary>
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmStartErrorLogging@@YAHPA_W@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int dmStartErrorLogging(String dir);

        /// <summary>
        /// Takes no arguments and returns nothing, so StopLogging has no result to check.
        /// </summary>
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmStopErrorLogging@@YAXXZ", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void dmStopErrorLogging();

        //int dmImgGetFileInfo(void *inputImage, int &Height, int &Width, TCHAR *szColorSpace,	int &XRes, int &YRes, int &iResUnits, int &pbitsPerSample)
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgGetFileInfo@@YAHPAXPAH1PADI11111@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgGetFileInfo(
                                        IntPtr inputImage,
                                        ref int iHeight,
                                        ref int iWidth,
                                        StringBuilder szColorSpace,
                                        ref int iXRes,
                                        ref int iYRes,
                                        ref int iResUnits,
                                        ref int iBitsPerSample,
                                        ref int iSamplesPerPixel);

        /// <summary>
        /// Path-based overload used by GetFileInfo. Unlike the handle-based overload above, it also
        /// takes the colour-space buffer's length, which the caller sets to the StringBuilder's
        /// capacity.
        /// </summary>
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgGetFileInfo@@YAHPA_WPAH10H11111@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgGetFileInfo(
                                        string src,
                                        ref int iHeight,
                                        ref int iWidth,
                                        StringBuilder szColorSpace,
                                        int colorSpaceBufferSize,
                                        ref int iXRes,
                                        ref int iYRes,
                                        ref int iResUnits,
                                        ref int iBitsPerSample,
                                        ref int iSamplesPerPixel);

        /// <summary>
        /// Fills szBuffer with the file's EXIF text, up to uiBufLen characters; GetEXIFMetadata
        /// passes a 4096-character buffer and the same 4096 as its length.
        /// </summary>
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmGetEXIFEmbeddedMetadata@@YAHPA_W0I@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmGetEXIFEmbeddedMetadata(
                                        string src,
                                        StringBuilder szBuffer,
                                        uint uiBufLen);

        /// <summary>
        /// Works like the EXIF import over IPTC data; GetIptcMetadata uses the same 4096-character
        /// buffer and length.
        /// </summary>
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmGetIPTCEmbeddedMetadata@@YAHPA_W0I@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmGetIPTCEmbeddedMetadata(
                                        string src,
                                        StringBuilder szBuffer,
                                        uint uiBufLen);

        //	DM_DLLAPI int dmImgGetJPEG2000Info(TCHAR *src, int *tileHeight, int  *tileWidth, int *precinctHeight, int *precinctWidth, int *resolutionLevels, int *qualityLayers, TCHAR *progressionOrder);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgGetJPEG2000Info@@YAHPA_WPAH111110H@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgGetJPEG2000Info(string src,
                                                        ref int tileHeight,
                                                        ref int tileWidth,
                                                        ref int precinctHeight,
                                                        ref int precinctWidth,
                                                        ref int resolutionLevels,
                                                        ref int qualityLayers,
                                                        StringBuilder progressionOrder,
                                                        int progressionOrderBufferLength);


        //	DM_DLLAPI int dmExtractWindowPercentage(TCHAR *src, void **outputImage, double dPercentage, UINT uiX, UINT uiY, UINT uiTempWidth, UINT uiTempHeight)
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmExtractWindowPercentage@@YAHPA_WAAPAXNIIII@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmExtractWindowPercentage(
                                        string src,
                                        out IntPtr outputImage,
                                        double dPercentage,
                                        uint uiX,
                                        uint uiY,
                                        uint uiTempWidth,
                                        uint uiTempHeight);

        //DM_DLLAPI int dmExtractWindowTargetSize(UINT targetWidth, UINT targetHeight, TCHAR *src, void **outputImage, UINT uiX, UINT uiY, UINT uiTempWidth, UINT uiTempHeight)
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmExtractWindowTargetSize@@YAHPA_WAAPAXIIIIII@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmExtractWindowTargetSize(
                                        string src,
                                        out IntPtr outputImage,
                                        uint targetWidth,
                                        uint targetHeight,
                                        uint uiX,
                                        uint uiY,
                                        uint uiTempWidth,
                                        uint uiTempHeight);

        //DM_DLLAPI int dmReadFile(TCHAR *src, void **outputImage)
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmReadFile@@YAHPA_WAAPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmReadFile(string src, out IntPtr outputImage);

        //DM_DLLAPI int dmWriteFile(TCHAR* dest, void* inputImage);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmWriteFile@@YAHPA_WPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmWriteFile(string dest, IntPtr inputImage);

        //	DM_DLLAPI int dmWriteFile(TCHAR* dest, void* inputImage, void *fileFormatObject);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmWriteFile@@YAHPA_WPAX1@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmWriteFile(string dest, IntPtr inputImage, IntPtr fileFormatObject);

        // Used to set the JPEG quality value
        //	DM_DLLAPI void dmSetJPEGQuality(int iQuality, void *fileFormat)
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmSetJPEGQuality@@YAXHPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern void dmSetJPEGQuality(int iQuality, IntPtr fileFormat);

        //	DM_DLLAPI int dmSetJPEG2000Params(UINT transformLvls, UINT qLayers, UINT tileWidth, UINT tileHeight, int iLossy, void *fileFormatObject)
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmSetJPEG2000Params@@YAHIIIIHPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmSetJPEG2000Params(uint uiTransformLvls,
                                                        uint uiQLayers,
                                                        uint uiTileWidth,
                                                        uint uiTileHeight,
                                                        int iLossy,
                                                        IntPtr fileFormatObject);

        // DM_DLLAPI int dmSetJPEG2000Quality(float fRatio, void *fileFormatObject);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmSetJPEG2000Quality@@YAHMPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmSetJPEG2000Quality(float fRatio,
                                                        IntPtr fileFormatObject);

        //DM_DLLAPI int dmSetJPEG2000CompressionRatio(float fRatio, void *fileFormatObject);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmSetJPEG2000CompressionRatio@@YAHMPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmSetJPEG2000CompressionRatio(float fRatio,
                                                                 IntPtr fileFormatObject);


        //DM_DLLAPI int dmSetJPEG2000AdministrativeMetadata(TCHAR *szAppName, TCHAR *szVersion, TCHAR *szSrcArchive, void *fileFormatObject);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmSetJPEG2000AdministrativeMetadata@@YAHPAD00PAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmSetJPEG2000AdministrativeMetadata(
                                        string szAppName,
                                        string szVersion,
                                        string szSrcArchive,
                                        IntPtr fileFormatObject);

        //DM_DLLAPI int dmImgWatermark(void** inputImage, void * watermarkImage, int /* 0-100 */ iOpacity);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgWatermark@@YAHAAPAXPAXH@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgWatermark(ref IntPtr inputImage,
                                                        IntPtr watermarkImage,
                                                        int /* 0-100 */ iOpacity);

        //DM_DLLAPI int dmImgApplyBand(void **inputImage, void *bandToApply, UINT iBackgroundColor);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgApplyBand@@YAHAAPAXPAXI@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgApplyBand(ref IntPtr inputImage,
                                                        IntPtr bandToApply,
                                                        UInt32 iBackgroundColor);

        //DM_DLLAPI int dmImgCreateBand(void** outputImage, TCHAR *szMsg, int iColor, UINT uiBandHeight, TCHAR *szFontFace , UINT iFontSize, int lFontColor, int* pbBold, int* pbItalics, int* pbFitToWindowWidth, int* pbUnderline, int* pbStrike);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgCreateBand@@YAHAAPAXPA_WHI1IHHHHHH@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgCreateBand(
                                        ref IntPtr outputImage,
                                        string szMsg,
                                        int iColor,
                                        uint uiBandHeight,
                                        string FontName,
                                        uint FontSize,
                                        int lFontColor,
                                        int bBold,
                                        int bItalics,
                                        int bAutofit,
                                        int bUnderline,
                                        int bStrike);

        //DM_DLLAPI int dmImgBrand(void **inputImage, void *brandImage, int iSmooth, int iFuzzy);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgBrand@@YAHAAPAXPAXHH@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgBrand(ref IntPtr inputImage,
                                                IntPtr brandImage,
                                                int iSmooth,
                                                int iFuzzy);

        //DM_DLLAPI int dmImgCreateTransparentBrand(void** inputImage);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgCreateTransparentBrand@@YAHAAPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgCreateTransparentBrand(ref IntPtr inputImage);


        //DM_DLLAPI int dmGenerateIcon(TCHAR *src, TCHAR* dest);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmGenerateIcon@@YAHPA_W0@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmGenerateIcon(string src, string dest);

        //DM_DLLAPI int dmImgScale(void **image, UINT uiWidth, UINT uiHeight);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgScale@@YAHAAPAXII@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgScale(ref IntPtr image, uint uiWidth, uint uiHeight);

        //DM_DLLAPI int dmImgScalePercentage(void **inOutImage, double dPercentage);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgScalePercentage@@YAHAAPAXN@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgScalePercentage(ref IntPtr image, double dPercentage);

        //DM_DLLAPI int dmImgRotate(void **inOutImage, int iAngle);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgRotate@@YAHAAPAXH@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgRotate(ref IntPtr inOutImage, int iAngle);

        //DM_DLLAPI int dmImgFlipVertical(void **inOutImage);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgFlipVertical@@YAHAAPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgFlipVertical(ref IntPtr inOutImage);

        //DM_DLLAPI int dmImgFlipHorizontal(void **inOutImage);
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgFlipHorizontal@@YAHAAPAX@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgFlipHorizontal(ref IntPtr inOutImage);


        // DM_DLLAPI int dmImgScaleResolution(void **inOutImage, int targetResolution);)
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgScaleResolution@@YAHAAPAXI@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgScaleResolution(ref IntPtr inOutImage,
                                                        int targetResolution);

        //DM_DLLAPI int dmImgSetResolution(void **inOutImage, int targetResolution, int targetResolutionUnits);)
        [DllImport("dmImageLib20.dll", EntryPoint = "?dmImgSetResolution@@YAHAAPAXHH@Z", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern int dmImgSetResolution(ref IntPtr inOutImage,
                                                        int targetResolution,
                                                        int targetResolutionUnits);

        #endregion

        /// <summary>
        /// Turns on native error logging only when three conditions hold, in this order: the trace
        /// switch is at Error level or more verbose, the ImageLibraryLogLocation app setting is
        /// present, and that directory already exists. A failed condition or a non-success code
        /// from dmStartErrorLogging leaves logging off and throws nothing.
        /// </summary>
        public static void StartLogging()
        {
            // Cleared first, so the flag reflects only the outcome of this call.
            isLogging = false;
            if (tsImageLibrary.TraceError)
            {
                if (null != ConfigurationManager.AppSettings["ImageLibraryLogLocation"])
                {
                    int retVal;
                    string instanceLogDirectory = ConfigurationManager.AppSettings["ImageLibraryLogLocation"];
                    // The directory is only checked, never created; a missing folder quietly
                    // leaves logging off.
                    if (Directory.Exists(instanceLogDirectory))
                    {
                        retVal = dmStartErrorLogging(instanceLogDirectory);
                        // The flag flips to true only here, so StopLogging calls the native stop
                        // only after this branch has run.
                        if (dmErrorCodes.DM_NOERROR == retVal)
                            isLogging = true;
                    }
                }
            }
        }

        public static void StopLogging()
        {
            if (isLogging)
                dmStopErrorLogging();
        }

        #region Public Methods
        // Creates image of correct size to house WaterMark text
        public static void CreateBand(string fileName,
                                      string msg,
                                      Color backgroundColor,
                                      UInt32 height,
                                      Font fontToUse,
                                      Color fontColor,
                                      Boolean autofit)
        {
            // A null message or font throws ArgumentException. An empty message passes these
            // checks and goes on to the native call.
            if (msg == null)
                throw new System.ArgumentException();
            if (fontToUse == null)
                throw new System.ArgumentException();
            // The length is counted in UTF-16 characters, as string.Length counts them.
            if (msg.Length > MaximumBandMessageLength) throw new ArgumentOutOfRangeException("msg");
            if (height > MaximumBandHeight) throw new ArgumentOutOfRangeException("height");
            // The five flags are ints carrying the native boolean constants rather than C# bools,
            // because the import declares those parameters as int.
            int nFitToWindowWidth;
            int nBoldInt;
            int nItalicInt;
            int nStrikeoutInt;
            int nUnderlineInt;
            IntPtr pClaimsBand;
            int lRes;
            lock (p_syncObject)
            {
                // Each Boolean option maps to DM_BOOL_TRUE or DM_BOOL_FALSE. For example, a bold
                // font with no italic, underline or strikeout and autofit off gives nBoldInt =
                // DM_BOOL_TRUE and DM_BOOL_FALSE for the other four.
                if (autofit)
                    nFitToWindowWidth = dmConstants.DM_BOOL_TRUE;
                else
                    nFitToWindowWidth = dmConstants.DM_BOOL_FALSE;

                if (fontToUse.Bold)
                    nBoldInt = dmConstants.DM_BOOL_TRUE;
                else
                    nBoldInt = dmConstants.DM_BOOL_FALSE;

                if (fontToUse.Italic)
                    nItalicInt = dmConstants.DM_BOOL_TRUE;
                else
                    nItalicInt = dmConstants.DM_BOOL_FALSE;

                if (fontToUse.Underline)
                    nUnderlineInt = dmConstants.DM_BOOL_TRUE;
                else
                    nUnderlineInt = dmConstants.DM_BOOL_FALSE;

                if (fontToUse.Strikeout)
                    nStrikeoutInt = dmConstants.DM_BOOL_TRUE;
                else
                    nStrikeoutInt = dmConstants.DM_BOOL_FALSE;

                // Starts at zero; the native call fills it through the ref argument with the new
                // band handle.
                pClaimsBand = IntPtr.Zero;

                // Both colours go over as full ARGB values with alpha included, whereas ApplyBand
                // strips alpha from its colour. The uint cast truncates the point size: a 10.5 pt
                // font is sent as 10, and anything below 1 pt as 0.
                lRes = dmImgCreateBand(
                     ref pClaimsBand,
                     msg,
                     backgroundColor.ToArgb(),
                     height,
                     fontToUse.Name,
                     (uint)(fontToUse.SizeInPoints),
                     fontColor.ToArgb(),
                     nBoldInt,
                     nItalicInt,
                     nFitToWindowWidth,
                     nUnderlineInt,
                     nStrikeoutInt);

                // If the band cannot be created, the exception leaves the lock before anything is
                // written to fileName.
                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                // Writes the band straight to fileName with no format object, so the output format
                // is whatever dmWriteFile picks on its own.
                lRes = dmWriteFile(fileName, pClaimsBand);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                // Reached only when both native calls succeed; the handle is released while the
                // lock is still held.
                dmDestroyImage(ref pClaimsBand);
            }

        }

        /// <summary>
        /// Loads a band image from filename and applies it to the caller's image through
        /// dmImgApplyBand. inputImage is passed by ref because the native function takes a pointer
        /// to the handle and may leave a different handle in it. The caller keeps owning whatever
        /// handle comes back.
        /// </summary>
        public static void ApplyBand(ref IntPtr inputImage,
                                     string filename,
                                     Color backgroundColor)
        {
            // A null or empty name throws before File.Exists is reached.
            if (string.IsNullOrEmpty(filename)) throw new ArgumentNullException();
            if (!File.Exists(filename))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, filename));
            IntPtr bandToApply;
            int lRes;
            lock (p_syncObject)
            {
                bandToApply = IntPtr.Zero;

                // This band handle lives only inside this call and is freed below.
                lRes = dmReadFile(
                     filename,
                     out bandToApply);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                // Masking with 0x00ffffff drops the alpha byte and keeps red, green and blue. For
                // example, Color.Red has ToArgb 0xFFFF0000, which becomes 0x00FF0000 here.
                lRes = dmImgApplyBand(
                     ref inputImage,
                     bandToApply,
                     (uint)(backgroundColor.ToArgb() & 0x00ffffff));

                // Freed before the result is checked, so the band is released whether or not
                // applying it succeeded.
                dmDestroyImage(ref bandToApply);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

            }
        }

        /// <summary>
        /// Reads a watermark image from filename and passes it with Opacity to dmImgWatermark on
        /// the caller's handle, which the ref argument lets the native side replace. The watermark
        /// handle is freed inside this call.
        /// </summary>
        public static void Watermark(
              ref IntPtr inputImage,
              string filename,
              int Opacity)
        {
            if (string.IsNullOrEmpty(filename)) throw new ArgumentNullException();
            if (!File.Exists(filename))
                throw
                    new FileNotFoundException(
                        String.Format(ErrorMessages.FileNotFound, filename));

            // Accepted range is -100 to 100 inclusive: -100 and 100 pass, while -101 and 101
            // throw. The exception message is formatted with both bounds and the value that was
            // given.
            if (Opacity < -100)
                throw new ArgumentOutOfRangeException(
                    String.Format(ErrorMessages.InvalidWatermarkOpacity, -100, 100, Opacity));
            if (Opacity > 100)
                throw new ArgumentOutOfRangeException(
                    String.Format(ErrorMessages.InvalidWatermarkOpacity, -100, 100, Opacity));


            IntPtr watermark;
            int lRes;
            lock (p_syncObject)
            {
                watermark = IntPtr.Zero;

                lRes = dmReadFile(
                     filename,
                     out watermark);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                lRes = dmImgWatermark(
                     ref inputImage,
                     watermark,
                     Opacity);

                // Released before the result check, so the watermark handle is freed on both
                // outcomes.
                dmDestroyImage(ref watermark);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

            }
        }

        /// <summary>
        /// Same read, apply and release sequence as Watermark, but through dmImgBrand, with the
        /// caller's handle again passed by ref.
        /// </summary>
        public static void Brand(
              ref IntPtr inputImage,
              string filename)
        {

            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(filename))
                throw
                    new FileNotFoundException(
                        String.Format(ErrorMessages.FileNotFound, filename));

            IntPtr watermark;
            int lRes;
            lock (p_syncObject)
            {
                watermark = IntPtr.Zero;

                lRes = dmReadFile(
                     filename,
                     out watermark);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                // The two zero arguments fill iSmooth and iFuzzy. Callers of Brand cannot change
                // them.
                lRes = dmImgBrand(
                     ref inputImage,
                     watermark,
                     0,
                     0);

                // Released before the result check, as in Watermark, so the brand image is freed
                // either way.
                dmDestroyImage(ref watermark);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

            }
        }

        /// <summary>
        /// Turns the image in src into a brand with dmImgCreateTransparentBrand and writes the
        /// result to dest. dest is only checked for being non-empty, because it is an output and
        /// need not exist yet.
        /// </summary>
        public static void CreateBrand(
              string src,
              string dest)
        {
            if (string.IsNullOrEmpty(src))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(src))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, src));

            if (string.IsNullOrEmpty(dest))
                throw
                    new ArgumentNullException(ErrorMessages.FileNotSpecified);



            IntPtr inputImage;
            int lRes;
            lock (p_syncObject)
            {
                inputImage = IntPtr.Zero;

                lRes = dmReadFile(
                     src,
                     out inputImage);
                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                // The handle is passed by ref, so the transformed image may come back as a
                // different handle; the write and the release below use whatever handle the
                // variable then holds.
                lRes = dmImgCreateTransparentBrand(
                     ref inputImage);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);



                // The write result is kept until after the release, so the image is freed whether
                // or not writing worked.
                lRes = dmWriteFile(

                     dest, inputImage);

                dmDestroyImage(ref inputImage);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }

        /// <summary>
        /// Builds an icon file at dest from src entirely on the native side through dmGenerateIcon.
        /// No image handle crosses into managed code, so there is nothing to free here. Of the two
        /// paths, only src is validated before the call.
        /// </summary>
        public static void GetIcon(
              string src,
              string dest,
              bool    processAnimatedGif)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::GetIcon Entering");

            if (string.IsNullOrEmpty(src))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(src))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, src));

            int lRes;
            lock (p_syncObject)
            {
                lRes = dmGenerateIcon(src, dest);
                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }

        /// <summary>
        /// Reads src and writes it to dest in the format described by fileFormat, a handle from
        /// CreateFileFormat that may first be set up with SetJPEGQuality or the SetJPEG2000
        /// methods. The format handle is not released here. The caller keeps it, can pass it to
        /// further calls, and frees it with DestroyFileFormat.
        /// </summary>
        public static void ConvertImageFormat(
              string src,
              string dest,
              IntPtr fileFormat)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::ConvertImageFormat Entering");

            if (string.IsNullOrEmpty(src))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(src))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, src));

            int lRes;
            IntPtr pOutputImage;
            string message;
            lock (p_syncObject)
            {
                pOutputImage = IntPtr.Zero;
                lRes = dmReadFile(
                     src,
                     out pOutputImage);
                if (dmErrorCodes.DM_NOERROR != lRes)
                {
                    // A failure at either the read or the write produces the same message, naming
                    // only the source file's name without its directory, with the native code
                    // carried in the exception.
                    message = String.Format(ErrorMessages.ConvertImageFailed, Path.GetFileName(src));
                    throw new ImageLibraryException(message, lRes);
                }

                lRes = dmWriteFile(
                     dest,
                     pOutputImage,
                     fileFormat);
                if (dmErrorCodes.DM_NOERROR != lRes)
                {
                    message = String.Format(ErrorMessages.ConvertImageFailed, Path.GetFileName(src));
                    throw new ImageLibraryException(message, lRes);
                }

                dmDestroyImage(ref pOutputImage);
            }
        }

        /// <summary>
        /// Reads src, resizes it to width by height with dmImgScale and writes the result to dest.
        /// The whole sequence sits inside try/finally, so once the read has supplied a handle it is
        /// freed even when scaling or writing throws.
        /// </summary>
        public static void ScaleImage(string src,
                                      string dest,
                                      uint width,
                                      uint height)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::ScaleImage Entering");

            if (string.IsNullOrEmpty(src))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(src))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, src));

            int lRes;
            IntPtr pOutputImage;

            lock (p_syncObject)
            {
                pOutputImage = IntPtr.Zero;
                try
                {
                    lRes = dmReadFile(
                         src,
                         out pOutputImage);

                    if (dmErrorCodes.DM_NOERROR != lRes)
                        throw new ImageLibraryException(lRes);

                    lRes = dmImgScale(
                         ref pOutputImage,
                         width,
                         height);

                    if (dmErrorCodes.DM_NOERROR != lRes)
                        throw new ImageLibraryException(lRes);

                    lRes = dmWriteFile(
                         dest,
                         pOutputImage);

                    if (dmErrorCodes.DM_NOERROR != lRes)
                        throw new ImageLibraryException(lRes);
                }
                finally
                {
                    // A zero handle is skipped, so the release only runs on a handle the read
                    // actually supplied.
                    if (IntPtr.Zero != pOutputImage)
                        dmDestroyImage(ref pOutputImage);
                }
            }
        }

        /// <summary>
        /// Applies the supplied resolution to the input image
        /// </summary>
        /// <param name="src">Input image file name</param>
        /// <param name="dest">New image file name</param>
        /// <param name="targetResolution">Target Resolution</param>
        /// <param name="targetResolutionUnit">Unit in which the target resolution is set</param>
        public static void SetResolution(string src,
                                          string dest,
                                          int targetResolution,
                                          ResolutionUnit targetResolutionUnit)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceInfo, "dmImageLibWrapper::ScaleImageByResolution Entering");
            if (string.IsNullOrEmpty(src))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);

            if (!File.Exists(src))
                throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, src));

            if (string.IsNullOrEmpty(dest))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);

            // Zero is accepted; only negative resolutions throw.
            if (targetResolution < 0)
                throw new ArgumentOutOfRangeException();

            int lRes;
            IntPtr pOutputImage;

            lock (p_syncObject)
            {
                pOutputImage = IntPtr.Zero;

                // The read sits outside the try. If it fails, the exception leaves before the
                // finally is entered, since there is no handle to free yet.
                lRes = dmReadFile(
                     src,
                     out pOutputImage);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                try
                {
                    // The enum is cast straight to its native constant, which is why the
                    // ResolutionUnit values are tied to those constants.
                    lRes = dmImgSetResolution(
                         ref pOutputImage,
                         targetResolution,
                         (int)targetResolutionUnit);

                    if (dmErrorCodes.DM_NOERROR < lRes)
                        throw new ImageLibraryException(lRes);

                    lRes = dmWriteFile(
                         dest,
                         pOutputImage);

                    if (dmErrorCodes.DM_NOERROR != lRes)
                        throw new ImageLibraryException(lRes);
                }
                finally
                {
                    // Destroy the image - we are either done with 
                    // ownership or some exception occurred during processing
                    dmDestroyImage(ref pOutputImage);
                }
            }
        }


        /// <summary>
        /// Given a targetResolution, attempt to scale an image so that its resolution
        /// matches targetResolution
        /// </summary>
        /// <param name="src">Image of interest</param>
        /// <param name="dest">Output image will be saved to dest</param>
        /// <param name="targetResolution">Target resolution (in pixels per inch)</param>
        /// <returns>If scaling was successful the new image is persisted in the
        ///          dest argument and the dest argument is returned. If the image should not be
        ///          scaled, the src argument is returned as -1 is returned from imgscale</returns>
        public static string ScaleImageByResolution(string src,
                                                     string dest,
                                                     int targetResolution)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceInfo, "dmImageLibWrapper::ScaleImageByResolution Entering");
            if (string.IsNullOrEmpty(src))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);

            if (!File.Exists(src))
                throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, src));

            // Zero passes; only negative targets throw. Unlike SetResolution, dest is not checked
            // before the work starts.
            if (targetResolution < 0)
                throw new ArgumentOutOfRangeException();

            int lRes;
            IntPtr pOutputImage;
            string result;

            lock (p_syncObject)
            {
                pOutputImage = IntPtr.Zero;

                Trace.WriteLineIf(tsImageLibrary.TraceVerbose,
                                  string.Format("dmImageLibWrapper::ScaleImageByResolution Calling dmReadFile on {0}", src));

                // As in SetResolution, the read stays outside the try, so a failed read has no
                // handle for the finally to release.
                lRes = dmReadFile(
                     src,
                     out pOutputImage);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                try
                {
                    Trace.WriteLineIf(tsImageLibrary.TraceVerbose,
                                      string.Format("dmImageLibWrapper::ScaleImageByResolution Calling dmImgScaleResolution on {0}", src));

                    lRes = dmImgScaleResolution(
                         ref pOutputImage,
                         targetResolution);

                    // Only codes above DM_NOERROR count as errors here, because
                    // dmImgScaleResolution reports an image it will not scale with -1. That value
                    // falls through to the branch below instead of throwing.
                    if (dmErrorCodes.DM_NOERROR < lRes)
                        throw new ImageLibraryException(lRes);

                    // Example: a -1 return sets result to src and dest is never written. Callers
                    // must use the returned path rather than assume dest exists.
                    if (-1 == lRes)
                    {
                        // "Unable to scale image - image is not a JPEG, Tiff, or Gif",
                        // image is not scaled - return the src
                        result = src;
                    }
                    else
                    {
                        Trace.WriteLineIf(tsImageLibrary.TraceVerbose,
                                          string.Format("dmImageLibWrapper::ScaleImageByResolution Calling dmWriteFile to write scaled image {0} to {1}", src, dest));

                        lRes = dmWriteFile(
                             dest,
                             pOutputImage);

                        if (dmErrorCodes.DM_NOERROR != lRes)
                            throw new ImageLibraryException(lRes);

                        // If we scaled the image, return the new image file name
                        result = dest;
                    }
                }
                finally
                {
                    // Destroy the image - we are either done with 
                    // ownership or some exception occurred during processing
                    dmDestroyImage(ref pOutputImage);
                }
            }

            // Either src or dest, as chosen in the try block.
            return result;
        }

        /// <summary>
        /// Returns the EXIF text that the native library copies into a 4096-character buffer for
        /// src. Unlike most methods here, it checks only that the path is non-empty, not that the
        /// file exists, and it does all of its work inside the lock.
        /// </summary>
        public static string GetEXIFMetadata(string src)
        {
            lock (p_syncObject)
            {
                Trace.WriteLineIf(tsImageLibrary.TraceInfo, "dmImageLibWrapper::GetEXIFMetadata Entering");

                // The capacity here and the 4096 passed to the native call must stay equal, since
                // the native side is told it may write that many characters.
                StringBuilder szBuffer = new StringBuilder(4096);
                if (string.IsNullOrEmpty(src))
                    throw new ArgumentNullException(ErrorMessages.FileNotSpecified);

                Trace.WriteLineIf(tsImageLibrary.TraceVerbose,
                                  string.Format("dmImageLibWrapper::GetEXIFMetadata Calling dmGetEXIFEmbeddedMetadata on {0}", src));

                if (string.IsNullOrEmpty(src))
                    throw new ArgumentNullException(ErrorMessages.FileNotSpecified);

                int lRes = dmGetEXIFEmbeddedMetadata(src, szBuffer, 4096);

                // Only codes above DM_NOERROR throw; any other code returns whatever the buffer
                // holds.
                if (dmErrorCodes.DM_NOERROR < lRes)
                    throw new ImageLibraryException(lRes);

                // ToString gives the characters up to the native terminator, not all 4096.
                string result = szBuffer.ToString();

                return result;
            }
        }


        /// <summary>
        /// Same flow as GetEXIFMetadata over the IPTC entry point, with the same 4096-character
        /// buffer and the same rule that only codes above DM_NOERROR throw.
        /// </summary>
        public static string GetIptcMetadata(string src)
        {
            lock (p_syncObject)
            {
                StringBuilder szBuffer = new StringBuilder(4096);
                if (string.IsNullOrEmpty(src))
                    throw new ArgumentNullException(ErrorMessages.FileNotSpecified);

                Trace.WriteLineIf(tsImageLibrary.TraceVerbose,
                                  string.Format("dmImageLibWrapper::GetEXIFMetadata Calling dmGetEXIFEmbeddedMetadata on {0}", src));

                if (string.IsNullOrEmpty(src))
                    throw new ArgumentNullException(ErrorMessages.FileNotSpecified);

                int lRes = dmGetIPTCEmbeddedMetadata(src, szBuffer, 4096);

                if (dmErrorCodes.DM_NOERROR < lRes)
                    throw new ImageLibraryException(lRes);

                string result = szBuffer.ToString();

                return result;
            }
        }

        // Return height, width, color space, resolution and sample details of the image
        public static void GetFileInfo(string src,
                                        out int height,
                                        out int width,
                                        out string colorSpace,
                                        out int xRes,
                                        out int yRes,
                                        out ResolutionUnit resUnits,
                                        out int bitsPerSample,
                                        out int samplesPerPixel)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::GetFileInfo Entering");

            if (string.IsNullOrEmpty(src))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(src))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, src));


            int resUnitsInt, lRes;
            StringBuilder colorSpaceBuffer;

            lock (p_syncObject)
            {
                // Out parameters must be assigned before they can be passed by ref to the import,
                // so each starts at zero and the native call then overwrites it; resUnits and
                // colorSpace are set after the call.
                height = 0;
                width = 0;
                xRes = 0;
                yRes = 0;
                resUnitsInt = 0;
                bitsPerSample = 0;
                samplesPerPixel = 0;


                // This maximum length where placed based on documentation and observed behavior
                // in dmImageLibrary.cpp 
                // #define DM_MAX_COLORSPACE_STRING (dmMaxColorSpaceStringLength + 5) where 
                // dmMaxColorSpaceStringLength is currently 15.
                colorSpaceBuffer = new StringBuilder(/* 15 + 5 */ 20);

                // The 20 passed here must match the buffer's capacity above, so the native side
                // writes no more than the buffer can hold.
                lRes = dmImgGetFileInfo(
                     src,
                     ref height,
                     ref width,
                     colorSpaceBuffer,
                     /* 15 + 5 */ 20,
                     ref xRes,
                     ref yRes,
                     ref resUnitsInt,
                     ref bitsPerSample,
                     ref samplesPerPixel);
                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                // Maps the native unit code back to the enum. A code equal to DM_RESUNITS_INCH
                // gives InchesPerPixel and DM_RESUNITS_CM gives CentimetersPerPixel. Any other
                // value, including one the enum has no name for, gives Unknown.
                if (dmConstants.DM_RESUNITS_INCH == resUnitsInt)
                    resUnits = ResolutionUnit.InchesPerPixel;
                else if (dmConstants.DM_RESUNITS_CM == resUnitsInt)
                    resUnits = ResolutionUnit.CentimetersPerPixel;
                else resUnits = ResolutionUnit.Unknown;

                colorSpace = colorSpaceBuffer.ToString();
            }
        }

        /// <summary>
        /// Reads the tile and precinct sizes, resolution levels, quality layers and
        /// progression-order text of a JPEG 2000 file by path, without loading an image handle into
        /// managed code.
        /// </summary>
        public static void GetJpeg2000Info(
                                            string src,
                                            out int tileHeight,
                                            out int tileWidth,
                                            out int precinctHeight,
                                            out int precinctWidth,
                                            out int resolutionLevels,
                                            out int qualityLayers,
                                            out string progressionOrder)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::GetJpeg2000Info Entering");
            if (string.IsNullOrEmpty(src))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);

            if (!File.Exists(src))
                throw
                    new FileNotFoundException(
                        String.Format(ErrorMessages.FileNotFound, src));

            StringBuilder progressionOrderBuffer;
            int lRes;

            lock (p_syncObject)
            {
                // Zeroed so they can be passed by ref, for the same reason as in GetFileInfo.
                tileHeight = 0;
                tileWidth = 0;
                precinctHeight = 0;
                precinctWidth = 0;
                resolutionLevels = 0;
                qualityLayers = 0;

                // A 20-character buffer; the same 20 is passed as its length, so the two numbers
                // must change together.
                progressionOrderBuffer = new StringBuilder(20);
                lRes = dmImgGetJPEG2000Info(
                     src,
                     ref tileHeight,
                     ref tileWidth,
                     ref precinctHeight,
                     ref precinctWidth,
                     ref resolutionLevels,
                     ref qualityLayers,
                     progressionOrderBuffer,
                     20);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                progressionOrder = progressionOrderBuffer.ToString();
            }
        }
        #endregion

        #region memory image functions
        // Writes an image held in memory to disk
        public static void WriteFile(
              string destinationFile,
              IntPtr imageToWrite)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::WriteFile Entering");

            // Only the path is validated. imageToWrite is passed through as it is and stays owned
            // by the caller, who must still release it.
            if (string.IsNullOrEmpty(destinationFile))
                throw new ArgumentNullException();

            int lRes;
            lock (p_syncObject)
            {
                lRes = dmWriteFile(
                     destinationFile,
                     imageToWrite);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }

        // Returns an opaque reference that can be used in functions that expect a fileformat
        // object reference (e.g., convertImage() or writeFile())
        public static IntPtr CreateFileFormat(UInt32 fileType)
        {
            // There is no lock here, unlike in the setters that later take this handle. fileType
            // is a raw number, for example (uint)FileTypeEnum.JP2_FILE, which is 5.
            IntPtr pFileFormatObject = IntPtr.Zero;
            int lRes = dmCreateFileFormatObject(ref pFileFormatObject, fileType);

            if (dmErrorCodes.DM_NOERROR != lRes)
                throw new ImageLibraryException(lRes);

            // Returned with no options set. SetJPEGQuality and the SetJPEG2000 setters take this
            // same handle and change the format it describes, and ConvertImageFormat then uses it.
            return pFileFormatObject;
        }

        /// <summary>
        /// Clean up the native file format object created by CreateFileFormat
        /// </summary>
        /// <param name="fileFormat"></param>
        public static void DestroyFileFormat(IntPtr fileFormat)
        {
            // The handle reaches the native call by ref through a local copy, so the caller's
            // variable keeps its old value and must not be used after this call.
            dmDestroyFileFormat(ref fileFormat);
        }

        public static void DestroyImage(IntPtr img)
        {
            // As with DestroyFileFormat, only the local copy is passed by ref, so the caller's
            // variable still holds the released handle afterwards.
            dmDestroyImage(ref img);
        }

        public static void SetJPEGQuality(int quality, IntPtr fileFormat)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::SetJPEGQuality Entering");
            // Accepted range is 5 to 100 inclusive: 4 and 101 throw. The native setter returns
            // nothing, so there is no code to check after it.
            if (quality < 5)
                throw new ArgumentOutOfRangeException("Quality is too low");

            if (quality > 100)
                throw new ArgumentOutOfRangeException("Quality is too high");

            lock (p_syncObject)
            {
                // The lock covers only the native setter; the range checks above run outside it.
                dmSetJPEGQuality(quality, fileFormat);
            }
        }

        /// <summary>
        /// Sets the JPEG2000 Parameters - this is generally instead
        /// of using the "Quality" and "CompressionRatio" settings
        /// </summary>
        /// <param name="transformLvls">1 > x < 16; 5 is a good value, if in doubt</param>
        /// <param name="qLayers">qualitylayers x >= 1, 10 is a reasonable setting</param>
        /// <param name="tileWidth">Preferable to pass 0 for "default"</param>
        /// <param name="tileHeight">Preferable to pass 0 for "default"</param>
        /// <param name="isLossy">true if the file format should be lossy</param>
        /// <param name="fileFormat">An opaque pointer to the file format object (obtained by CreateFileFormat call)</param>
        public static void SetJPEG2000Params(
              uint transformLvls,
              uint qLayers,
              uint tileWidth,
              uint tileHeight,
              bool isLossy,
              IntPtr fileFormat)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::SetJPEG2000Params Entering");
            int x;
            int lRes;
            lock (p_syncObject)
            {
                // NB: this is reversed
                if (isLossy)
                    x = dmConstants.DM_BOOL_FALSE;
                else
                    x = dmConstants.DM_BOOL_TRUE;

                // With isLossy true the native call receives DM_BOOL_FALSE, and with false it
                // receives DM_BOOL_TRUE. The other four arguments pass through without range
                // checks, so the limits in the summary are not enforced on the managed side.
                lRes = dmSetJPEG2000Params(
                     transformLvls,
                     qLayers,
                     tileWidth,
                     tileHeight,
                     x,
                     fileFormat);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }


        /// <summary>
        /// Sets the JPEG2000 Compression Ratio - this is generally
        /// instead of using the "Quality" and "Params" settings
        /// </summary>
        /// <param name="ratio">Compression ratio desired for "lossy" JPEG 2000. Valid range is
        ///                     0.0 (stupendous quality, no compression) to 100)</param>
        /// <param name="fileFormat">An opaque pointer to the JPEG 2000 file format object 
        ///                        (obtained by CreateFileFormat call)</param>
        public static void SetJPEG2000CompressionRatio(
              float ratio,
              IntPtr fileFormat)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::SetJPEG2000CompressionRatio Entering");
            int lRes;
            lock (p_syncObject)
            {
                // Any float is handed on unchanged. A non-success return code is the only way a
                // value is turned into an exception.
                lRes = dmSetJPEG2000CompressionRatio(ratio, fileFormat);
                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }

        /// <summary>
        /// Sets the JPEG2000 Quality Ratio - this is generally
        /// instead of using the "Compression Ratio" and "Params" settings
        /// </summary>
        /// <param name="ratio">Compression ratio desired for "lossy" JPEG 2000. Valid range is
        ///                     1.0 (best quality) to 1000000000000 (terrible)</param>
        /// <param name="fileFormat">An opaque pointer to the JPEG 2000 file format object 
        ///                        (obtained by CreateFileFormat call)</param>
        public static void SetJPEG2000Quality(
              float ratio,
              IntPtr fileFormat)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::SetJPEG2000Quality Entering");

            int lRes;
            lock (p_syncObject)
            {
                // As with the compression-ratio setter, the float goes over unchanged, and only
                // the native return code can raise an exception.
                lRes = dmSetJPEG2000Quality(ratio, fileFormat);
                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }

        /// <summary>
        /// Sets the adminstrative metadata in the supplied (JPEG 2000) fileformat
        /// </summary>
        /// <param name="appName">Application Name</param>
        /// <param name="version">Application Version</param>
        /// <param name="srcArchive">Source Archive</param>
        /// <param name="fileFormat">An opaque pointer to the JPEG 2000 file format object 
        ///                        (obtained by CreateFileFormat call)</param>
        public static void SetJPEG2000AdministrativeMetadata(
              string appName,
              string version,
              string srcArchive,
              IntPtr fileFormat)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::setJPEG2000AdministrativeMetadata Entering");

            int lRes;
            lock (p_syncObject)
            {
                // Each string is marshaled as given; a null string is passed as a null pointer.
                lRes = dmSetJPEG2000AdministrativeMetadata(
                     appName,
                     version,
                     srcArchive,
                     fileFormat);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }

        // Reads image from disk and returns an opaque pointer to the image in memory - 
        // caller is responsible to calling DestroyImage when done to free this memory
        public static IntPtr ReadFile(
              string sourceFile)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::ReadFile Entering");
            if (string.IsNullOrEmpty(sourceFile))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(sourceFile))
                throw
                    new FileNotFoundException(
                        String.Format(ErrorMessages.FileNotFound, sourceFile));

            // retVal carries the handle out of the lock. On success the caller owns it and must
            // release it with DestroyImage.
            IntPtr retVal;
            int lRes;
            IntPtr pImgToDisplay;
            lock (p_syncObject)
            {

                if (string.IsNullOrEmpty(sourceFile))
                    throw new ArgumentNullException();

                pImgToDisplay = IntPtr.Zero;
                // On a non-success code the exception is thrown and no handle is returned to the
                // caller.
                lRes = dmReadFile(
                     sourceFile,
                     out pImgToDisplay);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                retVal = pImgToDisplay;
            }

            return retVal;
        }

        /// <summary>
        /// Builds a new native image from sourceFile through dmExtractWindowPercentage, passing the
        /// window position (uiX, uiY), its size uiWidth by uiHeight, and dPercentage unchanged. The
        /// returned handle belongs to the caller, who must release it with DestroyImage.
        /// </summary>
        public static IntPtr ExtractWindow(
              string sourceFile,
              double dPercentage,
              uint uiX,
              uint uiY,
              uint uiWidth,
              uint uiHeight)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::ExtractWindow Entering");
            if (string.IsNullOrEmpty(sourceFile))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(sourceFile))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, sourceFile));

            IntPtr retVal;
            int lRes;
            lock (p_syncObject)
            {
                IntPtr pImgToDisplay;
                pImgToDisplay = IntPtr.Zero;
                lRes = dmExtractWindowPercentage(
                     sourceFile,
                     out pImgToDisplay,
                     dPercentage,
                     uiX,
                     uiY,
                     uiWidth,
                     uiHeight);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw
                        new ImageLibraryException(lRes);

                retVal = pImgToDisplay;
            }

            return retVal;
        }

        /// <summary>
        /// Writes a copy of sourceFile to destinationFile sized to fit an 8.5 by 11 inch page at
        /// the file's own resolution. It reads size and resolution with GetFileInfo, works out a
        /// target size, asks dmExtractWindowTargetSize for the whole image at that size, then
        /// writes and releases the result. Each target dimension is capped separately at the
        /// image's own size.
        /// </summary>
        public static void GetJpegForPdfCreation(
              string sourceFile,
              string destinationFile)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::ExtractWindow Entering");
            if (string.IsNullOrEmpty(sourceFile))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(sourceFile))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, sourceFile));

            int height, width, horizontalDpi, verticalDpi, bitsPerSample, samplesPerPixel;
            string colorSpace;
            ResolutionUnit resUnits;
            IntPtr pImgToDisplay = IntPtr.Zero;

            // Called before this method takes the lock; GetFileInfo takes the same lock itself for
            // its native call.
            GetFileInfo(sourceFile,
                         out height,
                         out width,
                         out colorSpace,
                         out horizontalDpi,
                         out verticalDpi,
                         out resUnits,
                         out bitsPerSample,
                         out samplesPerPixel);

            // Default resolution when the file does not report one, so the
            // target size does not collapse to zero
            if (0 == horizontalDpi)
                horizontalDpi = 72;

            if (0 == verticalDpi)
                verticalDpi = 72;

            uint targetWidth, targetHeight;

            // 8.5x11 picture, at (whatever the default dpi is for this file)
            targetWidth = (uint)(8.5 * horizontalDpi);
            // Example at 300 dpi in both directions: 8.5 x 300 = 2550 and 11.0 x 300 = 3300. With
            // the 72 default the targets are 612 and 792. The cast drops any fraction, so 8.5 x 75
            // = 637.5 becomes 637.
            targetHeight = (uint)(11.0 * verticalDpi);

            // Use the picture's own size if it is smaller in either direction
            int lRes;
            lock (p_syncObject)
            {
                // Example: a 2000 by 4000 image at 300 dpi ends up with a target of 2000 by 3300.
                if (width < targetWidth)
                    targetWidth = (uint)width;

                if (height < targetHeight)
                    targetHeight = (uint)height;

                // The window is always the whole image, from (0, 0) at its full width and height;
                // only the target size changes.
                lRes = dmExtractWindowTargetSize(
                     sourceFile,
                     out pImgToDisplay,
                     targetWidth,
                     targetHeight,
                     0,
                     0,
                     (uint)width,
                     (uint)height);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }

            // Runs after the lock is released; WriteFile takes the lock again for its own native
            // call.
            WriteFile(destinationFile, pImgToDisplay);

            dmDestroyImage(ref pImgToDisplay);
        }

        /// <summary>
        /// Reads sourceFile, applies dmImgFlipVertical and writes the result to destinationFile.
        /// The write result is checked only after the handle is released, so the image is freed
        /// whether or not the write worked.
        /// </summary>
        public static void FlipVertical(
              string sourceFile,
              string destinationFile)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::FlipVertical Entering");
            if (string.IsNullOrEmpty(sourceFile))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(sourceFile))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, sourceFile));

            IntPtr imageToFlip;
            int lRes;
            lock (p_syncObject)
            {
                lRes = dmReadFile(
                     sourceFile,
                     out imageToFlip);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                // The handle is passed by ref, so the write below uses whatever handle the flip
                // leaves in the variable.
                lRes = dmImgFlipVertical(ref imageToFlip);
                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                lRes = dmWriteFile(destinationFile, imageToFlip);

                dmDestroyImage(ref imageToFlip);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }

        /// <summary>
        /// Same sequence as FlipVertical, with dmImgFlipHorizontal in place of the vertical flip,
        /// and the same release-before-check order after the write.
        /// </summary>
        public static void FlipHorizontal(
              string sourceFile,
              string destinationFile)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::FlipHorizontal Entering");
            if (string.IsNullOrEmpty(sourceFile))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(sourceFile))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, sourceFile));

            IntPtr imageToFlip;
            int lRes;
            lock (p_syncObject)
            {
                lRes = dmReadFile(
                     sourceFile,
                     out imageToFlip);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                lRes = dmImgFlipHorizontal(ref imageToFlip);
                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                lRes = dmWriteFile(destinationFile, imageToFlip);

                dmDestroyImage(ref imageToFlip);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }

        /// <summary>
        /// Same read, transform, write and release sequence as the flips. The angle is fixed at 90
        /// and callers cannot choose another.
        /// </summary>
        public static void Rotate90(
              string sourceFile,
              string destinationFile)
        {
            Trace.WriteLineIf(tsImageLibrary.TraceVerbose, "dmImageLibWrapper::Rotate90 Entering");
            if (string.IsNullOrEmpty(sourceFile))
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            if (!File.Exists(sourceFile))
                throw new FileNotFoundException(
                    String.Format(ErrorMessages.FileNotFound, sourceFile));

            IntPtr imageToRotate;
            int lRes;
            lock (p_syncObject)
            {
                lRes = dmReadFile(
                     sourceFile,
                     out imageToRotate);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                lRes = dmImgRotate(ref imageToRotate, 90);
                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);

                lRes = dmWriteFile(destinationFile, imageToRotate);

                // Freed before the write result is checked, so a failed write still releases the
                // rotated image.
                dmDestroyImage(ref imageToRotate);

                if (dmErrorCodes.DM_NOERROR != lRes)
                    throw new ImageLibraryException(lRes);
            }
        }
        #endregion

    }
}
