namespace CONTENTdm.Interfaces
{
    /// <summary>
    /// Item kinds, upload methods and upload file roles shared by the items and the upload manager.
    /// </summary>
    public static class cdmTypeClass
    {
        /// <summary>
        /// Kind of an item, from its file extension (cdmItem.AssignItemType). The files of the
        /// program spell the same kind in several ways; those spellings are aliases of one value.
        /// </summary>
        public enum ItemType
        {
            DontCare = 0,
            UNKNOWN = DontCare,
            Image = 1,
            IMG = Image,
            IMAGE = Image,
            image = Image,
            cdmImage = Image,
            Text = 2,
            PDF = Text,
            Pdf = Text,
            pdf = Text,
            cdmPDF = Text,
            URL = 3,
            cdmUrl = URL,
            Video = 4,
            VIDEO = Video,
            Compound = 5,
            COMPOUND = Compound,
            SOUND = 6,
            COMPOUND_CHILD = 7,
            TEXT = 8
        }

        /// <summary>
        /// How files reach the server. The names are written to the profile file.
        /// </summary>
        public enum UploadMethod
        {
            HTTP,
            Shared,
            ftp
        }

        /// <summary>
        /// Role of a file in an upload.
        /// </summary>
        public enum CdmUploadFileTypeEnum
        {
            Object,
            Metadata,
            Thumbnail,
            PrimaryObjectPrefix,
            IndexData,
            pdf
        }

        /// <summary>
        /// One file to upload, with its role.
        /// </summary>
        [System.Serializable]
        public class CdmUploadFileType
        {
            public string file;

            public CdmUploadFileTypeEnum type;

            public CdmUploadFileType(string file, CdmUploadFileTypeEnum type)
            {
                this.file = file;
                this.type = type;
            }
        }
    }
}
