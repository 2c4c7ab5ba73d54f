using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Xml;

namespace SOLRINOR.MetadataTemplates
{
    /// <summary>
    /// Provides an abstract data type element.
    /// </summary>
    public abstract class AbstractTemplateFieldDataType
    {
        #region Data Members

        /// <summary>
        /// The p_ children
        /// </summary>
        private List<AbstractTemplateFieldDataType> p_Children;

        /// <summary>
        /// The p_ default child
        /// </summary>
        private AbstractTemplateFieldDataType p_DefaultChild;

        /// <summary>
        /// The p_ parent
        /// </summary>
        private AbstractTemplateFieldDataType p_Parent;

        /// <summary>
        /// Trace switch for template field data types
        /// </summary>
        protected static TraceSwitch tsTemplateFieldDataType = new TraceSwitch("tsTemplateFieldDataType", "Trace switch for template data types");

        /// <summary>
        /// The p_ file
        /// </summary>
        private string p_File;

        #endregion Data Members

        #region Public Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name { get; set; }

        #endregion Public Properties

        #region File Property

        /// <summary>
        /// Gets or sets the file.
        /// </summary>
        /// <value>The file.</value>
        public string File
        {
            // Only subclasses can read the path back, while any caller can set it, and every
            // file-based Apply reads it.
            protected get
            {
                return p_File;
            }
            set
            {
                // A null or empty path is rejected before the disk is checked, so File never holds
                // an empty value.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException();
                }

                // The check happens only when the value is set, so a file deleted afterwards still
                // passes to Apply.
                if (false == System.IO.File.Exists(value))
                {
                    throw new FileNotFoundException();
                }

                p_File = value;
            }
        }

        #endregion File Property

        #region Public Methods

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public abstract string Apply(string[] parameters);

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Gets or sets the identifier of this <see cref="AbstractTemplateFieldDataType"/>.
        /// </summary>
        /// <value>The identifier.</value>
        public int Identifier
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public AbstractTemplateFieldDataType Parent
        {
            get
            {
                return p_Parent;
            }

            protected set
            {
                p_Parent = value;
            }
        }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractTemplateFieldDataType"/> class.
        /// </summary>
        public AbstractTemplateFieldDataType()
        {
            // Parent stays null for group types; only TemplateFieldDataType sets it, and its Apply
            // depends on that link.
            this.Parent = null;
            this.p_Children = new List<AbstractTemplateFieldDataType>();
            this.DefaultChild = null;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <returns></returns>
        public AbstractTemplateFieldDataType[] GetChildren()
        {
            // A copy is returned, so callers cannot add to or reorder the list; AddChild is the
            // only way in.
            return p_Children.ToArray();
        }

        /// <summary>
        /// Sorts the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public static AbstractTemplateFieldDataType[] Sort(AbstractTemplateFieldDataType[] input)
        {
            // A null input gives null back rather than an empty array.
            if (null == input)
            {
                return null;
            }

            // With zero or one item the same array is returned, not a copy, so only longer inputs
            // are safe to change without touching the caller's array.
            if (input.Length <= 1)
            {
                return input;
            }

            // Longer inputs are copied first, so the caller's array keeps its order.
            AbstractTemplateFieldDataType[] output = new AbstractTemplateFieldDataType[input.Length];
            input.CopyTo(output, 0);

            //make left range with 1 element, sorted
            //iterate over range,
            //  sift element left to its place

            for (uint j = 1; j < output.Length; j++)
            {
                uint i = j;
                AbstractTemplateFieldDataType itemToMove = output[j];

                // This is an insertion sort by Name using the culture-sensitive String.Compare.
                // The check is "greater than 0", so equal names never move past each other and
                // keep their input order. For example, names C, A, B give A, B, C after two
                // passes. Name is read for every item compared, so a type whose Name getter throws
                // cannot be sorted.
                while ((i > 0) && (0 < String.Compare(output[i - 1].Name, itemToMove.Name)))
                {
                    output[i] = output[i - 1];
                    // i is unsigned, and the i > 0 test above stops it before it would wrap below
                    // zero.
                    i--;
                }
                output[i] = itemToMove;
            }

            return output;
        }

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="fieldToAdd">The field to add.</param>
        /// <returns></returns>
        public void AddChild(AbstractTemplateFieldDataType fieldToAdd)
        {
            p_Children.Add(fieldToAdd);
        }

        #endregion Public Methods



        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance has children.
        /// </summary>
        /// <value><c>true</c> if this instance has children; otherwise, <c>false</c>.</value>
        public bool HasChildren
        {
            get
            {
                // GetChildren copies the list, so every call to this property allocates an array.
                if (this.GetChildren().Length > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the default child.
        /// </summary>
        /// <value>The default child.</value>
        public AbstractTemplateFieldDataType DefaultChild
        {
            get
            {
                // When no default is set, the first child added acts as the default, so the order
                // of AddChild calls decides it.
                if ((null == p_DefaultChild) && this.HasChildren)
                {
                    return this.GetChildren()[0];
                }

                return p_DefaultChild;
            }

            set
            {
                p_DefaultChild = value;
            }
        }

        #endregion Public Properties
    }

    #region Universal Types

    /// <summary>
    /// represents a predefined data type that outputs plain text.
    /// </summary>
    public class cdmTemplateFieldDataTypeText : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Initializes the <see cref="cdmTemplateFieldDataTypeText"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeText()
        {
            // Identifier 0 is shared with cdmTemplateFieldDataTypeDate, so Identifier alone cannot
            // tell these two types apart.
            Identifier = 0;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                // The display name comes from resources, and setting it always throws, as in all
                // the fixed types below.
                return Properties.Resources.TemplateFieldTypes_Text;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            // The text is passed through unchanged; an empty array throws
            // IndexOutOfRangeException.
            return parameters[0];
        }
    }

    /// <summary>
    /// represents a predefined data type that detects and outputs the mime type of a file.
    /// </summary>
    public class cdmTemplateFieldDataTypeMimeType : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFieldTypes_MimeType;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Initializes the <see cref="cdmTemplateFieldDataTypeMimeType"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeMimeType()
        {
            Identifier = 1;
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            // File must be set before this is called, because the parameters are not read here.
            cdmFileType.FileTypeInformation info = cdmFileType.GetFileTypeInformation(File);
            return info.MimeType.ToString();
        }
    }

    /// <summary>
    /// Represents a  predefined data type that generates a CRC value.
    /// </summary>
    public class cdmTemplateFieldDataTypeChecksum : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        /// <exception cref="System.NotImplementedException"></exception>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFieldTypes_Checksum;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// The native call writes the CRC through a 64-bit ref argument; its Int32 return value is
        /// not checked here.
        /// </summary>
        [DllImport("dmUtilities.dll", EntryPoint = "crc32W", CharSet = CharSet.Unicode, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static private extern Int32 crc32W(string szFilename, ref UInt64 iCrc);

        /// <summary>
        /// Initializes the <see cref="cdmTemplateFieldDataTypeChecksum"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeChecksum()
        {
            Identifier = 2;
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            // iCrc starts at 0, so if the native call leaves it unchanged the result is "0".
            UInt64 iCrc = 0;
            crc32W(File, ref iCrc);
            // The CRC is returned as an unsigned decimal string, for example 305419896, not as
            // hex.
            return iCrc.ToString();
        }
    }

    /// <summary>
    /// represents a predefined data type that inputs the size of a file.
    /// </summary>
    public class cdmTemplateFieldDataTypeFileSize : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFieldTypes_FileSize;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            FileInfo fileInfo = new FileInfo(File);
            // The byte count is inserted into a format string from resources, so the unit text and
            // layout come from that resource.
            return string.Format(SOLRINOR.Resources.ApplicationStrings.TemplateCreatorFileSizeValue, fileInfo.Length);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="cdmTemplateFieldDataTypeFileSize"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeFileSize()
        {
            Identifier = 3;
        }
    }

    /// <summary>
    /// represents a predefined data type that inputs the filename.
    /// </summary>
    public class cdmTemplateFieldDataTypeFileName : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        /// <exception cref="System.NotImplementedException"></exception>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFieldTypes_FileName;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            // Only the name and extension are returned; the directory part of File is dropped.
            return System.IO.Path.GetFileName(File);
        }

