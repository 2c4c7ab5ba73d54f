using System;
using System.ComponentModel;
using System.IO;
using SOLRINOR.Localization;

namespace SOLRINOR
{
    /// <summary>
    /// Static helper class for handling mapping file extensions to their file type.
    /// </summary>
    public static class cdmFileType
    {
        /// <summary>
        /// Structure to hold information about a file type
        /// </summary>
        public struct FileTypeInformation
        {
            public string Key;
            public FileType FileType;
            public MimeType MimeType;
            public string[] FileExtensions;

            public FileTypeInformation(FileType ft, MimeType mt, string [] fe, string ky)
            {
                Key = ky;
                FileType = ft;
                MimeType = mt;
                FileExtensions = fe;
            }
        }

        /// <summary>
        /// Standard file types
        /// </summary>
        [TypeConverter(typeof(LocalizedEnumConverter))]        
        public enum FileType
        {
            JPEG,
            TIF,
            PDF,
            BMP,
            JPEG2000,
            URL,
            MPG,
            WAV,
            MP3,
            WMF,
            WMA,
            GIF,
            PNG,
            MOV,
            DOC,
            XLS,
            PPT,
            TXT,
            XML,
            CPD,
            AVI,
            MP4,
            Unknown
        }

        /// <summary>
        /// Standard mime types
        /// </summary>
        [TypeConverter(typeof(LocalizedEnumConverter))]        
        public enum MimeType
        {
            Image,
            Video,
            PDF,
            MSWord,
            MSExcel,
            MSPPT,
            Audio,
            URL,
            Null,
            Text,
            XML,
            CompoundObject,
            Unknown
        }

        /// <summary>
        /// Mapping list of file types
        /// 
        /// If you wish to add an additional file type for upload:
        /// 1. Add a new type in FileType enum
        /// 2. Enumerate the type in FileTypeInfo
        /// 3. Add code to SOLRINOR.Project.Export to initilize the filetype's 
        ///    metadata mapping for an element's fileName attribute, if appropriate
        /// 4. Add code to SOLRINOR.Project.Export.ExportRecordInformation
        ///    to handle the export type case
        /// </summary>
        static FileTypeInformation [] FileTypeInfo = new FileTypeInformation[]
        {
            //                                                                        key lookup
            // type,              mime-type,              file extensions,            for metadata
            new FileTypeInformation(FileType.JPEG,        MimeType.Image,  new string[] { ".jpg"          }, "jpg"),
            new FileTypeInformation(FileType.TIF,         MimeType.Image,  new string[] { ".tif", ".tiff" }, "tif"),
            new FileTypeInformation(FileType.PDF,         MimeType.PDF,    new string[] { ".pdf"          }, "pdf"),
            new FileTypeInformation(FileType.BMP,         MimeType.Unknown,new string[] { ".bmp"          }, "bmp"),
            new FileTypeInformation(FileType.JPEG2000,    MimeType.Image,  new string[] { ".jp2", ".j2c"  }, "jp2"),
            new FileTypeInformation(FileType.URL,         MimeType.URL,    new string[] { ".url"          }, "url"),
            new FileTypeInformation(FileType.MPG,         MimeType.Video,  new string[] { ".mpg"          }, "mpg"),
            new FileTypeInformation(FileType.WAV,         MimeType.Audio,  new string[] { ".wav"          }, "wav"),
            new FileTypeInformation(FileType.MP3,         MimeType.Audio,  new string[] { ".mp3"          }, "mp3"),
            new FileTypeInformation(FileType.WMF,         MimeType.Audio,  new string[] { ".wmf"          }, "wmf"),
            new FileTypeInformation(FileType.WMA,         MimeType.Audio,  new string[] { ".wma"          }, "wma"),
            new FileTypeInformation(FileType.GIF,         MimeType.Image,  new string[] { ".gif"          }, "gif"),
            new FileTypeInformation(FileType.PNG,         MimeType.Image,  new string[] { ".png"          }, "png"),
            new FileTypeInformation(FileType.MOV,         MimeType.Video,  new string[] { ".mov", ".qt"   }, "mov"),
            new FileTypeInformation(FileType.DOC,         MimeType.MSWord, new string[] { ".doc"          }, "doc"),
            new FileTypeInformation(FileType.XLS,         MimeType.MSExcel,new string[] { ".xls"          }, "xls"),
            new FileTypeInformation(FileType.PPT,         MimeType.MSPPT,  new string[] { ".ppt"          }, "ppt"),
            new FileTypeInformation(FileType.TXT,         MimeType.Text,   new string[] { ".txt"          }, "txt"),
            new FileTypeInformation(FileType.XML,         MimeType.XML,    new string[] { ".xml"          }, "xml"),
            new FileTypeInformation(FileType.CPD,         MimeType.CompoundObject,new string[] { ".cpd"   }, "cpd"),
            new FileTypeInformation(FileType.AVI,         MimeType.Video,  new string[] { ".avi"          }, "avi"),
            new FileTypeInformation(FileType.MP4,         MimeType.Video,  new string[] { ".mp4"          }, "mp4")
            };

