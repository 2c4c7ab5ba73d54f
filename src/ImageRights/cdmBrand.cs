/*
 * Builds the brand image right that the base class saves to the server. CreateBrand can first
 * convert a non-PNG source into a new PNG in the image-rights folder. formulatePostRequest then
 * builds the multipart/form-data body that BeginSave posts. That body holds the collection alias,
 * the type "brand", the name, the file name, an "iri" part only when editing, the raw file bytes
 * and a closing boundary. The file uploaded is whatever ImageRightsFileName points to when the
 * body is built.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using SOLRINOR.Resources;
using CaldaLix;

namespace SOLRINOR.ImageRights
{
    /// <summary>
    /// This class represents the functionality of a brand for CONTENTdm. Brands are the first type 
    /// of imageright. They are defined as files and they are applied to largeimages.
    /// </summary>
    public class cdmBrand : cdmImageRights
    {
        public cdmBrand(String name, String file, String profileFolder) : base(name, file, profileFolder) { }

        public void CreateBrand(string src)
        {
            // Only the first character of the version is parsed, so "6.5" gives 6; below 6 the
            // file name is left unchanged.
            if (Convert.ToInt32(cdmProfile.Instance.Collection.server.Version.Substring(0, 1)) >= 6)
            {
                // PNG sources are kept as given; other types get a fresh GUID-named .png so no
                // existing file in the folder is overwritten.
                if (SOLRINOR.cdmFileType.FileType.PNG != SOLRINOR.cdmFileType.GetFileType(src))
                {
                    this.ImageRightsFileName = Path.Combine(this.ImageRightsFolder, Guid.NewGuid().ToString() + ".png");
                    // From here on the converted file is the one uploaded.
                    dmImageLibWrapper.CreateBrand(src, this.ImageRightsFileName);
                }
            }
        }

        /// <summary>
        /// Formulate the request for file of the brand
        /// </summary>
        /// <param name="boundary"></param>
        /// <returns></returns>
        protected override Byte[] formulatePostRequest(String boundary)
        {

            Byte[] requestMessage;

            String formDataBoundary = String.Format("--{0}\r\n" +
                          "Content-Disposition: form-data; name=\"CISODB\"\r\n\r\n" +
                          "{1}\r\n", boundary, cdmProfile.Instance.Collection.CollectionAlias);

            String type = String.Format("--{0}\r\n" +
                          "Content-Disposition: form-data; name=\"type\"\r\n\r\n" +
                          "brand\r\n", boundary);


            String nameBoundary = String.Format("--{0}\r\n" +
                                  "Content-Disposition: form-data; name=\"name\"\r\n\r\n" +
                                  "{1}\r\n", boundary, this.ImageRightsName);

            String iriBoundary = null;
            // The iri part tells the server which existing right to change; new rights, which
            // BeginSave sends to StoreIRUrl, leave it out.
            if (!IsNewImageRight)
            {
                iriBoundary = String.Format("--{0}\r\n" +
                                  "Content-Disposition: form-data; name=\"iri\"\r\n\r\n" +
                                  "{1}\r\n", boundary, this.ImageRightsIdentifier);
            }

            // Only the file name is sent here, without its folder.
            String filename = String.Format("--{0}\r\n" +
                              "Content-Disposition: form-data; name=\"imagefile\"\r\n\r\n" +
                              "{1}\r\n", boundary, Path.GetFileName(this.ImageRightsFileName));

            String imagefileBoundary = String.Format("--{0}\r\n" +
                                       "Content-Disposition: file; name=\"CISOBROWSE\"; filename=\"{1}\"\r\nContent-Type: image/jpeg\r\n\r\n", boundary, this.ImageRightsFileName);

            FileStream myFile = null;
            Byte[] fileBytes;
            try
            {
                myFile = new FileStream(ImageRightsFileName, FileMode.Open, FileAccess.Read);
                fileBytes = new Byte[myFile.Length];
                // The whole file is loaded in memory, and the int cast limits it to under 2 GB.
                myFile.Read(fileBytes, 0, (int)myFile.Length);
            }
            finally
            {
                if (myFile != null)
                    myFile.Close();
            }
            Byte[] formDataBytes;
            // Part order is fixed; iri goes just before the file header, which must be last.
            if (IsNewImageRight)
                formDataBytes = Encoding.UTF8.GetBytes(formDataBoundary + type + nameBoundary + filename + imagefileBoundary);
            else
                formDataBytes = Encoding.UTF8.GetBytes(formDataBoundary + type + nameBoundary + filename + iriBoundary + imagefileBoundary);

            // The leading CRLF ends the file content before the closing "--boundary--" delimiter.
            Byte[] trailer = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            // Layout is header, file, trailer; e.g. 400 + 1000 + 40 gives 1440 bytes, which
            // BeginSave uses as ContentLength.
            requestMessage = new Byte[formDataBytes.Length + fileBytes.Length + trailer.Length];
            System.Array.Copy(formDataBytes, requestMessage, formDataBytes.Length);
            fileBytes.CopyTo(requestMessage, formDataBytes.Length);
            trailer.CopyTo(requestMessage, formDataBytes.Length + fileBytes.Length);


            return requestMessage;
        }
    }

}
