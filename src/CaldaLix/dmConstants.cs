namespace CaldaLix
{
    /// <summary>
    /// Constants shared with the image library dmImageLib20 (its resolution unit codes, TIFF style,
    /// and its boolean arguments).
    /// </summary>
    public static class dmConstants
    {
        public const int DM_RESUNITS_UNKNOWN = 1;
        public const int DM_RESUNITS_INCH = 2;
        public const int DM_RESUNITS_CM = 3;

        public const int DM_BOOL_FALSE = 0;
        public const int DM_BOOL_TRUE = 1;
    }

    /// <summary>
    /// Return codes of the image library dmImageLib20: 0 is success, positive values are errors
    /// (their text comes from dmImgGetError), -1 means the image was left alone.
    /// </summary>
    public static class dmErrorCodes
    {
        public const int DM_NOERROR = 0;
    }
}
