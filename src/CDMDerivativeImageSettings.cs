using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;

namespace SOLRINOR
{
	/// <summary>
	/// This class holds all of the necessary information for a set of derivative settings
	/// for a particular collection.
	/// </summary>
	public class cdmDerivativeImageSettings
	{
		/// <summary>
		/// Trace output for fetching, parsing and generating display images is controlled by this
		/// one switch.
		/// </summary>
		static TraceSwitch tsDerivativeImageSettings = new TraceSwitch("tsDerivativeImageSettings", "Trace for generating derivative images.");
		/// <summary>
		/// The collection alias is appended to this path as the CISOROOT query value. The result is
		/// resolved relative to the server URL, so a base URL without a trailing slash loses its
		/// last path segment.
		/// </summary>
		private const string DerivativeSettingsUrl = "dmscripts/admin/fullres.php?CISOROOT=";

		public const uint JPEGMaxQuality = 100;
		public const uint JPEGMinQuality = 5;
		public const uint JPEGDefaultQuality = 90;
		public const uint TileSizeMax = 4096;
		public const uint TileSizeMin = 256;
		public const uint TileSizeDefault = 1024;
		public const uint DisplayHeightDefault = 768;
		public const uint DisplayWidthDefault = 1024;

		public const int JpegQualityMaximum = 80;
		public const int JpegQualityHigh = 60;
		public const int JpegQualityMedium = 30;
		public const int JpegQualityLow = 10;

		public const uint Jpeg2000MaxCompressionRatio = 100;
		public const uint Jpeg2000MinCompressionRatio = 10;

		// The low int confidence for unknown quality
		public const int Jpeg2000MinQuality = 25;
		// The high int confidence for unknown quality
		public const int Jpeg2000MaxQuality = 50;
		public const int Jpeg2000LowQuality = 29;
		public const int Jpeg2000MediumQuality = 33;
		public const int Jpeg2000HighQuality = 41;

		/// <summary>
		/// These strings are both the accepted "comptype" values and the element names matched in
		/// parseSettings, so changing one changes both.
		/// </summary>
		private const string JPEG2000CompressionByRatio = "ratio";
		private const string JPEG2000CompressionByQuality = "quality";

		private uint p_DisplayHeight;
		private uint p_DisplayWidth;
		private cdmFileType.FileTypeInformation p_DisplayFileType;
		private string p_SerializableFileType;
		private bool p_Enabled;
		private bool p_Lossy;
		private bool p_JPEG2000UseCompressionRatio;
		private uint p_JPEG2000CompressionRatio;
		private uint p_JPEG2000QualityRatio;
		private uint p_JPEGQuality;
		private uint p_TileHeight;
		private uint p_TileWidth;
		private uint p_Levels;
		private uint p_Layers;
		private object lockCreateDerivative = new object();

		/// <summary>
		/// Gets and sets the file type information of our derivative.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore()]
		public cdmFileType.FileTypeInformation DisplayFileType
		{
			get
			{
				return p_DisplayFileType;
			}
			set
			{
				p_DisplayFileType = value;
			}
		}

		/// <summary>
		/// Gets and sets the file type of our derivative.  It's a string because they are
		/// serializable.
		/// </summary>
		public string SerializableFileType
		{
			get
			{
				return p_SerializableFileType;
			}
			set
			{
				p_SerializableFileType = value;

				// Setting the serializable string also resolves DisplayFileType, which keeps the
				// two in step after XML deserialization.
				DisplayFileType = cdmFileType.FindFileTypeInformation(p_SerializableFileType);
			}
		}

