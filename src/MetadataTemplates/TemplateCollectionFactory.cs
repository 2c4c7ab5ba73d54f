/*
 * Maps each TemplateNames value to its cdmTemplateCollection subclass through one shared instance,
 * so callers get a fresh collection over the given metadata fields without naming the subclass.
 */
namespace SOLRINOR.MetadataTemplates
{
    /// <summary>
    /// Creates the template collection class that belongs to a template name.
    /// </summary>
    public sealed class TemplateCollectionFactory
    {
        /// <summary>
        /// Created by the static initializer; since the constructor is private, this is the only
        /// instance.
        /// </summary>
        private static readonly TemplateCollectionFactory p_Instance = new TemplateCollectionFactory();

        private TemplateCollectionFactory()
        {
        }

        public static TemplateCollectionFactory Instance
        {
            get { return p_Instance; }
        }

        /// <summary>
        /// A new, empty template collection of the class for name, over the given metadata fields;
        /// null for a name with no class.
        /// </summary>
        public cdmTemplateCollection CreateTemplateCollection(cdmTemplateCollection.TemplateNames name, cdmMetadata[] metadataFields)
        {
            // Every case builds a new object, so two calls with the same name never share a
            // collection. Default yields the base class itself. Video yields
            // cdmTemplateCollectionVideoEx, whose constructor sets Active to false and the file
            // types to MPG, MOV, AVI and MP4.
            switch (name)
            {
                case cdmTemplateCollection.TemplateNames.Default:
                    return new cdmTemplateCollection(metadataFields);
                case cdmTemplateCollection.TemplateNames.Image:
                    return new cdmTemplateCollectionImage(metadataFields);
                case cdmTemplateCollection.TemplateNames.CPD:
                    return new cdmTemplateCollectionCpd(metadataFields);
                case cdmTemplateCollection.TemplateNames.TIF:
                    return new cdmTemplateCollectionTiff(metadataFields);
                case cdmTemplateCollection.TemplateNames.PDF:
                    return new cdmTemplateCollectionPdf(metadataFields);
                case cdmTemplateCollection.TemplateNames.JPG:
                    return new cdmTemplateCollectionJpeg(metadataFields);
                case cdmTemplateCollection.TemplateNames.JPEG2000:
                    return new cdmTemplateCollectionJpeg2000(metadataFields);
                case cdmTemplateCollection.TemplateNames.Video:
                    return new cdmTemplateCollectionVideoEx(metadataFields);
                case cdmTemplateCollection.TemplateNames.Audio:
                    return new cdmTemplateCollectionAudioEx(metadataFields);
                case cdmTemplateCollection.TemplateNames.URL:
                    return new cdmTemplateCollectionUrlEx(metadataFields);
                // Any TemplateNames value not listed above returns null, so callers must check the
                // result before using it.
                default:
                    return null;
            }
        }
    }
}
