/*
 * Declares what a single upload unit exposes: the server, collection and account it targets, the
 * files it sends, and settable fields for progress, rate, bytes sent, locking and error state.
 * Compound objects add their pages as further units of the same kind.
 */
namespace CONTENTdm.Interfaces
{
    /// <summary>
    /// Contract between an item and the upload manager: the files to send, tagged by role,
    /// the per-item upload state and the pages of a compound object.
    /// </summary>
    public interface IGetUploadFiles
    {
        string[] GetFilesToUpload();

        /// <summary>
        /// Each entry pairs a file path with a CdmUploadFileTypeEnum role, whereas GetFilesToUpload
        /// gives plain paths.
        /// </summary>
        cdmTypeClass.CdmUploadFileType[] GetFilesToUploadSingleItem();

        long GetTotalBytes();

        /// <summary>
        /// Each page is itself an IGetUploadFiles, so a page carries its own files and its own
        /// progress state.
        /// </summary>
        IGetUploadFiles[] CompoundObjectUploadPages();

        string Title { get; }

        string TitlePreview { get; }

        string Application { get; }

        string CollectionAlias { get; }

        string ServerURL { get; }

        string ProfileLocation { get; }

        string Username { get; }

        string Password { get; }

        string CisoPtr { get; set; }

        string ObjectFileName { get; set; }

        string MetadataFileName { get; set; }

        string IconFileName { get; set; }

        string ErrorMessage { get; set; }

        string LocalCDOCfolder { get; set; }

        string GetFileCopyLocation { get; }

        bool IsUpdate { get; }

        bool IsCompoundObject { get; }

        bool GrabbedByThread { get; set; }

        bool HaveError { get; set; }

        bool GenerateFullFile { get; set; }

        bool Locked { get; set; }

        int PercentCompleted { get; set; }

        int PageCount { get; }

        double CurrentRate { get; set; }

        long TotalBytesTransferred { get; set; }

        cdmTypeClass.ItemType GetCDMType { get; }

        cdmTypeClass.UploadMethod UploadMethod { get; }

        ICDMCRED credItem { get; set; }
    }
}