		/// <summary>
		/// Gets and sets the enabled property of the derivative.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return p_Enabled;
			}
			set
			{
				p_Enabled = value;
			}
		}

		/// <summary>
		/// Gets and sets the display height of the derivative.
		/// </summary>
		public uint DisplayHeight
		{
			get
			{
				return p_DisplayHeight;
			}
			set
			{
				p_DisplayHeight = value;
			}
		}

		/// <summary>
		/// Gets and setst the display width of the derivative.
		/// </summary>
		public uint DisplayWidth
		{
			get
			{
				return p_DisplayWidth;
			}
			set
			{
				p_DisplayWidth = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the JPEG quality setting used when saving the display image.
		/// </summary>
		public uint JPEGQuality
		{
			get
			{
				return p_JPEGQuality;
			}
			set
			{
				// The valid range is 5 to 100 inclusive. Out-of-range values throw instead of
				// being clamped, so a bad server value stops parseSettings.
				if( JPEGMaxQuality < value )
				{
					throw new ArgumentOutOfRangeException(
						string.Format(Resources.ErrorMessages.JPEGBeyondMaxQuality, value,
						JPEGMaxQuality));
				}
				if( JPEGMinQuality > value )
				{
					throw new ArgumentOutOfRangeException(
						string.Format(Resources.ErrorMessages.JPEGBeyondMinQuality, value,
						JPEGMinQuality));
				}
				p_JPEGQuality = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the display image is saved using lossy compression.
		/// </summary>
		public bool Lossy
		{
			get
			{
				return p_Lossy;
			}
			set
			{
				p_Lossy = value;
			}
		}

        /// <summary>
        /// Gets or sets whether JPEG 2000 compression should be based on a compression ratio
        /// or the quality.
        /// </summary>
		public bool JPEG2000UseCompressionRatio
		{
			get
			{
				return p_JPEG2000UseCompressionRatio;
			}
			set
			{
				p_JPEG2000UseCompressionRatio = value;
			}
		}

        /// <summary>
        /// Gets or sets the JPEG2000 compression ratio if the compression method is by ratio.
        /// </summary>
		public uint JPEG2000CompressionRatio
		{
			get
			{
				return p_JPEG2000CompressionRatio;
			}
			set
			{
				// Unlike JPEG quality and tile sizes, the ratio is clamped instead of rejected.
				// For example, 150 is stored as 100 and 3 is stored as 10.
				if( Jpeg2000MaxCompressionRatio < value )
				{
					p_JPEG2000CompressionRatio = Jpeg2000MaxCompressionRatio;
				}
				else if( Jpeg2000MinCompressionRatio > value )
				{
					p_JPEG2000CompressionRatio = Jpeg2000MinCompressionRatio;
				}
				else
				{
					p_JPEG2000CompressionRatio = value;
				}
			}
		}

        /// <summary>
        /// Gets or sets the quality ratio to be used by JPEG2000 compression.
        /// </summary>
        public uint JPEG2000Quality
        {
            get
            {
                return p_JPEG2000QualityRatio;
            }
            set
            {
                // No range check is applied to this value.
                p_JPEG2000QualityRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the JPEG2000 tile.
        /// </summary>
		public uint TileHeight
		{
			get
			{
				return p_TileHeight;
			}
			set
			{
				// Tile sides must be between 256 and 4096 inclusive. Out-of-range values throw.
				if( TileSizeMax < value )
				{
					throw new System.ArgumentOutOfRangeException(
						string.Format(Resources.ErrorMessages.TileSizeBeyondMax, value,
						TileSizeMax));
				}
				if( TileSizeMin > value )
				{
					throw new System.ArgumentOutOfRangeException(
						string.Format(Resources.ErrorMessages.TileSizeBeyondMin, value,
						TileSizeMin));
				}
				p_TileHeight = value;
			}
		}

        /// <summary>
        /// Gets or sets the width of the JPEG2000 tile.
        /// </summary>
		public uint TileWidth
		{
			get
			{
				return p_TileWidth;
			}
			set
			{
				if( TileSizeMax < value )
				{
					throw new System.ArgumentOutOfRangeException(
						string.Format(Resources.ErrorMessages.TileSizeBeyondMax, value,
						TileSizeMax));
				}
				if( TileSizeMin > value )
				{
					throw new System.ArgumentOutOfRangeException(
						string.Format(Resources.ErrorMessages.TileSizeBeyondMin, value,
						TileSizeMin));
				}
				p_TileWidth = value;
			}
		}

        /// <summary>
        /// Gets or sets the number of resolution levels if the file is saved as JPEG2000.
        /// </summary>
		public uint Levels
		{
			get
			{
				return p_Levels;
			}
			set
			{
				p_Levels = value;
			}
		}

        /// <summary>
        /// Gets or sets the number of layers in the JPEG2000 file.
        /// </summary>
		public uint Layers
		{
			get
			{
				return p_Layers;
			}
			set
			{
				p_Layers = value;
			}
		}

        /// <summary>
        /// Builds a new cdmDerivativeImageSettings object with default settings.  These include
        /// a JPEG2000 format and a compression ratio of 100.
        /// </summary>
		public cdmDerivativeImageSettings()
		{
			// The defaults are assigned through the setters, so the range checks apply and "jp2"
			// also resolves DisplayFileType.
			JPEGQuality = 90;
			TileHeight = TileSizeDefault;
			TileWidth = TileSizeDefault;
			JPEG2000Quality = Jpeg2000MaxQuality;
			JPEG2000CompressionRatio = Jpeg2000MaxCompressionRatio;
			SerializableFileType = "jp2";

			Levels = 0;		// 0 indicates let the server decide
			Layers = 20;
		}

		/// <summary>
		/// This will retrieve the derivative image settings asynchronously.
		/// </summary>
		/// <param name="callback">Callback for the retrieval of the derivative image settings.</param>
		/// <param name="Collection">Collection to retrieve the settings for.</param>
		/// <returns>An AsyncResultNoResult object signifying when the settings are retrieved.</returns>
		public IAsyncResult BeginGetDerivativeImageSettings(AsyncCallback callback, cdmCollection Collection)
		{
			AsyncResultNoResult result;
			// The alias is concatenated as-is, so characters that are special in a URL are not
			// escaped here.
			string relativeUrl = DerivativeSettingsUrl + Collection.CollectionAlias;
			Uri url = new Uri(new Uri(Collection.server.URL), relativeUrl);

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

			request.Credentials = Collection.server.Authentication;
			// Credentials are offered with the request instead of waiting for a challenge, where
			// the authentication scheme allows it.
			request.PreAuthenticate = true;

			RequestState state = new RequestState();
			state.Request = request;
			// The request state travels inside the async result, and the result is the state
			// passed to BeginGetResponse. Each callback therefore unwraps two levels.
			result = new AsyncResultNoResult(callback, state);
			request.BeginGetResponse(GetDerivativeImageSettings, result );

			return result;
		}

		/// <summary>
		/// Ends the asynchronous retrieval of the derivative settings.  All of 
		/// the settings are filled into this object, and the data is cleaned as well.
		/// </summary>
		/// <param name="asyncParam">The result from the asyncronous retrieval.</param>
		public void EndGetDerivativeImageSettings(IAsyncResult asyncParam)
		{
			Trace.WriteLineIf(tsDerivativeImageSettings.TraceInfo, "cdmDerivativeImageSettings::EndGetDerivativeImageSettings Entering");

			AsyncResultNoResult result = (AsyncResultNoResult)asyncParam;
			RequestState state = (RequestState)asyncParam.AsyncState;
			try
			{
				// EndInvoke rethrows any exception recorded by SetAsCompleted, so parsing runs
				// only after the whole body has been read.
				result.EndInvoke();
				parseSettings(state.requestData.ToString());
			}
			finally
			{
				// The response and its stream are closed even when the request or the parse
				// throws.
				if( state.Response != null) 
				{
					state.Response.Close();
				}
				if( state.StreamResponse != null) 
				{
					state.StreamResponse.Close();
				}
			}
		}

		/// <summary>
		/// parseSettings will parse the given buffer which contains the XML data returned from
		/// the CONTENTdm server which holds the derivative settings.  The properties found in
		/// the XML are updated with the proper settings or reset to their defaults.
		/// </summary>
		/// <param name="xmldata">The XML retrieved from the server.</param>
		public void parseSettings(string xmldata)
		{
			string xmlname;
			XmlReader reader;
			XmlReaderSettings settings = new XmlReaderSettings();

			Trace.WriteLineIf(tsDerivativeImageSettings.TraceInfo, "cdmDerivativeImageSettings::parseSettings(String buffer) Entering");

			if( null == xmldata )
			{
				throw new ArgumentNullException("xmldata");
			}

			Trace.WriteLineIf(tsDerivativeImageSettings.TraceVerbose, string.Format("cdmDerivativeImageSettings::parseSettings buffer = {0}", xmldata));
			StringReader sr = new StringReader( xmldata );
			// Fragment conformance accepts several top-level elements instead of requiring a
			// single root.
			settings.ConformanceLevel = ConformanceLevel.Fragment;
			settings.IgnoreComments = true;
			settings.IgnoreWhitespace = true;
			reader = XmlReader.Create( sr, settings );

			try
			{
				// ReadElementContentAs* moves past the element it reads. Only the default case and
				// non-element nodes call Read, and each pass must advance the reader or the loop
				// never ends.
				reader.MoveToContent();

				while( !reader.EOF )
				{
					if(reader.NodeType==XmlNodeType.Element)
					{
						xmlname = reader.Name;
						string sizeString = null;
						string qualityString = null;
						string jpgDimensionStr = null;

						switch (xmlname)
						{
							case "code":
								int _code = reader.ReadElementContentAsInt();
								// A nonzero code aborts the parse. Settings read from earlier
								// elements keep their new values.
								if (_code != 0)
									throw new ApplicationException();
								break;
						
							case "enabled":
								// Only the exact text "1" enables. Anything else, including empty
								// text, disables.
								if("1" == reader.ReadElementContentAsString()) 
								{
									Enabled = true;
								}
								else
								{
									Enabled = false;
								}
								break;
						
							case "format":
								string _outputFormat = reader.ReadElementContentAsString();
								if( string.IsNullOrEmpty(_outputFormat))
								{
									SerializableFileType = "jp2";
								}
								else
								{
									SerializableFileType = _outputFormat;
								}
								break;

							case "lossy":
								string _lossy = reader.ReadElementContentAsString();
								// Only "0" means lossless. Empty or any other text counts as
								// lossy.
								if( "0" == _lossy )
								{
									Lossy = false;
								}
								else
								{
									Lossy = true;
								}
								break;
							
							case "comptype":
								string _compType = reader.ReadElementContentAsString();
								// Only "quality" selects quality mode. Any other value, including
								// empty, selects compression by ratio.
								if( JPEG2000CompressionByQuality == _compType )
								{
									JPEG2000UseCompressionRatio = false;
								}
								else
								{
									JPEG2000UseCompressionRatio = true;
								}
								break;

							case JPEG2000CompressionByRatio:
								string _compRatio = reader.ReadElementContentAsString();
								if (string.IsNullOrEmpty(_compRatio))
								{
									// An empty ratio falls back to the minimum of 10, not the
									// constructor default of 100.
									JPEG2000CompressionRatio = Jpeg2000MinCompressionRatio;
								}
								else
								{
									// Non-numeric or negative text makes Convert throw. That
									// exception is not an XmlException, so it leaves the method
									// without the error trace.
									JPEG2000CompressionRatio = Convert.ToUInt32(_compRatio);
								}
								break;

							case JPEG2000CompressionByQuality:
								string _quality = reader.ReadElementContentAsString();
								if (!string.IsNullOrEmpty(_quality))
								{
									JPEG2000Quality = Convert.ToUInt32(_quality);
								}
								break;

							case "tile":
								sizeString = reader.ReadElementContentAsString();
								if( string.IsNullOrEmpty(sizeString) )
								{
									TileWidth = Convert.ToUInt32(TileSizeDefault);
									TileHeight = Convert.ToUInt32(TileSizeDefault);
								}
								else
								{
									try
									{
										// For example, "512x256" gives width 512 and height 256. A
										// side outside 256 to 4096 resets both sides to 1024.
										string [] strTileSize = sizeString.Split(new Char [] {'x'});
										TileWidth = Convert.ToUInt32(strTileSize[0]);
										TileHeight = Convert.ToUInt32(strTileSize[1]);
									}
									catch( ArgumentOutOfRangeException )
									{
										TileWidth = Convert.ToUInt32(TileSizeDefault);
										TileHeight = Convert.ToUInt32(TileSizeDefault);
									}
								}
								break;
						
							case "levels":
								string _levels = reader.ReadElementContentAsString();
								if( string.IsNullOrEmpty(_levels) )
								{
									// Zero means the server decides the number of levels.
									Levels = 0;
								}
								else
								{
									Levels = Convert.ToUInt32(_levels);
								}
								break;

							case "layers":
								string _layers = reader.ReadElementContentAsString();
								if( string.IsNullOrEmpty(_layers) )
								{
									// Empty text gives 0 layers, which differs from the
									// constructor default of 20.
									Layers = 0;
								}
								else
								{
									Layers = Convert.ToUInt32(_layers);
								}
								break;

							case "jpgdim":
								jpgDimensionStr = reader.ReadElementContentAsString();
								if( string.IsNullOrEmpty(jpgDimensionStr) )
								{
									DisplayWidth = Convert.ToUInt32(DisplayWidthDefault);
									DisplayHeight = Convert.ToUInt32(DisplayHeightDefault);
								}
								else
								{
									// For example, "1024x768" gives width 1024 and height 768.
									// Display sizes have no range check.
									string [] strDisplaySize = jpgDimensionStr.Split(new Char [] {'x'});
									DisplayWidth = Convert.ToUInt32( strDisplaySize[0] );
									DisplayHeight = Convert.ToUInt32( strDisplaySize[1] );
								}
								break;

							case "jpgquality":
								qualityString = reader.ReadElementContentAsString();
								if(string.IsNullOrEmpty(qualityString))
								{
									// Empty text gives 90. Any given value must lie between 5 and
									// 100, or the setter throws.
									JPEGQuality = Convert.ToUInt32(JPEGDefaultQuality);
								}
								else
								{
									JPEGQuality = Convert.ToUInt32(qualityString);
								}
								break;
						
							default:
								reader.Read();	// move to next tag
								break;
						}
					}
					else
					{
						reader.Read();
					}
				}
			}
			catch(XmlException ex)
			{
				Trace.WriteLineIf(tsDerivativeImageSettings.TraceError, string.Format("cdmDerivativeImageSettings::parseSettings XmlException raised - {0}.", ex.Message));
				// The exception is rethrown as is so the caller sees the original failure after it
				// is traced.
				throw;
			}
			finally
			{
				// Both readers are closed whether the parse succeeds or fails.
				sr.Close();
				reader.Close();
			}
		}

        /// <summary>
        /// This function does the actual asynchronous call to the server for the settings.  It calls the
        /// ReadTextCallback function if the call is successful.
        /// </summary>
        /// <param name="asyncParam">The asynchronous result from beginning the call to get the settings.</param>
		public void GetDerivativeImageSettings(IAsyncResult asyncParam)
		{
			Trace.WriteLineIf(tsDerivativeImageSettings.TraceInfo, "cdmDerivativeImageSettings::GetDerivativeImageSettings Enter");

			// The async state here is the AsyncResultNoResult passed in
			// BeginGetDerivativeImageSettings.
			AsyncResultNoResult result = (AsyncResultNoResult)asyncParam.AsyncState;
			RequestState state = (RequestState)result.AsyncState;

			try 
			{
				WebRequest localRequest = state.Request;

				state.Response = localRequest.EndGetResponse(asyncParam);
				Stream responseStream = state.Response.GetResponseStream();

				// The stream is kept in the state so EndGetDerivativeImageSettings can close it.
				state.StreamResponse = responseStream;

				// Begin reading contents of the response data.
				responseStream.BeginRead(state.BufferRead, 0, 1024, ReadTextCallback, result);
			}
			catch( System.Exception ex )
			{
				// This runs on a callback thread, so failures are recorded in the result.
				// EndGetDerivativeImageSettings rethrows them.
				result.SetAsCompleted(ex, false);
			}
		}

        /// <summary>
        /// A call back method to read a stream.  It continuously calls itself until the entire
        /// stream has been read or an exception is raised.
        /// </summary>
        /// <param name="asyncResult">An interface to the asynchronous operation.</param>
		private void ReadTextCallback(System.IAsyncResult asyncResult)
		{
			AsyncResultNoResult output = (AsyncResultNoResult)asyncResult.AsyncState;
			RequestState state = (RequestState)output.AsyncState;

			try
			{
				Stream responseStream = state.StreamResponse;
				int read = responseStream.EndRead( asyncResult );
				if(read > 0)
				{
					state.requestData.Append( state.DecodeRead(read) );
					// Each read chains the next one, and a read of zero bytes marks the end of the
					// stream.
					responseStream.BeginRead(state.BufferRead, 0, 1024, ReadTextCallback, output);
				}
				else
				{
					output.SetAsCompleted(null, false);
				}
			}
			catch(System.Exception ex)
			{
				// The caller is released before logging, so completion does not depend on tracing.
				output.SetAsCompleted(ex, false);
				if( tsDerivativeImageSettings.TraceError )
				{
					if( ex is WebException )
					{
						System.Diagnostics.Trace.WriteLine("cdmDerivativeImageSettings::ReadTextCallback WebException Raised: " + ex.Message + " Status: " + ((WebException)ex).Status);
					}
					else
					{
						System.Diagnostics.Trace.WriteLine("cdmDerivativeImageSettings::ReadTextCallback Exception Raised: " + ex.Message);
					}
				}
			}
		}

		/// <summary>
		/// Takes a source file and creates a display image based on the settings.
		/// </summary>
		/// <param name="src">Fully qualified source file name.</param>
		/// <param name="destDirectory">Directory to create the display image in.</param>
		/// <returns>The fully qualified output file created.</returns>
		public string GenerateDisplayImage(string src, string destDirectory)
		{
			string outFile;
			IntPtr outputFormat = IntPtr.Zero;
			object lockObject = null;

			try
			{
				// Image generation is serialized for each settings object.
				System.Threading.Monitor.Enter(lockObject = lockCreateDerivative);
				Trace.WriteLineIf(tsDerivativeImageSettings.TraceInfo, String.Format("cdmDerivativeImageSettings::GenerateDisplayImage(src={0},destDirectory={1})", src, destDirectory));

				if(string.IsNullOrEmpty(src))
				{
					throw new ArgumentNullException("file");
				}

				if(string.IsNullOrEmpty(destDirectory))
				{
					throw new ArgumentNullException(Resources.ErrorMessages.DirectoryNotSpecified);
				}

				if(!File.Exists(src))
				{
					throw new FileNotFoundException(Resources.ErrorMessages.FileNotFound, src);
				}

				Trace.WriteLineIf(tsDerivativeImageSettings.TraceVerbose, String.Format("cdmDerivativeImageSettings::GenerateDisplayImage Finished data integrity checking"));
				// add a unique number to the destiny filename
				string baseName = cdmItem.GetUniqueNumber();
				Trace.WriteLineIf(tsDerivativeImageSettings.TraceVerbose, String.Format("cdmDerivativeImageSettings::GenerateDisplayImage Generated new base file name {0}", baseName));

				if( null == DisplayFileType.FileExtensions )
				{
					Trace.WriteLineIf(tsDerivativeImageSettings.TraceError, String.Format("cdmDerivativeImageSettings::GenerateDisplayImage Display file extensions are null."));
				}
				// Extensions are appended directly, so they carry their own leading dot. For
				// example, "C:\out", base "123" and ".jp2" give "C:\out\123.jp2".
				outFile = String.Format("{0}{1}", Path.Combine(destDirectory, baseName), DisplayFileType.FileExtensions[0]);
				Trace.WriteLineIf(tsDerivativeImageSettings.TraceVerbose, String.Format("cdmDerivativeImageSettings::GenerateDisplayImage attempting to write file out to {0}", outFile));

				try
				{
					// Determine if our display file is a JPEG2000 file.                    
					if(cdmFileType.FileType.JPEG2000 == cdmFileType.GetFileType(outFile))
					{
						Trace.WriteLineIf(tsDerivativeImageSettings.TraceVerbose, String.Format("cdmDerivativeImageSettings::GenerateDisplayImage attempting to create JPEG2000 file"));
						outputFormat = CaldaLix.dmImageLibWrapper.CreateFileFormat(5u);
						CaldaLix.dmImageLibWrapper.SetJPEG2000Params(
							this.Levels, this.Layers, this.TileWidth, this.TileHeight, this.Lossy, outputFormat);
                        // Exactly one of ratio or quality is applied, chosen by the comptype read
                        // from the server.
                        if (JPEG2000UseCompressionRatio)
                        {
                            CaldaLix.dmImageLibWrapper.SetJPEG2000CompressionRatio(
                                Convert.ToSingle(JPEG2000CompressionRatio), outputFormat);
                        }
                        else
                        {
                            CaldaLix.dmImageLibWrapper.SetJPEG2000Quality(
                                Convert.ToSingle(JPEG2000Quality), outputFormat);
                        }
						// The product name, product version and source path are embedded in the
						// output file.
						CaldaLix.dmImageLibWrapper.SetJPEG2000AdministrativeMetadata(Application.ProductName,
							Application.ProductVersion , src, outputFormat);
						CaldaLix.dmImageLibWrapper.ConvertImageFormat(src,outFile,outputFormat);
					}
					else
					{
						Trace.WriteLineIf(tsDerivativeImageSettings.TraceVerbose, String.Format("cdmDerivativeImageSettings::GenerateDisplayImage attempting to create JPEG file"));
						// The non-JPEG 2000 path uses only the display size and JPEG quality. Tile,
						// level, layer and JPEG 2000 compression settings are ignored.
						CaldaLix.dmImageLibWrapper.ScaleImage(src, outFile, this.DisplayWidth, this.DisplayHeight);
						// The scaled display JPEG is written again at the project's JPEG quality.
						outputFormat = CaldaLix.dmImageLibWrapper.CreateFileFormat(0u);
						CaldaLix.dmImageLibWrapper.SetJPEGQuality((int)JPEGQuality, outputFormat);
						CaldaLix.dmImageLibWrapper.ConvertImageFormat(outFile, outFile, outputFormat);
					}
				}
				catch(CaldaLix.ImageLibraryException ex)
				{
					Trace.WriteLineIf(tsDerivativeImageSettings.TraceError, String.Format("Creating display image failed with error code {0}.", ex.ReturnCode));
					throw;
				}
				finally
				{
					// The format handle exists only on the JPEG 2000 path and is freed whether the
					// conversion succeeded or threw.
					if(IntPtr.Zero != outputFormat)
					{
						CaldaLix.dmImageLibWrapper.DestroyFileFormat(outputFormat);
					}
				}
			}
			finally
			{
				// The lock is released even when validation throws before any conversion.
				System.Threading.Monitor.Exit(lockObject);
			}
			return outFile;
		}
	} // cdmDerivativeImageSettings class
}
