/*
 * Supplies two service URLs read from webservices.xml in the executable's folder, cached in static
 * fields. Each getter returns its cached value once set; otherwise it caches "" if the file is
 * absent or reading throws, or parses the file, which fills both fields at once so the other
 * getter then returns without reading again.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SOLRINOR.Resources;

namespace SOLRINOR
{
    public static class cdmGlobalWebServices
    {
        private const String WebServiceConfigFile = "webservices.xml";

        private static String p_Ead;

        public static String GetEADURL()
        {
            if (null != p_Ead)
            {
                return p_Ead;
            }

            String fullFileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath),
                                             WebServiceConfigFile);

            if (!File.Exists(fullFileName))
            {
                // Caching "" means later calls return "" without checking for the file again.
                p_Ead = "";
                return "";
            }

            try
            {
                ReadWebServiceConfigFile(fullFileName);
            }
            catch (System.Exception)
            {
                // ReadWebServiceConfigFile has already set both fields to "" before anything that
                // can throw after its checks, so only this field needs resetting here.
                p_Ead = "";
            }

            return p_Ead;
        }

        private static String p_TerminologyServices;

        public static String GetTerminologyServicesURL()
        {
            if (null != p_TerminologyServices)
            {
                return p_TerminologyServices;
            }

            String fullFileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath),
                                                WebServiceConfigFile);
            if (!File.Exists(fullFileName))
            {
                p_TerminologyServices = "";
                return "";
            }

            try
            {
                ReadWebServiceConfigFile(fullFileName);
            }
            catch (System.Exception)
            {
                p_TerminologyServices = "";
            }
            return p_TerminologyServices;

        }

        private static void ReadWebServiceConfigFile(String fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(ErrorMessages.FileNotSpecified);
            }

            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(String.Format(ErrorMessages.FileNotFound, fileName));
            }

            // Resetting both first makes a missing element give "" rather than null, so neither
            // getter rereads the file after a parse.
            p_Ead = "";
            p_TerminologyServices = "";

            String nodename;
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;

            XmlReader XmlReader = null;
            try
            {
                XmlReader = XmlReader.Create(fileName, settings);

                while (XmlReader.Read())
                {
                    if (XmlReader.IsStartElement())
                    {
                        nodename = XmlReader.Name;
                        // Element names match case-sensitively, and a repeated element overwrites
                        // the earlier value, so with two ead elements the last one wins.
                        switch (nodename)
                        {
                            case "ead":
                                // ReadString returns the element's text content, so <ead>abc</ead>
                                // gives "abc".
                                p_Ead = XmlReader.ReadString();
                                break;
                            case "nicknames":
                                p_TerminologyServices = XmlReader.ReadString();
                                break;

                        }
                    }
                }
            }
            catch (XmlException)
            {
            }
            finally
            {
                if (XmlReader != null)
                {
                    XmlReader.Close();
                }
            }
        }
    }
}
