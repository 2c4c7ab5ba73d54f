namespace SOLRINOR.ImageRights
{
    /// <summary>
    /// Kind of image rights mark: a text band, a brand image or a watermark.
    /// </summary>
    public enum ImageRightsType
    {
        Band,
        Brand,
        Watermark
    }
}