        /// <summary>
        /// Given the filename, look up its associated type
        /// </summary>
        /// <param name="fileName">Associated filename</param>
        /// <returns>Type of file</returns>
        public static FileTypeInformation GetFileTypeInformation(string fileName)
        {
            // Path.GetExtension includes the leading dot, so the lowercased result matches the
            // ".jpg"-style entries in FileTypeInfo. Only the last extension counts, so
            // "scan.tif.jpg" maps to JPEG. A name with no extension yields an empty string, which
            // matches no entry.
            string ext = Path.GetExtension(fileName).ToLower();

            // maybe we should do this using generics - but this isn't a
            // very big list, so it will be okay like this for now...
            foreach (FileTypeInformation ft in FileTypeInfo)
            {
                // The match is exact and case-sensitive against the table, which is why the
                // extension is lowercased first and every table entry must be written in lower
                // case with its dot.
                if (-1 != Array.IndexOf<string>(ft.FileExtensions, ext))
                {
                    // The first matching entry wins, so an extension listed under two types always
                    // resolves to the earlier one in FileTypeInfo.
                    return ft;
                }
            }
            // An unmatched extension gets a fresh Unknown entry that carries the extension it saw
            // and a null Key. Callers that pass Key on to FindFileTypeInformation(string) will get
            // ArgumentNullException for these.
            return new FileTypeInformation (FileType.Unknown, MimeType.Unknown, new string[] { ext }, null);
        }

        /// <summary>
        /// Query a filepath for the number of files that should be uploaded.
        /// THis will filter out hidden and metadata files
        /// </summary>
        /// <param name="path">filepath</param>
        /// <param name="DoApproximation">if true, use the Directory.Files.Length call and remove metadata
        ///    if false, loop over each file, checking the hidden flag</param>
        /// <returns></returns>        
        public static int GetNonHiddenFiles(string path, bool DoApproximation)
        {
            int nValid = 0;
            FileInfo fInfo;

            if (String.IsNullOrEmpty(path))
            {
                // A null or empty path is rejected before any file-system call, so the count is
                // never taken for the current directory.
                throw new ArgumentNullException(Resources.ErrorMessages.DirectoryNotSpecified);
            }
            if (false == Directory.Exists(path))
            {
                throw new DirectoryNotFoundException(String.Format(Resources.ErrorMessages.DirectoryNotFound, path));
            }

            if (DoApproximation)
            {
                // GetFiles lists only the top level, so files in subdirectories are never counted
                // in either mode.
                nValid = Directory.GetFiles(path).Length;
                // Strictly speaking, we should loop over the directory listing and
                // return fInfo.Length for everything => metadata.  But that presents
                // a problem for very large directories.  So this is an approximation.
                if (File.Exists(Path.Combine(path, "Thumbs.db"))) { nValid--; }
                // Each known system file found is subtracted once, whether or not it is hidden.
                // For example, 10 files including Thumbs.db and Desktop.ini give 8.
                if (File.Exists(Path.Combine(path, "Desktop.ini"))) { nValid--; }
                // These three names are checked one by one and nothing else is excluded, so other
                // hidden files still count in approximation mode.
                if (File.Exists(Path.Combine(path, "ZbThumbnail.info"))) { nValid--; }
            }
            else
            {
                foreach (string fileName in Directory.GetFiles(path))
                {
                    fInfo = new FileInfo(fileName);
                    // This branch excludes every hidden file, including hidden Thumbs.db or
                    // Desktop.ini, but does not exclude those names by itself if they are visible.
                    if (0 == (fInfo.Attributes & FileAttributes.Hidden))
                    {
                        nValid++;
                    }
                }

            }
            
            // The file log is subtracted in both modes. In the exact mode a hidden
            // FileList.cdmFileLog has already been skipped and is subtracted again, so the result
            // can be one low, or even negative for a directory holding only that file.
            if (File.Exists(Path.Combine(path, "FileList.cdmFileLog"))) { nValid--; }
            return nValid;
        }

        /// <summary>
        /// Simple return function to find the FileType for a given fileName
        /// </summary>
        /// <param name="fileName">path to file</param>
        /// <returns>FileType for that file</returns>
        public static FileType GetFileType(string fileName)
        {
            // For an unmatched extension this returns FileType.Unknown rather than throwing.
            return GetFileTypeInformation(fileName).FileType;
        }

        /// <summary>
        /// Return the information on this FileType requiested by the key.  This is used by the file extension mapping
        /// </summary>
        /// <param name="key">key requested</param>
        /// <returns>Reference to the FileTypeInformation object</returns>
        public static FileTypeInformation FindFileTypeInformation(string key)
        {
            if (String.IsNullOrEmpty(key))
            {
                // A null or empty key throws here, and that includes the null Key on the entries
                // made for unknown extensions.
                throw new ArgumentNullException();
            }

            foreach (FileTypeInformation ft in FileTypeInfo)
            {
                // Keys are compared with ordinal, case-sensitive equality, so "JPG" does not find
                // the "jpg" entry.
                if (ft.Key == key)
                {
                    return ft;
                }
            }
            // A key that is not in the table is an error, unlike the extension lookup, which falls
            // back to Unknown.
            throw new ArgumentOutOfRangeException(key, Resources.ErrorMessages.KeyDoesNotExist);
        }

        /// <summary>
        /// Like the cdmFileType::FindFileTypeInformation(string), but this version
        /// uses the file type instead of the key.
        /// </summary>
        /// <param name="fileType">Type of file we are looking for</param>
        /// <returns>Reference to the FileTypeInformation object</returns>
        public static FileTypeInformation FindFileTypeInformation(FileType fileType)
        {
            foreach (FileTypeInformation ft in FileTypeInfo)
            {
                if (ft.FileType == fileType)
                {
                    // Each table entry has a distinct FileType, so at most one entry can match
                    // here.
                    return ft;
                }
            }
            // FileType.Unknown has no table entry and always reaches this throw.
            throw new ArgumentOutOfRangeException(String.Format(Resources.ErrorMessages.FileTypeDoesNotExist, fileType.ToString()));
        }
    }
}