        /// <summary>
        /// Initializes the <see cref="cdmTemplateFieldDataTypeFileName"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeFileName()
        {
            Identifier = 4;
        }
    }

    /// <summary>
    /// represents a predefined data type that inputs the current windows username.
    /// </summary>
    public class cdmTemplateFieldDataTypeWindowsUserName : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFieldTypes_UserName;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            WindowsIdentity id = WindowsIdentity.GetCurrent();
            return id.Name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="cdmTemplateFieldDataTypeWindowsUserName"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeWindowsUserName()
        {
            Identifier = 5;
        }
    }

    /// <summary>
    /// represents a predefined data type that imports data from a .txt file in a given directory.
    /// </summary>
    public class cdmTemplateFieldDataTypeDirectoryImport : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Initializes the <see cref="cdmTemplateFieldDataTypeDirectoryImport"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeDirectoryImport()
        {
            Identifier = 6;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFieldTypes_DirectoryImport;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            // parameters[0] is the directory that holds the side-car files and parameters[1] is
            // the item's path; File is not used here.
            string directory = parameters[0];
            string currentFile = parameters[1];
            string textToReturn = "";
            // The side-car file has the item's base name with .txt. For example, directory D and
            // file photo.tif give D\photo.txt; the folder part of currentFile is ignored.
            string metadataFilename = Path.Combine(directory, Path.GetFileNameWithoutExtension(currentFile) + ".txt");
            if (System.IO.File.Exists(metadataFilename))
            {
                // ReadAllText detects the encoding from a byte order mark and otherwise reads
                // UTF-8.
                textToReturn = System.IO.File.ReadAllText(metadataFilename);
            }

            // A missing side-car file gives an empty string rather than an error.
            return textToReturn;
        }
    }

    /// <summary>
    /// represents a predefined data type that inputs the file extension.
    /// </summary>
    public class cdmTemplateFieldDataTypeFileExtension : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFieldTypes_FileExtension;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            string myExtension = System.IO.Path.GetExtension(File);
            // Substring(1) removes the leading dot, so "scan.TIF" gives "TIF" with the case kept.
            // A file with no extension gives an empty string from GetExtension, and that empty
            // string is returned as it is.
            return string.IsNullOrEmpty(myExtension) ? string.Empty : myExtension.Substring(1);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="cdmTemplateFieldDataTypeFileExtension"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeFileExtension()
        {
            Identifier = 7;
        }
    }

    /// <summary>
    /// represents a predefined data type that gathers an ocr data provider
    /// </summary>
    public class cdmTemplateFieldDataTypeOCR : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFullTextFieldTypes_OCR;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            // This type always returns an empty string; no OCR text is produced here.
            return "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="cdmTemplateFieldDataTypeOCR"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeOCR()
        {
            // This number sits outside the 0 to 7 range used by the other plain types.
            Identifier = 20;
        }
    }

    /// <summary>
    /// represents a predefined data type that inputs the current date
    /// </summary>
    public class cdmTemplateFieldDataTypeDate : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateDateFieldTypes_Date;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            // The date is whatever text the caller passes in; nothing is read from the clock here.
            return parameters[0];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="cdmTemplateFieldDataTypeDate"/> class.
        /// </summary>
        public cdmTemplateFieldDataTypeDate()
        {
            Identifier = 0;
        }
    }

    #endregion Universal Types

    #region CPD Types

    /// <summary>
    /// Represents a group of data types that map to CPD fields.
    /// </summary>
    public sealed class TemplateFieldCpdDataType : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// IDs for child types.
        /// </summary>
        private enum ChildrenType
        {
            /// <summary>
            /// the number of pages
            /// </summary>
            NumberOfPages = 8,
        }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        /// <exception cref="System.NotImplementedException"></exception>
        public override string Name
        {
            // Name always throws for this group, so instances cannot be sorted or shown by name,
            // while its children can.
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateFieldCpdDataType"/> class.
        /// </summary>
        public TemplateFieldCpdDataType()
        {
            // The child's internal name is the enum member name, which Apply later turns back into
            // the enum with Enum.Parse. Renaming the member changes both sides together, but any
            // saved templates that use the old name would no longer parse.
            TemplateFieldDataType child = new TemplateFieldDataType(this, TemplateFieldCpdDataType.ChildrenType.NumberOfPages.ToString(), (int)TemplateFieldCpdDataType.ChildrenType.NumberOfPages);
            this.AddChild(child);
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            string valueString = parameters[0];
            // Setting File checks that the file exists, so a missing file throws before the field
            // name is parsed.
            this.File = parameters[1];
            // Enum.Parse throws ArgumentException when the name does not match a member, so the
            // default branch below is reached only for a numeric string that is not a defined
            // value.
            ChildrenType returnValueID = (ChildrenType)Enum.Parse(typeof(ChildrenType), valueString);
            switch (returnValueID)
            {
                case ChildrenType.NumberOfPages:
                    // The page count field always gives an empty string here.
                    return string.Empty;

                default:
                    throw new ApplicationException("type not found");
            }
        }
    }

    #endregion CPD Types

    #region EXIF Types

    /// <summary>
    /// Represents a group of data types that map to EXIF fields.
    /// </summary>
    public sealed class TemplateFieldExifDataType : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// IDs for EXIF data types.
        /// </summary>
        private enum ChildrenType
        {
            /// <summary>
            /// Exif Version
            /// </summary>
            ExifVersion = 500,

            /// <summary>
            /// F Number
            /// </summary>
            FNumber = 501,

            /// <summary>
            /// Exposure Time
            /// </summary>
            ExposureTime,

            /// <summary>
            /// Exposure PGN
            /// </summary>
            ExposureProgram,

            /// <summary>
            /// Spectral Sensitivity
            /// </summary>
            SpectralSensitivity,

            /// <summary>
            /// ISO Speed Ratings
            /// </summary>
            ISOSpeedRatings,

            /// <summary>
            /// Optoelectronic conversion factor
            /// </summary>
            OECF,

            /// <summary>
            /// Shutter Speed
            /// </summary>
            ShutterSpeedValue,

            /// <summary>
            /// Actual date and time of image acquisition
            /// </summary>
            DateTimeOriginal,

            /// <summary>
            /// Time of image creation
            /// </summary>
            DateTimeDigitized,

            /// <summary>
            /// Aperture size
            /// </summary>
            ApertureValue,

            /// <summary>
            /// Average intensity of image scene corrected by APEX system
            /// </summary>
            BrightnessValue,

            /// <summary>
            /// measured differential to the normal exposure the photo is taken at
            /// </summary>
            ExposureBiasValue,

            /// <summary>
            /// maximum lens aperture supported with optional lens.
            /// </summary>
            MaxApertureValue,

            /// <summary>
            /// A tag for subject distance.
            /// </summary>
            SubjectDistance,

            /// <summary>
            /// A tag for light metering.
            /// </summary>
            MeteringMode,

            /// <summary>
            /// A tag for light source, actually this means white balance setting.
            /// </summary>
            LightSource,

            /// <summary>
            /// A tag for flash status.
            /// </summary>
            Flash,

            /// <summary>
            /// Focal length of the lens used to generate the image in mm.
            /// </summary>
            FocalLength,

            /// <summary>
            /// A tag for subject position.
            /// </summary>
            SubjectArea,

            /// <summary>
            /// Strobe energy during image capture.
            /// </summary>
            FlashEnergy,

            /// <summary>
            /// A tag for camera spatial frequency.
            /// </summary>
            SpatialFrequencyResponse,

            /// <summary>
            /// Width of focal plane measured in FocalPlaneResolutionUnit.
            /// </summary>
            FocalPlaneXResolution,

            /// <summary>
            /// Height of focal plane measured in FocalPlaneResolutionUnit.
            /// </summary>
            FocalPlaneYResolution,

            /// <summary>
            /// Specifies unit of measurement for FocalPlane(X|Y)Resolution fields.
            /// </summary>
            FocalPlaneResolutionUnit,

            /// <summary>
            /// Locaton of primary subject in scene.
            /// </summary>
            SubjectLocation,

            /// <summary>
            /// Selected exposure index.
            /// </summary>
            ExposureIndex,

            /// <summary>
            /// Image sensor technology.
            /// </summary>
            SensingMethod,

            /// <summary>
            /// Specifies image source.
            /// </summary>
            FileSource,

            /// <summary>
            /// Specifies scene type.
            /// </summary>
            SceneType,

            /// <summary>
            /// Color filter array pattern
            /// </summary>
            CFAPattern,

            /// <summary>
            /// Special processing (yes/no)
            /// </summary>
            CustomRendered,

            /// <summary>
            /// Specifies exposure mode.
            /// </summary>
            ExposureMode,

            /// <summary>
            /// Specifies white balance.
            /// </summary>
            WhiteBalance,

            /// <summary>
            /// Equivalent digital zoom
            /// </summary>
            DigitalZoomRatio,

            /// <summary>
            /// Equivalent focal length in 35mm film media
            /// </summary>
            FocalLengthIn35mmFilm,

            /// <summary>
            /// Classification of scene capture permitted scene types
            /// </summary>
            SceneCaptureType,

            /// <summary>
            /// Setting of gain control
            /// </summary>
            GainControl,

            /// <summary>
            /// Low or High contrast
            /// </summary>
            Contrast,

            /// <summary>
            /// Low or High saturation
            /// </summary>
            Saturation,

            /// <summary>
            /// Low or High sharpness
            /// </summary>
            Sharpness,

            /// <summary>
            /// Changes made to image sensor during image capture.
            /// </summary>
            DeviceSettingDescription,

            /// <summary>
            /// Distance of camera from subject
            /// </summary>
            SubjectDistanceRange,

            /// <summary>
            /// Reference No. of the image
            /// </summary>
            ImageUniqueID,

            /// <summary>
            /// How compressed data is encoded.
            /// </summary>
            ComponentsConfiguration,

            /// <summary>
            /// Units of compression level for JPEG
            /// </summary>
            CompressedBitsPerPixel,

            /// <summary>
            /// Possibly issues associated with camera manufacturer.
            /// </summary>
            MakerNote,

            /// <summary>
            /// A tag for user comments.
            /// </summary>
            UserComment,

            /// <summary>
            /// Fractions of seconds for DateTime
            /// </summary>
            SubSecTime,

            /// <summary>
            /// Fractions of seconds for DateTimeOriginal
            /// </summary>
            SubSecTimeOriginal,

            /// <summary>
            /// Fractions of seconds for DateTimeDigitized
            /// </summary>
            SubSecTimeDigitized,

            /// <summary>
            /// A tag for Flashpix format version supported by a FPXR file.
            /// </summary>
            FlashpixVersion,

            /// <summary>
            /// A type of color space for a photo.
            /// </summary>
            ColorSpace,

            /// <summary>
            /// Color Scheme components
            /// </summary>
            PixelXDimension,

            /// <summary>
            /// Color Scheme components
            /// </summary>
            PixelYDimension,

            /// <summary>
            /// The file name for the sound that was recorded at the same time
            ///  the image was taken.
            /// </summary>
            RelatedSoundFile,

            /// <summary>
            /// Date and time when the file was most recently modified
            /// </summary>
            DateTime = 556,

            /// <summary>
            /// Title of an image
            /// </summary>
            ImageDescription = 557,

            /// <summary>
            /// Manufacturer of image input equipment
            /// </summary>
            Make = 558,

            /// <summary>
            /// Model of image input equipment used
            /// </summary>
            Model = 559,

            /// <summary>
            /// The software used
            /// </summary>
            Software = 560,

            /// <summary>
            /// Artist
            /// </summary>
            Artist = 561,

            /// <summary>
            /// Copyright holder
            /// </summary>
            Copyright = 562,

            /// <summary>
            /// Color Scheme Components
            /// </summary>
            WhitePoint = 563,

            /// <summary>
            /// Color Scheme Componetns
            /// </summary>
            PrimaryChromaticities = 564,

            /// <summary>
            /// Color Scheme Components
            /// </summary>
            TransferFunction = 565,

            /// <summary>
            /// Color Scheme Components
            /// </summary>
            YCbCrCoefficients = 566,

            /// <summary>
            /// Color Scheme Components
            /// </summary>
            ReferenceBlackWhite = 567,

            /// <summary>
            /// Image data location
            /// </summary>
            StripOffsets = 568,

            /// <summary>
            /// Number of rows per strip
            /// </summary>
            RowsPerStrip = 569,

            /// <summary>
            /// Bytes per compressed strip
            /// </summary>
            StripByteCounts = 570,

            /// <summary>
            /// Offset to compressed data.
            /// </summary>
            JPEGInterchangeFormat = 571,

            /// <summary>
            /// Bytes of compressed data
            /// </summary>
            JPEGInterchangeFormatLength = 572,

            /// <summary>
            /// Image width in pixels
            /// </summary>
            ImageWidth = 573,

            /// <summary>
            /// Image height in pixels
            /// </summary>
            ImageLength = 574,

            /// <summary>
            /// Bits per image component
            /// </summary>
            BitsPerSample = 575,

            /// <summary>
            /// Ccompression scheme used
            /// </summary>
            Compression = 576,

            /// <summary>
            /// Specifies color space
            /// </summary>
            PhotometricInterpretation = 577,

            /// <summary>
            /// Clockwise orientation of image in degrees
            /// </summary>
            Orientation = 578,

            /// <summary>
            /// Number of image components per pixel
            /// </summary>
            SamplesPerPixel = 579,

            /// <summary>
            /// Image data organization, interleaved or planar
            /// </summary>
            PlanarConfiguration = 580,

            /// <summary>
            /// Used in JPEG compression
            /// </summary>
            YCbCrSubsampling = 581,

            /// <summary>
            /// Used in JPEG compression
            /// </summary>
            YCbCrPositioning = 582,

            /// <summary>
            /// Summary of image resolutions
            /// </summary>
            XResolution = 583,

            /// <summary>
            /// Summary of image resolutions
            /// </summary>
            YResolution = 584,

            /// <summary>
            /// Summary of image resolutions
            /// </summary>
            ResolutionUnit = 585,

            /// <summary>
            /// GPS Version Id.
            /// This tag's value is a GPS tag's version.
            /// </summary>
            GPSVersionID,

            /// <summary>
            /// Latitude references
            /// </summary>
            GPSLatitudeRef,

            /// <summary>
            /// Latitude
            /// </summary>
            GPSLatitude,

            /// <summary>
            /// Longitude references
            /// </summary>
            GPSLongitudeRef,

            /// <summary>
            /// Longitude
            /// </summary>
            GPSLongitude,

            /// <summary>
            /// Altitude references
            /// </summary>
            GPSAltitudeRef,

            /// <summary>
            /// Altitude in meters
            /// </summary>
            GPSAltitude,

            /// <summary>
            /// UTC Time Stamp
            /// </summary>
            GPSTimeStamp,
            /// <summary>
            /// GPS satelites used for measurements
            /// </summary>
            GPSSatellites,

            /// <summary>
            /// Status of GPS receiver when image was recorded
            /// </summary>
            GPSStatus,

            /// <summary>
            /// Status of GPS receiver when image was recorded
            /// </summary>
            GPSMeasureMode,

            /// <summary>
            /// Status of GPS receiver when image was recorded
            /// </summary>
            GPSDOP,

            /// <summary>
            /// Speed of GPS receiver
            /// </summary>
            GPSSpeedRef,

            /// <summary>
            /// Speed of GPS receiver
            /// </summary>
            GPSSpeed,

            /// <summary>
            /// Reference for direction of movement
            /// </summary>
            GPSTrackRef,

            /// <summary>
            /// Direction of movement
            /// </summary>
            GPSTrack,

            /// <summary>
            /// Reference for direction of image
            /// </summary>
            GPSImgDirectionRef,

            /// <summary>
            /// Direction of Image
            /// </summary>
            GPSImgDirection,

            /// <summary>
            /// Geodetic survey data used by GPS receiver
            /// </summary>
            GPSMapDatum,

            /// <summary>
            /// Reference for latitude of destination
            /// </summary>
            GPSDestLatitudeRef,

            /// <summary>
            /// Latitude of destination
            /// </summary>
            GPSDestLatitude,

            /// <summary>
            /// Reference for longitude of destination
            /// </summary>
            GPSDestLongitudeRef,

            /// <summary>
            /// Longitude of destination
            /// </summary>
            GPSDestLongitude,

            /// <summary>
            /// Reference for bearing of destination
            /// </summary>
            GPSDestBearingRef,

            /// <summary>
            /// Bearing of destination
            /// </summary>
            GPSDestBearing,

            /// <summary>
            /// Reference for distance to destination
            /// </summary>
            GPSDestDistanceRef,

            /// <summary>
            /// Distance to destination
            /// </summary>
            GPSDestDistance,

            /// <summary>
            /// A character string recording the name of the method.
            /// </summary>
            GPSProcessingMethod = 613,

            /// <summary>
            /// A character string recording the name of the GPS area.
            /// </summary>
            GPSAreaInformation = 614,

            /// <summary>
            /// A character string recording date and time information relative to UTC
            /// </summary>
            GPSDateStamp = 615,

            /// <summary>
            /// Indicates whether differential correction is applied to the GPS receiver.
            /// </summary>
            GPSDifferential = 616,

            /// <summary>
            /// Indicates the identification of the Interoperability rule.
            /// </summary>
            InteroperabilityIndex
        };

        /// <summary>
        /// These three fields cache the last EXIF XML so that reading several fields from one file
        /// calls the image library only once.
        /// </summary>
        private string p_ExifXmlBuffer;
        private bool p_FetchedImageData;
        private string p_CurrentFile;

        private string ExifXmlBuffer
        {
            get
            {
                return p_ExifXmlBuffer;
            }
            set
            {
                p_ExifXmlBuffer = value;
            }
        }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFieldTypes_EXIF;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        private bool FetchedImageData
        {
            get
            {
                return p_FetchedImageData;
            }
            set
            {
                p_FetchedImageData = value;
            }
        }

        private string CurrentFile
        {
            get
            {
                return p_CurrentFile;
            }
            set
            {
                p_CurrentFile = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateFieldExifDataType"/> class.
        /// </summary>
        /// <exception cref="ApplicationException"></exception>
        public TemplateFieldExifDataType()
            : base()
        {
            // Identifier 50 marks the EXIF group. Its children take their identifiers from the
            // exif configuration, not from the ChildrenType values.
            this.Identifier = 50;

            this.FetchedImageData = false;
            try
            {
                // The child fields come from the "exif" section of the application config, one
                // child per key, using the first value of that key as the identifier. A missing
                // section or a value that is not an integer becomes an ApplicationException. A key
                // with no values fails at fieldValues[0] with an exception that is not caught
                // here.
                System.Collections.Specialized.NameValueCollection exifConfiguration = (System.Collections.Specialized.NameValueCollection)System.Configuration.ConfigurationManager.GetSection("exif");
                if (null == exifConfiguration)
                {
                    throw new ArgumentNullException();
                }
                for (int iCounter = 0; iCounter < exifConfiguration.Count; iCounter++)
                {
                    string fieldKey = exifConfiguration.GetKey(iCounter);
                    string[] fieldValues = exifConfiguration.GetValues(iCounter);
                    TemplateFieldDataType newElement = new TemplateFieldDataType(this, fieldKey, Convert.ToInt32(fieldValues[0]));
                    this.AddChild(newElement);

                    // The first config entry becomes the default child explicitly, which gives the
                    // same result as the getter's fallback.
                    if (0 == iCounter)
                    {
                        DefaultChild = newElement;
                    }
                }
            }
            catch (System.FormatException)
            {
                throw new ApplicationException(global::SOLRINOR.Resources.ErrorMessages.ExifConfigReading);
            }
            catch (ArgumentNullException)
            {
                throw new ApplicationException(global::SOLRINOR.Resources.ErrorMessages.ExifConfigReading);
            }
        }

        /// <summary>
        /// Gets the embedded data.
        /// </summary>
        /// <param name="srcFile">The file.</param>
        private void GetEmbeddedData(string srcFile)
        {
            // FetchedImageData is never set to true, so the first test always passes and the data
            // is reloaded on every call. The library is given srcFile, but the cache key is File,
            // so the two can refer to different files.
            if ((!FetchedImageData) || (CurrentFile != File))
            {
                ExifXmlBuffer =
                    CaldaLix.dmImageLibWrapper.GetEXIFMetadata(srcFile);
                // The XML is scrubbed before being stored, so Apply only ever sees the scrubbed
                // form.
                ExifXmlBuffer = CONTENTdmWebAccess.ScrubXml(ExifXmlBuffer);
                CurrentFile = File;
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            string valueString = parameters[0];
            string srcFile = parameters[1];

            GetEmbeddedData(srcFile);

            // When the file has no EXIF data, or scrubbing leaves an empty string, every field is
            // empty rather than an error.
            if (string.IsNullOrEmpty(ExifXmlBuffer))
            {
                return string.Empty;
            }

            XmlReader fileMetadataReader;

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            System.IO.StringReader fileMetadataReaderSource = new System.IO.StringReader(ExifXmlBuffer);

            // Fragment level lets the buffer hold several top-level elements.
            // CheckCharacters=false lets through control characters that XML forbids, which camera
            // text can contain.
            readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;
            readerSettings.CheckCharacters = false;

            fileMetadataReader = XmlReader.Create(fileMetadataReaderSource, readerSettings);
            // MoveToContent skips a declaration or leading nodes so the loop starts on the first
            // element.
            fileMetadataReader.MoveToContent();

            try
            {
                do
                {
                    if (fileMetadataReader.NodeType == XmlNodeType.Element)
                    {
                        string name = fileMetadataReader.Name;
                        // The element name is compared as an exact, case-sensitive string with the
                        // config key. Only the first matching element is returned, and a repeated
                        // tag gives its first value only.
                        if (valueString == name)
                        {
                            // ReadElementContentAsString throws XmlException if the element has
                            // child elements, and that is handled by the catch below as an empty
                            // result.
                            return fileMetadataReader.ReadElementContentAsString();
                        }
                    }
                } while (fileMetadataReader.Read());
            }
            catch (XmlException ex)
            {
                Trace.WriteLineIf(tsTemplateFieldDataType.TraceError, 
                    String.Format("TemplateFieldExifDataType::Apply XmlException raised - {0}.", ex.Message));
                // Malformed XML is traced and treated as if the field were absent.
                return string.Empty;
            }
            finally
            {
                // The finally block closes both readers on every exit path, including the early
                // return of a found value.
                fileMetadataReaderSource.Close();
                fileMetadataReader.Close();
            }

            // A field that is not present in the EXIF data gives an empty string.
            return string.Empty;
        }
    } // End class TemplateFieldExifDataType

    #endregion EXIF Types

    #region Image types
    internal class TemplateFieldImageDataType : AbstractTemplateFieldDataType
    {
        #region Image types - Constants - Child members

        /// <summary>
        /// IDs for image metadata fields.
        /// </summary>
        private enum ChildrenType
        {
            Colorspace = 8,
            Height = 9,
            Width = 10,
            BitsPerSample = 11,
            SamplesPerPixel = 12,
            Resolution = 13,
        }

        #endregion

        /// <summary>
        /// These fields keep the last results of GetFileInfo, and each Apply call reads from them.
        /// </summary>
        private int height;
        private int width;
        private int xRes;
        private int yRes;
        private int samplesPerPixel;
        private int bitsPerSample;
        private CaldaLix.dmImageLibWrapper.ResolutionUnit resUnits;
        private string colorSpace;

        private bool p_FetchedImageData;
        private string p_CurrentFile;

        public override string Name
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        bool FetchedImageData
        {
            get
            {
                return p_FetchedImageData;
            }
            set
            {
                p_FetchedImageData = value;
            }
        }

        string CurrentFile
        {
            get
            {
                return p_CurrentFile;
            }
            set
            {
                p_CurrentFile = value;
            }
        }

        void GetImageInformation()
        {
            // FetchedImageData is never set to true, so the image is read again on every Apply
            // call even when the file has not changed.
            if (!FetchedImageData || (CurrentFile != File))
            {
                CaldaLix.dmImageLibWrapper.GetFileInfo(File,
                out height,
                out width,
                out colorSpace,
                out xRes,
                out yRes,
                out resUnits,
                out bitsPerSample,
                out samplesPerPixel);

                CurrentFile = File;
            }
        }

        /// <summary>
        /// Initializes the <see cref="TemplateFieldImageDataType"/> class.
        /// </summary>
        public TemplateFieldImageDataType()
            : base()
        {
            // Identifier 100 marks the image group, and its children use ChildrenType values 8 to
            // 13. The CPD child's NumberOfPages is also 8, so identifiers are unique only within a
            // group.
            this.Identifier = 100;

            // Children are added in a fixed order, Height first, so Height becomes the default
            // child through the getter's fallback.
            TemplateFieldDataType newChild =
                new TemplateFieldDataType( this, TemplateFieldImageDataType.ChildrenType.Height.ToString(),
                (int)TemplateFieldImageDataType.ChildrenType.Height);
            this.AddChild(newChild);

            newChild =
                new TemplateFieldDataType(this, TemplateFieldImageDataType.ChildrenType.Width.ToString(),
                (int)TemplateFieldImageDataType.ChildrenType.Width);
            this.AddChild(newChild);
            newChild =
                new TemplateFieldDataType(this, TemplateFieldImageDataType.ChildrenType.BitsPerSample.ToString(),
                (int)TemplateFieldImageDataType.ChildrenType.BitsPerSample);
            this.AddChild(newChild);
            newChild =
                new TemplateFieldDataType(this, TemplateFieldImageDataType.ChildrenType.Colorspace.ToString(),
                (int)TemplateFieldImageDataType.ChildrenType.Colorspace);
            this.AddChild(newChild);
            newChild =
                new TemplateFieldDataType(this, TemplateFieldImageDataType.ChildrenType.Resolution.ToString(),
                (int)TemplateFieldImageDataType.ChildrenType.Resolution);
            this.AddChild(newChild);
            newChild =
                new TemplateFieldDataType(this, TemplateFieldImageDataType.ChildrenType.SamplesPerPixel.ToString(),
                (int)TemplateFieldImageDataType.ChildrenType.SamplesPerPixel);
            this.AddChild(newChild);

            FetchedImageData = false;
            // An empty starting name keeps the cache check from ever matching before the first
            // read.
            CurrentFile = string.Empty;
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <exception cref="ApplicationException"></exception>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            string valueString = parameters[0];
            // Setting File checks that the path exists before the image library is called.
            this.File = parameters[1];
            ChildrenType returnValueID = (ChildrenType)Enum.Parse(typeof(ChildrenType), valueString);

            GetImageInformation();

            switch (returnValueID)
            {
                case ChildrenType.Height:
                    return height.ToString();
                case ChildrenType.Width:
                    return width.ToString();
                case ChildrenType.BitsPerSample:
                    return bitsPerSample.ToString();
                case ChildrenType.Colorspace:
                    return colorSpace;
                case ChildrenType.Resolution:
                    // Only the horizontal resolution is returned; yRes and resUnits are read but
                    // not included in the output.
                    return xRes.ToString();
                case ChildrenType.SamplesPerPixel:
                    return samplesPerPixel.ToString();
                default:
                    throw new ApplicationException("type not found");
            }
        }
    }
    #endregion

    #region Generic types

    /// <summary>
    /// represents a predefined data type that is generated programmatically (for example from EXIF/IPTC files)
    /// </summary>
    sealed class TemplateFieldDataType : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                if (string.IsNullOrEmpty(p_PublicName))
                {
                    // The display name is looked up under the resource key "TemplateFieldTypes_"
                    // plus the internal name. For example, "Height" looks up
                    // TemplateFieldTypes_Height and falls back to "Height" if no such resource
                    // exists.
                    string publicIdentifier = String.Format("TemplateFieldTypes_{0}", p_InternalName);
                    // The name is cached after the first lookup, so the resources are read once
                    // per instance and a change of UI culture afterwards is not picked up.
                    System.Resources.ResourceManager rm = new ResourceManager("SOLRINOR.Properties.Resources", Assembly.GetExecutingAssembly());

                    p_PublicName = rm.GetString(publicIdentifier);
                    if (string.IsNullOrEmpty(p_PublicName))
                    {
                        p_PublicName = p_InternalName;
                    }
                }

                return p_PublicName;
            }

            set
            {
                throw new System.NotImplementedException();
            }
        }

        private string p_InternalName;
        private string p_PublicName;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateFieldDataType"/> class.
        /// </summary>
        /// <param name="_parent">The parent.</param>
        /// <param name="stringIdentifier">The string identifier.</param>
        /// <param name="internalIndentifier">The internal indentifier.</param>
        public TemplateFieldDataType(AbstractTemplateFieldDataType _parent, string stringIdentifier, int internalIndentifier)
            : base()
        {
            this.Parent = _parent;
            p_InternalName = stringIdentifier;
            p_PublicName = "";
            this.Identifier = internalIndentifier;
        }

        /// <summary>
        /// Applies the specified identifier.
        /// </summary>
        /// <param name="stringIdentifier">The string identifier.</param>
        /// <returns></returns>
        public override string Apply(string[] stringIdentifier)
        {
            // The arguments passed in are ignored. The parent receives this field's internal name
            // and this child's File, so File must be set on the child, not on the parent, and
            // reading it throws nothing if it is unset but passes null.
            string[] parameters = { p_InternalName, this.File };
            return this.Parent.Apply(parameters);
        }
    }

    #endregion

    #region IPTC Types

    /// <summary>
    /// Represents a group of data types that map to IPTC fields.
    /// </summary>
    public sealed class TemplateFieldIptcDataType : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// IDs for image metadata fields.
        /// </summary>
        private enum ChildrenType
        {
            /// <summary>
            /// These values only name the children; the real children and their identifiers come
            /// from the "iptc" config section, so this enum is not used there.
            /// </summary>
            RecordVersion = 201,
            ObjectTypeReference,
            IntellectualGenre,
            Title,
            EditStatus,
            EditorialUpdate,
            Urgency,
            SubjectCode,
            Category,
            SupplementalCategories,
            FixtureIdentifier,
            subject,
            ContentLocationCode,
            ContentLocationName,
            ReleaseDate,
            ReleaseTime,
            ExpirationDate,
            ExpirationTime,
            Instructions,
            ActionAdvised,
            ReferenceService,
            ReferenceDate,
            ReferenceNumber,
            DateCreated,
            TimeCreated,
            DigitalCreationDate,
            DigitalCreationTime,
            OriginatingProgram,
            ProgramVersion,
            ObjectCycle,
            ByLine,
            ByLineTitle,
            City,
            Location,
            State,
            CountryCode,
            Country,
            TransmissionReference,
            Headline,
            Credit,
            Source,
            CopyrightNotice,
            ContactInfoDetails,
            CaptionAbstract,
            CaptionWriter,
            RasterizedCaption,
            ImageType,
            ImageOrientation,
            LanguageIdentifier
        };

        private string p_IptcXmlBuffer;
        private string IptcXmlBuffer
        {
            get
            {
                return p_IptcXmlBuffer;
            }
            set
            {
                p_IptcXmlBuffer = value;
            }
        }
        public override string Name
        {
            get
            {
                return Properties.Resources.TemplateFieldTypes_IPTC;
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateFieldIptcDataType"/> class.
        /// </summary>
        /// <exception cref="ApplicationException"></exception>
        public TemplateFieldIptcDataType()
            : base()
        {
            // The IPTC children are built from configuration in the same way as the EXIF group,
            // and the same errors are turned into the IPTC message.
            this.Identifier = 200;

            try
            {
                System.Collections.Specialized.NameValueCollection iptcConfiguration = (System.Collections.Specialized.NameValueCollection)System.Configuration.ConfigurationManager.GetSection("iptc");
                if (null == iptcConfiguration)
                {
                    throw new ArgumentNullException();
                }
                for (int iCounter = 0; iCounter < iptcConfiguration.Count; iCounter++)
                {
                    string fieldKey = iptcConfiguration.GetKey(iCounter);
                    string[] fieldValues = iptcConfiguration.GetValues(iCounter);
                    TemplateFieldDataType newElement = new TemplateFieldDataType(this, fieldKey, Convert.ToInt32(fieldValues[0]));
                    this.AddChild(newElement);

                    if (0 == iCounter)
                    {
                        DefaultChild = newElement;
                    }
                }
            }
            catch (System.FormatException)
            {
                throw new ApplicationException(global::SOLRINOR.Resources.ErrorMessages.IptcConfigReading);
            }
            catch (ArgumentNullException)
            {
                throw new ApplicationException(global::SOLRINOR.Resources.ErrorMessages.IptcConfigReading);
            }
        }
        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <exception cref="ApplicationException"></exception>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            string valueString = parameters[0];
            string srcFile = parameters[1];
            //get IPTC data (if any) from image
            IptcXmlBuffer =
                    CaldaLix.dmImageLibWrapper.GetIptcMetadata(srcFile);
            if (string.IsNullOrEmpty(IptcXmlBuffer))
            {
                return string.Empty;
            }

            IptcXmlBuffer = CONTENTdmWebAccess.ScrubXml(IptcXmlBuffer);

            XmlReader fileMetadataReader;

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            System.IO.StringReader fileMetadataReaderSource;
            string resultString = string.Empty;

            // Past the empty check above, this throws only if ScrubXml returns null; the parameter
            // name in the message refers to the EXIF buffer.
            if (null == IptcXmlBuffer)
            {
                throw new ArgumentNullException("ExifXmlBuffer");
            }

            fileMetadataReaderSource = new System.IO.StringReader(IptcXmlBuffer);

            readerSettings.ConformanceLevel = ConformanceLevel.Fragment;
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;
            readerSettings.CheckCharacters = false;

            fileMetadataReader = XmlReader.Create(fileMetadataReaderSource, readerSettings);
            fileMetadataReader.MoveToContent();

            try
            {
                do
                {
                    if (fileMetadataReader.NodeType == XmlNodeType.Element)
                    {
                        string name = fileMetadataReader.Name;
                        if (valueString == name)
                        {
                            //special treatment for multiple-value items
                            //e.g. KeywordList, which is multi-valued according to the IPTC spec
                            fileMetadataReader.Read();
                            if (!string.IsNullOrEmpty(resultString))
                            {
                                // Every element with a matching name is collected, so for example
                                // three keywords a, b and c become "a; b; c". A first value that
                                // is empty leaves resultString empty, so no separator is added in
                                // front of the next one.
                                resultString += "; ";    //yes, trailing space
                            }

                            resultString += fileMetadataReader.Value;
                        }
                    }
                } while (fileMetadataReader.Read());
            }
            catch (System.Xml.XmlException ex)
            {
                Trace.WriteLineIf(tsTemplateFieldDataType.TraceError,
                    String.Format("TemplateFieldIptcDataType::Apply XmlException raised - {0}.", ex.Message));
                return string.Empty;
            }
            finally
            {
                fileMetadataReaderSource.Close();
                fileMetadataReader.Close();
            }

            // Unlike EXIF, all matches are joined together, and a field with no match gives an
            // empty string.
            return resultString;
        }
    }

    #endregion

    #region Jpeg2000 Types

    /// <summary>
    /// A set of fields for Jpeg 2000 files.
    /// </summary>
    public sealed class TemplateFieldJpeg2000DataType : AbstractTemplateFieldDataType
    {
        /// <summary>
        /// IDs for image metadata fields.
        /// </summary>
        private enum ChildrenType
        {
            /// <summary>
            /// The values 14 to 18 follow on from the image group's 8 to 13.
            /// </summary>
            QualityLevels = 14,
            Progression,
            ResolutionLevels,
            Lossless,
            TileSize,
        };

        private bool p_FetchedJpeg2000Data;
        private string p_CurrentJpeg2000File;
        private int tileHeight;
        private int tileWidth;
        private int qualityLevels;
        private int resolutionLevels;
        private int xPrecinct;
        private int yPrecinct;
        private string progression;

        public override string Name
        {
            get
            {
                throw new System.NotImplementedException();
            }
            set
            {
                throw new System.NotImplementedException();
            }
        }

        bool FetchedJpeg2000Data
        {
            get
            {
                return p_FetchedJpeg2000Data;
            }
            set
            {
                p_FetchedJpeg2000Data = value;
            }
        }

        void GetJpeg2000Information()
        {
            // Once this has loaded, the values are reused until Apply is given another file.
            if (!FetchedJpeg2000Data || (p_CurrentJpeg2000File != File))
            {
                CaldaLix.dmImageLibWrapper.GetJpeg2000Info(File,
                out tileHeight,
                out tileWidth,
                out yPrecinct,
                out xPrecinct,
                out resolutionLevels,
                out qualityLevels,
                out progression);
                FetchedJpeg2000Data = true;
                p_CurrentJpeg2000File = File;
            }
        }

        /// <summary>
        /// Initializes the <see cref="TemplateFieldJpeg2000DataType"/> class.
        /// </summary>
        public TemplateFieldJpeg2000DataType()
            : base()
        {
            this.Identifier = 700;

            TemplateFieldDataType newChild;
            // Enum.GetValues returns the members in numeric order, so QualityLevels, value 14, is
            // the first child and the default.
            foreach (TemplateFieldJpeg2000DataType.ChildrenType id in Enum.GetValues(typeof(TemplateFieldJpeg2000DataType.ChildrenType)))
            {
                newChild = new TemplateFieldDataType(this, id.ToString(), (int)id);
                this.AddChild(newChild);
            }
        }

        /// <summary>
        /// Applies the specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <exception cref="ApplicationException"></exception>
        /// <returns></returns>
        public override string Apply(string[] parameters)
        {
            string valueString = parameters[0];
            this.File = parameters[1];
            // The file is validated and the name parsed before the cached check, so a bad name or
            // path throws even when data is already cached.
            ChildrenType returnValueID = (ChildrenType)Enum.Parse(typeof(ChildrenType), valueString);

            if (!FetchedJpeg2000Data || (p_CurrentJpeg2000File != File))
            {
                GetJpeg2000Information();
            }

            switch (returnValueID)
            {
                case ChildrenType.TileSize:
                    // The tile size is written as width,height, for example "1024,512" when the
                    // width is 1024 and the height is 512. The native call fills height first.
                    return string.Format("{0},{1}", tileWidth, tileHeight); ;
                case ChildrenType.Progression:
                    return progression;
                case ChildrenType.QualityLevels:
                    return qualityLevels.ToString();
                case ChildrenType.ResolutionLevels:
                    return resolutionLevels.ToString();
                case ChildrenType.Lossless:
                    // Lossless always gives an empty string, and the precinct values are read but
                    // never returned.
                    return "";
                default:
                    throw new ApplicationException("type not found");
            }
        }
    }
    #endregion Jpeg Types
}
