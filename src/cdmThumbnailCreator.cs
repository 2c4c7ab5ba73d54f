using System;
using System.Diagnostics;
using System.IO;
using CaldaLix;
using ItemType = CONTENTdm.Interfaces.cdmTypeClass.ItemType;

namespace SOLRINOR
{
    /// <summary>
    /// Makes the icon (thumbnail) file of an item. Images are reduced by the image library when the
    /// collection's thumbnail mapper asks for generated thumbnails; every other file, and any image
    /// the library cannot read, gets a copy of the icon the thumbnail mapper names for its extension.
    /// </summary>
    public static class cdmThumbnailCreator
    {
        static TraceSwitch tsThumbnailMapper = new TraceSwitch("tsThumbnailMapper", "Tracing in thumbnail mapper");

        /// <summary>
        /// Writes the thumbnail of sourceFile to thumbnailFile, replacing any file already there.
        /// </summary>
        /// <param name="sourceFile">The object file (image, pdf, url, ...).</param>
        /// <param name="thumbnailFile">The JPEG icon file to write.</param>
        /// <param name="generated">true when a thumbnail file was written.</param>
        public static void GenerateThumbnail(string sourceFile, string thumbnailFile, out bool generated)
        {
            Trace.WriteLineIf(tsThumbnailMapper.TraceInfo, string.Format("cdmThumbnailCreator::GenerateThumbnail {0} -> {1}", sourceFile, thumbnailFile));
            generated = false;
            if (string.IsNullOrEmpty(sourceFile) || string.IsNullOrEmpty(thumbnailFile) || !File.Exists(sourceFile))
            {
                Trace.WriteLineIf(tsThumbnailMapper.TraceWarning, string.Format("cdmThumbnailCreator::GenerateThumbnail no source file '{0}'", sourceFile));
                return;
            }

            cdmThumbnailMapper mapper = cdmProfile.Instance == null ? null : cdmProfile.Instance.ThumbnailMapper;
            bool autoGenerate = mapper == null || mapper.AutoGenerate;

            if (autoGenerate && ItemType.Image == cdmItem.GetItemType(sourceFile))
            {
                try
                {
                    dmImageLibWrapper.GetIcon(sourceFile, thumbnailFile, false);
                    generated = File.Exists(thumbnailFile);
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(tsThumbnailMapper.TraceError, string.Format("cdmThumbnailCreator::GenerateThumbnail image library failed on '{0}': {1}", sourceFile, exc.Message));
                }
            }

            if (!generated && mapper != null)
            {
                try
                {
                    string mappedThumbnail = mapper.GetMappedThumbnail(sourceFile);
                    if (File.Exists(mappedThumbnail))
                    {
                        // The mapped icons may be GIF or PNG; the library writes them as JPEG, else
                        // the icon is copied as it is.
                        try
                        {
                            dmImageLibWrapper.GetIcon(mappedThumbnail, thumbnailFile, false);
                        }
                        catch (Exception)
                        {
                            File.Copy(mappedThumbnail, thumbnailFile, true);
                        }
                        generated = File.Exists(thumbnailFile);
                    }
                    else
                    {
                        Trace.WriteLineIf(tsThumbnailMapper.TraceWarning, string.Format("cdmThumbnailCreator::GenerateThumbnail mapped thumbnail '{0}' does not exist", mappedThumbnail));
                    }
                }
                catch (Exception exc)
                {
                    Trace.WriteLineIf(tsThumbnailMapper.TraceError, string.Format("cdmThumbnailCreator::GenerateThumbnail no mapped thumbnail for '{0}': {1}", sourceFile, exc.Message));
                }
            }
        }
    }
}
