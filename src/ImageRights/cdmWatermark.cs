using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SOLRINOR.Resources;

namespace SOLRINOR.ImageRights
{
    /// <summary>
    /// This class represents the functionality of a watermark for CONTENTdm. Watermarks are the second type 
    /// of image rights. They are defined as files they are applied to thumbnails.
    /// </summary>
    public class cdmWatermark : cdmImageRights
    {
        /// <summary>
        /// returns the maximum value that opacity can have
        /// </summary>
        public const int MaximumOpacity = 100;

        /// <summary>
        /// returns the minimum value that opacity can have
        /// </summary>
        public const int MinimumOpacity = -100;

        /// <summary>
        /// Holds the opacity of the watermark
        /// </summary>
        private int p_Opacity;

        /// <summary>
        /// Gives access to the opacity for this image rights
        /// </summary>
        public int Opacity 
        {
            get { return this.p_Opacity; }
            // Opacity must lie in the range -100 to 100 inclusive. Values outside it throw
            // ArgumentOutOfRangeException.
            private set
            {
                if (cdmWatermark.MaximumOpacity < value)
                    throw new ArgumentOutOfRangeException(String.Format(ErrorMessages.InvalidWatermarkOpacity, cdmWatermark.MinimumOpacity, MaximumOpacity, value));
                if (MinimumOpacity > value)
                    throw new ArgumentOutOfRangeException(String.Format(ErrorMessages.InvalidWatermarkOpacity, cdmWatermark.MinimumOpacity, MaximumOpacity, value));
       
                this.p_Opacity = value; 
            }
        }

        /// <summary>
        /// Creates a new instance of cdmImageRights
        /// </summary>
        /// <param name="name">Gives the name of the image Right</param>
        /// <param name="file">Gives the file of the image right</param>
        /// <param name="profileFolder">Gives the profileFolder for image rights</param>
        /// <param name="opacity">opacity of the watermark</param>
        public cdmWatermark(String name, String file, int opacity, String profileFolder) : base(name, file, profileFolder)
        {
            // Runs after the base constructor, so name validation happens before opacity
            // validation.
            this.Opacity = opacity;
        }



        /// <summary>
        /// Formulates the multipart request needed for saving of the watermark to the server
        /// </summary>
        /// <param name="boundary"></param>
        /// <returns></returns>
        protected override Byte[] formulatePostRequest(String boundary)
        {
            Byte[] requestMessage;
            // Parts are sent in this order: CISODB, type, opacity, name, then iri only when
            // editing, then the file part last.
            String formdataBoundary = String.Format("--{0}\r\n" +
                                                    "Content-Disposition: form-data; name=\"CISODB\"\r\n\r\n" +
                                                    "{1}\r\n", boundary, cdmProfile.Instance.Collection.CollectionAlias);

            String type = String.Format("--{0}\r\n" +
                                "Content-Disposition: form-data; name=\"type\"\r\n\r\n" +
                                "watermark\r\n", boundary);

            String opacityBoundary = String.Format("--{0}\r\n" +
                                     "Content-Disposition: form-data; name=\"opacity\"\r\n\r\n" +
                                     "{1}\r\n", boundary, this.Opacity);

            String nameBoundary = String.Format("--{0}\r\n" +
                                  "Content-Disposition: form-data; name=\"name\"\r\n\r\n" +
                                  "{1}\r\n", boundary, this.ImageRightsName);

            String iriBoundary = null;
            if (!IsNewImageRight)
            {

                iriBoundary = String.Format("--{0}\r\n" +
                                  "Content-Disposition: form-data; name=\"iri\"\r\n\r\n" +
                                  "{1}\r\n", boundary, this.ImageRightsIdentifier);
            }

            // The file part always declares image/jpeg and carries ImageRightsFileName as given,
            // which may be a full path.
            String imagefileBoundary = String.Format("--{0}\r\n" +
                                       "Content-Disposition: file; name=\"CISOBROWSE\"; filename=\"{1}\"\r\nContent-Type: image/jpeg\r\n\r\n", boundary, this.ImageRightsFileName);

            FileStream myFile = null;
            Byte[] fileBytes;
            try
            {
                // The whole file is read into memory, because its length must be known for
                // ContentLength.
                myFile = new FileStream(this.ImageRightsFileName, FileMode.Open, FileAccess.Read);
                fileBytes = new Byte[myFile.Length];
                myFile.Read(fileBytes, 0, (int)myFile.Length);
            }
            finally
            {
                if (myFile != null)
                    myFile.Close();
            }
            Byte[] formDataBytes;
            if (IsNewImageRight)
                formDataBytes = Encoding.UTF8.GetBytes(formdataBoundary + type + opacityBoundary + nameBoundary + imagefileBoundary);
            else
                formDataBytes = Encoding.UTF8.GetBytes(formdataBoundary + type + opacityBoundary + nameBoundary + iriBoundary + imagefileBoundary);

            // The closing boundary is placed directly after the file bytes.
            Byte[] trailer = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            requestMessage = new Byte[formDataBytes.Length + fileBytes.Length + trailer.Length];
            System.Array.Copy(formDataBytes, requestMessage, formDataBytes.Length);
            fileBytes.CopyTo(requestMessage, formDataBytes.Length);
            trailer.CopyTo(requestMessage, formDataBytes.Length + fileBytes.Length);

            return requestMessage;
        }
    }
}
