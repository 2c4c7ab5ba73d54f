namespace SOLRINOR
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using OCLC.PDFWrapper;
	using CDMCompoundObject = SOLRINOR.cdmCompoundObject;
	using CDMImage = SOLRINOR.cdmImage;
	
	/// <summary>
	/// Wrapper class for dmOCR.DLL
	/// </summary>
	public class dmOCRWrapper : IDisposable
	{
		#region AEM constants
		/// <summary>
		/// 1D bar code autorecognition module.
		/// </summary>
		const long AEM_1DBarcode = 1; 
		/// <summary>
		/// 2D bar code and PDF417 autorecognition module.
		/// </summary>
		const long AEM_2DBarcodePDF417 = 2; 
		/// <summary>
		/// Mandatory component for full-function operation of ABBYY FineReader OCR.
		/// </summary>
		const long AEM_Analyze = 8; 
		/// <summary>
		/// Additional component for full-function operation in Chinese, Chinese Simplified, Chinese Traditional, Japanese, and Korean.
		/// </summary>
		const long AEM_CJK = 16; 
		/// <summary>
		/// Full-text search index autoindexing module - regular speed.
		/// </summary>
		const long AEM_FullTextSearchDA = 32; 
		/// <summary>
		/// ABBYY FlexiCapture Template autoindexing module - regular speed.
		/// </summary>
		const long AEM_FlexiFormsDA = 64; 
		/// <summary>
		/// Additional component for full-function operation in Ukrainian, Russian, and German handprint languages.
		/// </summary>
		const long AEM_CyrillicHandprint = 128; 
		/// <summary>
		/// Additional component for full-function operation in CJK, Hebrew, and Thai languages
		/// </summary>
		const long AEM_LanguageDatabase = 256; 
		/// <summary>
		/// Optical mark recognition module.
		/// </summary>
		const long AEM_OMR = 512; 
		/// <summary>
		/// Export in searchable PDF format.
		/// </summary>
		const long AEM_OpenPDF = 1024; 
		/// <summary>
		/// User patterns module (Save/reuse Image Writing Style).
		/// </summary>
		const long AEM_UserPatterns = 2048; 
		/// <summary>
		/// Bar code detection module.
		/// </summary>
		const long AEM_BarcodeAutolocation = 8192; 
		/// <summary>
		/// Additional component enabling extended OCR speed and accuracy.
		/// </summary>
		const long AEM_FineReaderXIX = 16384; 
		/// <summary>
		/// Full-page ABBYY FlexiCapture Template autoindexing module - extended speed.
		/// </summary>
		const long AEM_FlexiCaptureTemplates = 32768; 
		/// <summary>
		/// Partial-page ABBYY FlexiCapture Template autoindexing module - extended speed.
		/// </summary>
		const long AEM_FormReaderTemplates = 65536; 
		/// <summary>
		/// Fast mode recognition.
		/// </summary>
		const long AEM_FastMode = 131072; 
		/// <summary>
		/// Kanji strokes support.
		/// </summary>
		const long AEM_ExtendedCharacterInfo = 262144; 
		/// <summary>
		/// Balanced mode recognition.
		/// </summary>
		const long AEM_BalancedMode = 524288; 
		/// <summary>
		/// Enables OCR support for the Thai language.
		/// </summary>
		const long AEM_Thai = 1048576; 
		/// <summary>
		/// Enables OCR support for the Hebrew language.
		/// </summary>
		const long AEM_Hebrew = 2097152; 
		#endregion

		/// <summary>
		/// These sets are disjoint. Every enum member is added to exactly one of them by
		/// PopulateLanguageArrays, which must run before any lookup.
		/// </summary>
		static Dictionary<OCRLanguagesEnum, OCRLanguage> BaseLanguages;
		static Dictionary<OCRLanguagesEnum, OCRLanguage> FarEastLanguages;
		static Dictionary<OCRLanguagesEnum, OCRLanguage> ThaiLanguage;
		static Dictionary<OCRLanguagesEnum, OCRLanguage> HebrewLanguage;
		static Dictionary<OCRLanguagesEnum, OCRLanguage> OldLanguages;

		/// <summary>
		/// enumerates the different languages that are avaiable for recongition
		/// </summary>
		public enum OCRLanguagesEnum
		{
			/// <summary>
			/// Each member's numeric value is passed to the engine as the language id through (int)
			/// casts. The profile also stores these values. Inserting or reordering members changes
			/// which language the engine receives and what saved selections map to.
			/// </summary>
			Abkhaz,
			Adyghe,
			Afrikaans,
			Agul,
			Albanian,
			Altaic,
			ArmenianEastern,
			ArmenianGrabar,
			ArmenianWestern,
			Awar,
			Aymara,
			AzeriCyrillic,
			AzeriLatin,
			Bashkir,
			Basque,
			Bemba,
			Blackfoot,
			Breton,
			Bugotu,
			Bulgarian,
			Buryat,
			Belarusian,
			Catalan,
			Chamorro,
			Chechen,
			ChineseSimple,
			ChineseTraditional,
			Chukcha,
			Chuvash,
			Corsican,
			CrimeanTatar,
			Croatian,
			Crow,
			Czech,
			Danish,
			Dargwa,
			Dungan,
			Dutch,
			DutchBelgian,
			English,
			EskimoCyrillic,
			EskimoLatin,
			Esperanto,
			Estonian,
			Even,
			Evenki,
			Faeroese,
			Fijian,
			Finnish,
			French,
			Frisian,
			Friulian,
			GaelicScottish,
			Gagauz,
			Galician,
			Ganda,
			German,
			GermanNewSpelling,
			GermanLuxembourg,
			Greek,
			Guarani,
			Hani,
			Hausa,
			Hawaiian,
			Hebrew,
			Hungarian,
			Icelandic,
			Ido,
			Indonesian,
			Ingush,
			Interlingua,
			Irish,
			Italian,
			Japanese,
			Kabardian,
			Kalmyk,
			KarachayBalkar,
			Karakalpak,
			Kasub,
			Kawa,
			Kazakh,
			Khakas,
			Khanty,
			Kikuyu,
			Kirgiz,
			Kongo,
			Korean,
			Koryak,
			Kpelle,
			Kumyk,
			Kurdish,
			Lak,
			Lappish,
			Latin,
			Latvian,
			Lezgin,
			Lithuanian,
			Luba,
			Macedonian,
			Malagasy,
			Malay,
			Malinke,
			Maltese,
			Mansi,
			Maori,
			Mari,
			Maya,
			Miao,
			Minankabaw,
			Mohawk,
			Mongol,
			Mordvin,
			Nahuatl,
			Nenets,
			Nivkh,
			Nogay,
			NorwegianBokmal,
			NorwegianNynorsk,
			Nyanja,
			Occidental,
			Ojibway,
			OldEnglish,
			OldFrench,
			OldGerman,
			OldItalian, 
			OldSpanish,
			Ossetic,
			Papiamento,
			PidginEnglish,
			Polish,
			PortugueseBrazilian,
			PortugueseStandard,
			Provencal,
			Quechua,
			RhaetoRomanic,
			Romanian,
			RomanianMoldavia,
			Romany,
			Ruanda,
			Rundi,
			RussianOldSpelling,
			Russian,
			Samoan,
			Selkup,
			SerbianCyrillic,
			SerbianLatin,
			Shona,
			Sioux,
			Slovak,
			Slovenian,
			Somali,
			Sorbian,
			Sotho,
			Spanish,
			Sunda,
			Swahili,
			Swazi,
			Swedish,
			Tabassaran,
			Tagalog,
			Tahitian,
			Tajik,
			Tatar,
			Thai,
			Tinpo,
			Tongan,
			Tswana,
			Tun,
			Turkis,
			Turkmen,
			Tuvin,
			Udmurt,
			UighurCyrillic,
			UighurLatin,
			Ukrainian,
			UzbekCyrillic,
			UzbekLatin,
			Visayan,
			Welsh,
			Wolof,
			Xhosa,
			Yakut,
			Zapotec,
			Zulu,
			Basic,
			Cobol,
			Fortran,
			Java,
			Pascal,
			Chemistry,
			E13B,
			Mixed,
			Norwegian,
			Digits
		}

		#region Public Properties
		/// <summary>
		/// This structure is used to 'name'
		/// the available languages.
		/// </summary>
		public struct OCRLanguage
		{
			/// <summary>
			/// internal name for the language
			/// </summary>
			public string InternalName;
			/// <summary>
			/// Name that we show the user in the user interface
			/// </summary>
			public string LanguageName;
			/// <summary>
			/// Language identifier passed to the OCR engine
			/// </summary>
			public OCRLanguagesEnum id;
			
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="intName">Internal Name</param>
			/// <param name="langName">Language Name</param>
			/// <param name="i">Language identifier</param>
			public OCRLanguage(string intName, string langName, OCRLanguagesEnum i)
			{
				InternalName = intName;
				LanguageName = langName;
				id = i;
			}

			/// <summary>
			/// ToString override
			/// </summary>
			/// <returns>LanguageName string</returns>
			public override string ToString()
			{
				return LanguageName;
			}
		}
		#endregion

		/// <summary>
		/// This is the singleton class that all calls should use.
		/// </summary>
		/// <example>
		/// <code>
		/// dmOCRWrapper.Instance.CallMethod
		/// </code>
		/// </example>
		public static dmOCRWrapper Instance = new dmOCRWrapper();

		/// <summary>
		/// Serializes calls into the OCR engine.
		/// </summary>
		static object syncObject = new object();

		/// <summary>
		/// Thread protection around the page count check
		/// </summary>
		static object p_SyncObject = new object();

		/// <summary>
		/// To get this to work you need to set the trace switch
		/// </summary>
		static System.Diagnostics.TraceSwitch tsOCRWrapper;
		
		/// <summary>
		/// 4.x OCR libraries, initialzation routine.  This function must be called before any other OCR calls
		/// </summary>
		[DllImport("dmOCR.dll", CharSet=CharSet.Unicode)]
		private static extern int initOCR();

		/// <summary>
		/// 4.x OCR libraries, release or cleanup function
		/// </summary>
		[DllImport("dmOCR.dll", CharSet=CharSet.Unicode)]
		private static extern int releaseOCR();

		/// <summary>
		/// 4.x OCR libraries, ocr scanning function
		/// </summary>
		[DllImport("dmOCR.dll", CharSet = CharSet.Unicode)]
		private static extern int ocrScan(string file, string layoutFile);

		/// <summary>
		/// Returns the size of the cumulative character buffer.
		/// </summary>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int returnFullText_BufferSize();
 
		/// <summary>
		///  Fills a text buffer previously allocated for the passed in variable
		/// </summary>
		/// <param name="buffer">StringBuilder object</param>
		/// <param name="iBufLen">Size of the buffer</param>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int returnFullText_UTF16(StringBuilder buffer, Int32 iBufLen);

		/// <summary>
		/// Specify the offsets in the x and y dimensions for the image being OCR'ed
		/// </summary>
		/// <param name="x">Number of pixels in the x dimension</param>
		/// <param name="y">Number of pixels in the y dimension</param>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int setBoundingBoxOffsets(int x, int y);

		/// <summary>
		/// Specify a language to use for OCR'ing the document
		/// </summary>
		/// <param name="lang">Language to OCR with</param>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int setLanguage(int lang);
		
		/// <summary>
		/// Sets the layout and the image file to OCR
		/// </summary>
		/// <param name="wszLayoutFile">Location of the Layout file</param>
		/// <param name="wszImageFile">Location of the image file</param>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int setLayoutandImage(string wszLayoutFile, string wszImageFile);
		
		/// <summary>
		/// Adds a language to use for OCR'ing a document
		/// </summary>
		/// <param name="lang">Language to OCR with</param>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int addLanguage(int lang);
		
		/// <summary>
		/// Specifies if any fast mode/compromising features should be turned on or off
		/// </summary>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int setFastMode(bool bMode);
		
		/// <summary>
		/// Produces a .xy.txt file 
		/// </summary>
		/// <param name="wszFilename">Complete path to the output file</param>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int writeXYWordsFile(string wszFilename);

		/// <summary>
		/// Produce a .words.txt file
		/// </summary>
		/// <param name="wszFilename">should end with words.txt</param>
		[DllImport("dmOCR.Dll", CharSet=CharSet.Unicode)]
		public static extern int writeWordsFile(string wszFilename);
		
		/// <summary>
		/// Generates new searchable words layer for output
		/// </summary>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int createPDF(string pdfFile, int resolution);
		
		/// <summary>
		/// Clears out current frame of data
		/// </summary>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int dmReset();

		/// <summary>
		/// Set working directory for temp files.  Defaults to the current working directory.
		/// </summary>
		/// <param name="wszDirName">Directory</param>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern int setWorkingDirectory(string wszDirName);

		/// <summary>
		/// Get the last OCR error message
		/// </summary>
		/// <param name="buffer">Buffer to write the string to</param>
		/// <param name="iBufSize">Size of buffer</param>
		/// <returns>int</returns>
		[DllImport("dmOCR.Dll", CharSet=CharSet.Unicode)]
		public static extern Int32 dmOCRGetLastError(StringBuilder buffer, int iBufSize);

		/// <summary>
		///  Returns the current number of pages remaining on the current license.
		/// </summary>
		/// <param name="lNumPagesRemaining">Number of pages remaining</param>
		/// <param name="lNumTotalPages">Total pages for this license</param>
		/// <param name="wszLicenseCode">License code</param>
		/// <returns>int</returns>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern Int32 dmOCRGetLicenseInfo(ref Int64 lNumPagesRemaining, ref Int64 lNumTotalPages, StringBuilder wszLicenseCode);

		/// <summary>
		/// Examines an announced image file and returns the number of pages in that image file.
		/// </summary>
		/// <param name="wszFile">Path to the file</param>
		/// <returns>Integer value of number of pages</returns>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern Int32 dmOCRCheckPageCount(string wszFile);

		/// <summary>
		/// Retrieves the path to the ABBYY engine - not the location of the engine files inside of that directory.
		/// </summary>
		/// <param name="wszEnginePath">The path to the engine.</param>
		/// <param name="iBufLen">Length of the passed in string.</param>
		/// <returns>int</returns>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern Int32 getEnginePath(StringBuilder wszEnginePath, Int32 iBufLen);

		/// <summary>
		/// Sets a callback for notifications from within the OCR engine.  The intention of these calls were to enable monitoring
		/// of the license during long OCR'ing jobs.
		/// </summary>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern Int32 dmSetOCRCallbackFunction(Int64 pfProgress);

		/// <summary>
		/// Returns an enumerated list of supported OCR modules.
		/// </summary>
		/// <param name="lSupportedModules">A referenced value of OCRModuleConstants, which is a list of integers.  This function returns the list of available OCR modules in binary logic.  You can access the individual modules by performing the following operations on the both parameters returned: bitwise AND, OR, XOR, NOT.  Individual licensing modules are defined in OCRModuleConstants.h.</param>
		/// <returns>Integer</returns>
		[DllImport("dmOCR.Dll", CharSet = CharSet.Unicode)]
		private static extern Int32 dmOCRGetSupportedLicenseModules(ref Int64 lSupportedModules);

		#region private members
		/// <summary>
		///  Store the number of remaining pages in the license
		/// </summary>
		private Int64 p_PagesRemaining;
		/// <summary>
		/// Store the total number of pages in the license ever
		/// </summary>
		private Int64 p_TotalPages;
		/// <summary>
		/// Store the 6 digit license code (alphanumeric)
		/// </summary>
		private string p_LicenseCode;
		/// <summary>
		/// Stored the selected languages
		/// </summary>
		private OCRLanguage[] p_Languages;
		/// <summary>
		/// Determines if the OCR engine is active or not.
		/// </summary>
		private bool p_Active;
		/// <summary>
		/// Value used to determine if the library is loaded or not.
		/// </summary>
		private volatile bool isLoaded;
		#endregion

		#region public properties
		/// <summary>
		/// Returns the number of page remaining
		/// </summary>
		public long PagesRemaining
		{
			get 
			{
				// Each read of this property queries the engine again and can throw
				// OCRLibraryException on a licence error. TotalPages and LicenseCode return
				// whatever the last getStatus stored.
				getStatus();
				return p_PagesRemaining;
			}
		}

		/// <summary>
		/// Returns the number of total pages in the license
		/// </summary>
		public long TotalPages
		{
			get { return p_TotalPages; }
		}

		/// <summary>
		/// Returns the 6-digit license code
		/// </summary>
		public string LicenseCode
		{
			get { return p_LicenseCode; }
		}

		/// <summary>
		/// Returns an array of currently selected OCR languages
		/// </summary>
		public OCRLanguage[] Languages
		{
			get
			{
				return p_Languages;
			}
			set
			{
				if (null == value)
				{
					throw new ArgumentNullException();
				}
				else if (0 == value.Length)
				{
					throw new ArgumentException("At least one language must be specified.");
				}
				// The array is kept by reference, not copied, so later changes to the caller's
				// array alter the stored selection.
				p_Languages = value;
				OCRLanguagesEnum[] selectedLanguages = new OCRLanguagesEnum[value.Length];
				int i = 0;
				foreach (OCRLanguage l in value)
				{
					selectedLanguages[i] = l.id;
					i++;
				}

				// Check and assign the OCR Languages.
				AssignOCRLanguagesToEngine();

				// The profile receives the enum ids, not the structs. These are what the
				// constructor reads back through SetOCRLanguages.
				if (null != cdmProfile.Instance)
				{
					cdmProfile.Instance.SelectedOCRLanguageKeys = selectedLanguages;
				}
			}
		}

		/// <summary>
		/// Returns and sets if the OCR libarary is active or not.
		/// </summary>
		public bool Active
		{
			get
			{
				return p_Active;
			}

			private set
			{
				p_Active = value;
			}
		}

		#endregion

		#region public functions

		#region class constructors / overrides
		/// <summary>
		/// Private constructor for singleton.
		/// </summary>
		private dmOCRWrapper() 
		{
			tsOCRWrapper = new System.Diagnostics.TraceSwitch("tsOCRWrapper", "Trace switch for OCR Wrapper");
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::dmOCRWrapper entering");
			// isLoaded stays false until the engine is initialised and the language arrays are
			// populated. SetOCRLanguages returns without doing anything while it is false.
			isLoaded = false;

			// Nothing else may reach the engine before this call succeeds. A nonzero code aborts
			// construction, so the static Instance initializer throws.
			int errcode = initOCR();
			if (0 != errcode)
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceError, $"dmOCRWrapper::dmOCRWrapper initOCR() failed with return code {errcode}");
				throw new OCRLibraryException(errcode);
			}
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, "dmOCRWrapper::dmOCRWrapper getStatus");
			// The licence status is read before the languages are set. An unexpected licence error
			// throws from here, while an inactive licence only clears Active.
			getStatus();
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, "dmOCRWrapper::dmOCRWrapper PopulateLanguageArrays");
			PopulateLanguageArrays();
			// With no profile, or no saved keys, the engine starts with English alone. The
			// Languages setter then persists that choice only when a profile exists.
			if (cdmProfile.Instance == null)
			{
				OCRLanguage[] selectedLanguages = {BaseLanguages[OCRLanguagesEnum.English]};
				Languages = selectedLanguages;
			}
			else if (null == cdmProfile.Instance.SelectedOCRLanguageKeys)
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, "dmOCRWrapper::dmOCRWrapper Assigning Languages SelectedOCRLanguageKeys is null");
				OCRLanguage[] selectedLanguages = { BaseLanguages[OCRLanguagesEnum.English] };
				Languages = selectedLanguages;
			}
			else
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, "dmOCRWrapper::dmOCRWrapper Assigning Languages SelectedOCRLanguageKeys is not null");
				isLoaded = true;
				SetOCRLanguages(cdmProfile.Instance.SelectedOCRLanguageKeys);
			}
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::dmOCRWrapper Exiting");
			isLoaded = true;
		}

		/// <summary>
		/// Set the languages for OCR recognition
		/// </summary>
		/// <param name="selectedLanguages">Languages for OCR</param>
		public void SetOCRLanguages(OCRLanguagesEnum[] selectedLanguages)
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::SetOCRLanguages Entered");

			// If the library isn't loaded yet, just return.
			if (false == isLoaded)
			{
				return;
			}

			OCRLanguage[] p;
			// A null or empty selection falls back to English alone. The Languages setter would
			// reject both.
			if (null == selectedLanguages)
			{
				p = new OCRLanguage[] { BaseLanguages[OCRLanguagesEnum.English] };
			}
			else if (0 == selectedLanguages.Length)
			{
				p = new OCRLanguage[] { BaseLanguages[OCRLanguagesEnum.English] };
			}
			else
			{
				p = new OCRLanguage[selectedLanguages.Length];
				int i = 0;
				try
				{
					// The dictionaries are searched in a fixed order and each enum value sits in
					// only one of them. The result keeps the caller's order, which decides which
					// language is passed to setLanguage.
					foreach (OCRLanguagesEnum langs in selectedLanguages)
					{
						if (BaseLanguages.ContainsKey(langs))
						{
							p[i] = BaseLanguages[langs];
						}
						else if (FarEastLanguages.ContainsKey(langs))
						{
							p[i] = FarEastLanguages[langs];
						}
						else if (HebrewLanguage.ContainsKey(langs))
						{
							p[i] = HebrewLanguage[langs];
						}
						else if (ThaiLanguage.ContainsKey(langs))
						{
							p[i] = ThaiLanguage[langs];
						}
						else if (OldLanguages.ContainsKey(langs))
						{
							p[i] = OldLanguages[langs];
						}
						else
						{
                            System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceError, $"dmOCRWrapper::SetOCRLanguages - Unknown language {langs.ToString()}");
						}
						i++;
					}
				}
                catch (System.Collections.Generic.KeyNotFoundException v)
                {
                    System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceError, $"dmOCRWrapper::SetOCRLanguages - KeyNotFoundException {v.Message}");
                    p = new OCRLanguage[] { BaseLanguages[OCRLanguagesEnum.English] };
                    Languages = p;
                }
            }
            Languages = p;
		}
		#endregion

		#region Language number constants

		/// <summary>
		/// Setup the Language Lists that are available
		/// </summary>
		private void PopulateLanguageArrays()
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::PopulateLanguageArrays Entered");
			BaseLanguages = new Dictionary<OCRLanguagesEnum, OCRLanguage>();
			BaseLanguages.Add(OCRLanguagesEnum.Abkhaz, new OCRLanguage("Abkhaz", Properties.Resources.OCRLanguageAbkhaz, OCRLanguagesEnum.Abkhaz));
			BaseLanguages.Add(OCRLanguagesEnum.Adyghe, new OCRLanguage("Adyghe", Properties.Resources.OCRLanguageAdyghe, OCRLanguagesEnum.Adyghe));
			BaseLanguages.Add(OCRLanguagesEnum.Afrikaans, new OCRLanguage("Afrikaans", Properties.Resources.OCRLanguageAfrikaans, OCRLanguagesEnum.Afrikaans));
			BaseLanguages.Add(OCRLanguagesEnum.Agul, new OCRLanguage("Agul", Properties.Resources.OCRLanguageAgul, OCRLanguagesEnum.Agul));
			BaseLanguages.Add(OCRLanguagesEnum.Albanian, new OCRLanguage("Albanian", Properties.Resources.OCRLanguageAlbanian, OCRLanguagesEnum.Albanian));
			BaseLanguages.Add(OCRLanguagesEnum.Altaic, new OCRLanguage("Altaic", Properties.Resources.OCRLanguageAltaic, OCRLanguagesEnum.Altaic));
			BaseLanguages.Add(OCRLanguagesEnum.ArmenianEastern, new OCRLanguage("ArmenianEastern", Properties.Resources.OCRLanguageArmenianEastern, OCRLanguagesEnum.ArmenianEastern));
			BaseLanguages.Add(OCRLanguagesEnum.ArmenianGrabar, new OCRLanguage("ArmenianGrabar", Properties.Resources.OCRLanguageArmenianGrabar, OCRLanguagesEnum.ArmenianGrabar));
			BaseLanguages.Add(OCRLanguagesEnum.ArmenianWestern, new OCRLanguage("ArmenianWestern", Properties.Resources.OCRLanguageArmenianWestern, OCRLanguagesEnum.ArmenianWestern));
			BaseLanguages.Add(OCRLanguagesEnum.Awar, new OCRLanguage("Awar", Properties.Resources.OCRLanguageAwar, OCRLanguagesEnum.Awar));
			BaseLanguages.Add(OCRLanguagesEnum.Aymara, new OCRLanguage("Aymara", Properties.Resources.OCRLanguageAymara, OCRLanguagesEnum.Aymara));
			BaseLanguages.Add(OCRLanguagesEnum.AzeriCyrillic, new OCRLanguage("AzeriCyrillic", Properties.Resources.OCRLanguageAzeriCyrillic, OCRLanguagesEnum.AzeriCyrillic));
			BaseLanguages.Add(OCRLanguagesEnum.AzeriLatin, new OCRLanguage("AzeriLatin", Properties.Resources.OCRLanguageAzeriLatin, OCRLanguagesEnum.AzeriLatin));
			BaseLanguages.Add(OCRLanguagesEnum.Bashkir, new OCRLanguage("Bashkir", Properties.Resources.OCRLanguageBashkir, OCRLanguagesEnum.Bashkir));
			BaseLanguages.Add(OCRLanguagesEnum.Basque, new OCRLanguage("Basque", Properties.Resources.OCRLanguageBasque, OCRLanguagesEnum.Basque));
			BaseLanguages.Add(OCRLanguagesEnum.Bemba, new OCRLanguage("Bemba", Properties.Resources.OCRLanguageBemba, OCRLanguagesEnum.Bemba));
			BaseLanguages.Add(OCRLanguagesEnum.Blackfoot, new OCRLanguage("Blackfoot", Properties.Resources.OCRLanguageBlackfoot, OCRLanguagesEnum.Blackfoot));
			BaseLanguages.Add(OCRLanguagesEnum.Breton, new OCRLanguage("Breton", Properties.Resources.OCRLanguageBreton, OCRLanguagesEnum.Breton));
			BaseLanguages.Add(OCRLanguagesEnum.Bugotu, new OCRLanguage("Bugotu", Properties.Resources.OCRLanguageBugotu, OCRLanguagesEnum.Bugotu));
			BaseLanguages.Add(OCRLanguagesEnum.Bulgarian, new OCRLanguage("Bulgarian", Properties.Resources.OCRLanguageBulgarian, OCRLanguagesEnum.Bulgarian));
			BaseLanguages.Add(OCRLanguagesEnum.Buryat, new OCRLanguage("Buryat", Properties.Resources.OCRLanguageBuryat, OCRLanguagesEnum.Buryat));
			BaseLanguages.Add(OCRLanguagesEnum.Belarusian, new OCRLanguage("Belarusian", Properties.Resources.OCRLanguageBelarusian, OCRLanguagesEnum.Belarusian));
			BaseLanguages.Add(OCRLanguagesEnum.Catalan, new OCRLanguage("Catalan", Properties.Resources.OCRLanguageCatalan, OCRLanguagesEnum.Catalan));
			BaseLanguages.Add(OCRLanguagesEnum.Chamorro, new OCRLanguage("Chamorro", Properties.Resources.OCRLanguageChamorro, OCRLanguagesEnum.Chamorro));
			BaseLanguages.Add(OCRLanguagesEnum.Chechen, new OCRLanguage("Chechen", Properties.Resources.OCRLanguageChechen, OCRLanguagesEnum.Chechen));
			BaseLanguages.Add(OCRLanguagesEnum.Chukcha, new OCRLanguage("Chukcha", Properties.Resources.OCRLanguageChukcha, OCRLanguagesEnum.Chukcha));
			BaseLanguages.Add(OCRLanguagesEnum.Chuvash, new OCRLanguage("Chuvash", Properties.Resources.OCRLanguageChuvash, OCRLanguagesEnum.Chuvash));
			BaseLanguages.Add(OCRLanguagesEnum.Corsican, new OCRLanguage("Corsican", Properties.Resources.OCRLanguageCorsican, OCRLanguagesEnum.Corsican));
			BaseLanguages.Add(OCRLanguagesEnum.CrimeanTatar, new OCRLanguage("CrimeanTatar", Properties.Resources.OCRLanguageCrimeanTatar, OCRLanguagesEnum.CrimeanTatar));
			BaseLanguages.Add(OCRLanguagesEnum.Croatian, new OCRLanguage("Croatian", Properties.Resources.OCRLanguageCroatian, OCRLanguagesEnum.Croatian));
			BaseLanguages.Add(OCRLanguagesEnum.Crow, new OCRLanguage("Crow", Properties.Resources.OCRLanguageCrow, OCRLanguagesEnum.Crow));
			BaseLanguages.Add(OCRLanguagesEnum.Czech, new OCRLanguage("Czech", Properties.Resources.OCRLanguageCzech, OCRLanguagesEnum.Czech));
			BaseLanguages.Add(OCRLanguagesEnum.Danish, new OCRLanguage("Danish", Properties.Resources.OCRLanguageDanish, OCRLanguagesEnum.Danish));
			BaseLanguages.Add(OCRLanguagesEnum.Dargwa, new OCRLanguage("Dargwa", Properties.Resources.OCRLanguageDargwa, OCRLanguagesEnum.Dargwa));
			BaseLanguages.Add(OCRLanguagesEnum.Dungan, new OCRLanguage("Dungan", Properties.Resources.OCRLanguageDungan, OCRLanguagesEnum.Dungan));
			BaseLanguages.Add(OCRLanguagesEnum.Dutch, new OCRLanguage("Dutch", Properties.Resources.OCRLanguageDutch, OCRLanguagesEnum.Dutch));
			BaseLanguages.Add(OCRLanguagesEnum.DutchBelgian, new OCRLanguage("DutchBelgian", Properties.Resources.OCRLanguageDutchBelgian, OCRLanguagesEnum.DutchBelgian));
			BaseLanguages.Add(OCRLanguagesEnum.English, new OCRLanguage("English", Properties.Resources.OCRLanguageEnglish, OCRLanguagesEnum.English));
			BaseLanguages.Add(OCRLanguagesEnum.EskimoCyrillic, new OCRLanguage("EskimoCyrillic", Properties.Resources.OCRLanguageEskimoCyrillic, OCRLanguagesEnum.EskimoCyrillic));
			BaseLanguages.Add(OCRLanguagesEnum.EskimoLatin, new OCRLanguage("EskimoLatin", Properties.Resources.OCRLanguageEskimoLatin, OCRLanguagesEnum.EskimoLatin));
			BaseLanguages.Add(OCRLanguagesEnum.Esperanto, new OCRLanguage("Esperanto", Properties.Resources.OCRLanguageEsperanto, OCRLanguagesEnum.Esperanto));
			BaseLanguages.Add(OCRLanguagesEnum.Estonian, new OCRLanguage("Estonian", Properties.Resources.OCRLanguageEstonian, OCRLanguagesEnum.Estonian));
			BaseLanguages.Add(OCRLanguagesEnum.Even, new OCRLanguage("Even", Properties.Resources.OCRLanguageEven, OCRLanguagesEnum.Even));
			BaseLanguages.Add(OCRLanguagesEnum.Evenki, new OCRLanguage("Evenki", Properties.Resources.OCRLanguageEvenki, OCRLanguagesEnum.Evenki));
			BaseLanguages.Add(OCRLanguagesEnum.Faeroese, new OCRLanguage("Faeroese", Properties.Resources.OCRLanguageFaeroese, OCRLanguagesEnum.Faeroese));
			BaseLanguages.Add(OCRLanguagesEnum.Fijian, new OCRLanguage("Fijian", Properties.Resources.OCRLanguageFijian, OCRLanguagesEnum.Fijian));
			BaseLanguages.Add(OCRLanguagesEnum.Finnish, new OCRLanguage("Finnish", Properties.Resources.OCRLanguageFinnish, OCRLanguagesEnum.Finnish));
			BaseLanguages.Add(OCRLanguagesEnum.French, new OCRLanguage("French", Properties.Resources.OCRLanguageFrench, OCRLanguagesEnum.French));
			BaseLanguages.Add(OCRLanguagesEnum.Frisian, new OCRLanguage("Frisian", Properties.Resources.OCRLanguageFrisian, OCRLanguagesEnum.Frisian));
			BaseLanguages.Add(OCRLanguagesEnum.Friulian, new OCRLanguage("Friulian", Properties.Resources.OCRLanguageFriulian, OCRLanguagesEnum.Friulian));
			BaseLanguages.Add(OCRLanguagesEnum.GaelicScottish, new OCRLanguage("GaelicScottish", Properties.Resources.OCRLanguageGaelicScottish, OCRLanguagesEnum.GaelicScottish));
			BaseLanguages.Add(OCRLanguagesEnum.Gagauz, new OCRLanguage("Gagauz", Properties.Resources.OCRLanguageGagauz, OCRLanguagesEnum.Gagauz));
			BaseLanguages.Add(OCRLanguagesEnum.Galician, new OCRLanguage("Galician", Properties.Resources.OCRLanguageGalician, OCRLanguagesEnum.Galician));
			BaseLanguages.Add(OCRLanguagesEnum.Ganda, new OCRLanguage("Ganda", Properties.Resources.OCRLanguageGanda, OCRLanguagesEnum.Ganda));
			BaseLanguages.Add(OCRLanguagesEnum.German, new OCRLanguage("German", Properties.Resources.OCRLanguageGerman, OCRLanguagesEnum.German));
			BaseLanguages.Add(OCRLanguagesEnum.GermanLuxembourg, new OCRLanguage("GermanLuxembourg", Properties.Resources.OCRLanguageGermanLuxembourg, OCRLanguagesEnum.GermanLuxembourg));
			// The internal name here contains spaces, unlike the enum member name. Code matching
			// on InternalName must not assume it equals the enum name.
			BaseLanguages.Add(OCRLanguagesEnum.GermanNewSpelling, new OCRLanguage("German New Spelling", Properties.Resources.OCRLanguageGermanNewSpelling, OCRLanguagesEnum.GermanNewSpelling));
			BaseLanguages.Add(OCRLanguagesEnum.Greek, new OCRLanguage("Greek", Properties.Resources.OCRLanguageGreek, OCRLanguagesEnum.Greek));
			BaseLanguages.Add(OCRLanguagesEnum.Guarani, new OCRLanguage("Guarani", Properties.Resources.OCRLanguageGuarani, OCRLanguagesEnum.Guarani));
			BaseLanguages.Add(OCRLanguagesEnum.Hani, new OCRLanguage("Hani", Properties.Resources.OCRLanguageHani, OCRLanguagesEnum.Hani));
			BaseLanguages.Add(OCRLanguagesEnum.Hausa, new OCRLanguage("Hausa", Properties.Resources.OCRLanguageHausa, OCRLanguagesEnum.Hausa));
			BaseLanguages.Add(OCRLanguagesEnum.Hawaiian, new OCRLanguage("Hawaiian", Properties.Resources.OCRLanguageHawaiian, OCRLanguagesEnum.Hawaiian));
			BaseLanguages.Add(OCRLanguagesEnum.Hungarian, new OCRLanguage("Hungarian", Properties.Resources.OCRLanguageHungarian, OCRLanguagesEnum.Hungarian));
			BaseLanguages.Add(OCRLanguagesEnum.Icelandic, new OCRLanguage("Icelandic", Properties.Resources.OCRLanguageIcelandic, OCRLanguagesEnum.Icelandic));
			BaseLanguages.Add(OCRLanguagesEnum.Ido, new OCRLanguage("Ido", Properties.Resources.OCRLanguageIdo, OCRLanguagesEnum.Ido));
			BaseLanguages.Add(OCRLanguagesEnum.Indonesian, new OCRLanguage("Indonesian", Properties.Resources.OCRLanguageIndonesian, OCRLanguagesEnum.Indonesian));
			BaseLanguages.Add(OCRLanguagesEnum.Ingush, new OCRLanguage("Ingush", Properties.Resources.OCRLanguageIngush, OCRLanguagesEnum.Ingush));
			BaseLanguages.Add(OCRLanguagesEnum.Interlingua, new OCRLanguage("Interlingua", Properties.Resources.OCRLanguageInterlingua, OCRLanguagesEnum.Interlingua));
			BaseLanguages.Add(OCRLanguagesEnum.Irish, new OCRLanguage("Irish", Properties.Resources.OCRLanguageIrish, OCRLanguagesEnum.Irish));
			BaseLanguages.Add(OCRLanguagesEnum.Italian, new OCRLanguage("Italian", Properties.Resources.OCRLanguageItalian, OCRLanguagesEnum.Italian));
            BaseLanguages.Add(OCRLanguagesEnum.Kabardian, new OCRLanguage("Kabardian", Properties.Resources.OCRLanguageKabardian, OCRLanguagesEnum.Kabardian));
			BaseLanguages.Add(OCRLanguagesEnum.Kalmyk, new OCRLanguage("Kalmyk", Properties.Resources.OCRLanguageKalmyk, OCRLanguagesEnum.Kalmyk));
			BaseLanguages.Add(OCRLanguagesEnum.KarachayBalkar, new OCRLanguage("KarachayBalkar", Properties.Resources.OCRLanguageKarachayBalkar, OCRLanguagesEnum.KarachayBalkar));
			BaseLanguages.Add(OCRLanguagesEnum.Karakalpak, new OCRLanguage("Karakalpak", Properties.Resources.OCRLanguageKarakalpak, OCRLanguagesEnum.Karakalpak));
			BaseLanguages.Add(OCRLanguagesEnum.Kasub, new OCRLanguage("Kasub", Properties.Resources.OCRLanguageKasub, OCRLanguagesEnum.Kasub));
			BaseLanguages.Add(OCRLanguagesEnum.Kawa, new OCRLanguage("Kawa", Properties.Resources.OCRLanguageKawa, OCRLanguagesEnum.Kawa));
			BaseLanguages.Add(OCRLanguagesEnum.Kazakh, new OCRLanguage("Kazakh", Properties.Resources.OCRLanguageKazakh, OCRLanguagesEnum.Kazakh));
			BaseLanguages.Add(OCRLanguagesEnum.Khakas, new OCRLanguage("Khakas", Properties.Resources.OCRLanguageKhakas, OCRLanguagesEnum.Khakas));
			BaseLanguages.Add(OCRLanguagesEnum.Khanty, new OCRLanguage("Khanty", Properties.Resources.OCRLanguageKhanty, OCRLanguagesEnum.Khanty));
			BaseLanguages.Add(OCRLanguagesEnum.Kikuyu, new OCRLanguage("Kikuyu", Properties.Resources.OCRLanguageKikuyu, OCRLanguagesEnum.Kikuyu));
			BaseLanguages.Add(OCRLanguagesEnum.Kirgiz, new OCRLanguage("Kirgiz", Properties.Resources.OCRLanguageKirgiz, OCRLanguagesEnum.Kirgiz));
			BaseLanguages.Add(OCRLanguagesEnum.Kongo, new OCRLanguage("Kongo", Properties.Resources.OCRLanguageKongo, OCRLanguagesEnum.Kongo));
			BaseLanguages.Add(OCRLanguagesEnum.Koryak, new OCRLanguage("Koryak", Properties.Resources.OCRLanguageKoryak, OCRLanguagesEnum.Koryak));
			BaseLanguages.Add(OCRLanguagesEnum.Kpelle, new OCRLanguage("Kpelle", Properties.Resources.OCRLanguageKpelle, OCRLanguagesEnum.Kpelle));
			BaseLanguages.Add(OCRLanguagesEnum.Kumyk, new OCRLanguage("Kumyk", Properties.Resources.OCRLanguageKumyk, OCRLanguagesEnum.Kumyk));
			BaseLanguages.Add(OCRLanguagesEnum.Kurdish, new OCRLanguage("Kurdish", Properties.Resources.OCRLanguageKurdish, OCRLanguagesEnum.Kurdish));
			BaseLanguages.Add(OCRLanguagesEnum.Lak, new OCRLanguage("Lak", Properties.Resources.OCRLanguageLak, OCRLanguagesEnum.Lak));
			BaseLanguages.Add(OCRLanguagesEnum.Lappish, new OCRLanguage("Lappish", Properties.Resources.OCRLanguageLappish, OCRLanguagesEnum.Lappish));
			BaseLanguages.Add(OCRLanguagesEnum.Latin, new OCRLanguage("Latin", Properties.Resources.OCRLanguageLatin, OCRLanguagesEnum.Latin));
			BaseLanguages.Add(OCRLanguagesEnum.Latvian, new OCRLanguage("Latvian", Properties.Resources.OCRLanguageLatvian, OCRLanguagesEnum.Latvian));
			BaseLanguages.Add(OCRLanguagesEnum.Lezgin, new OCRLanguage("Lezgin", Properties.Resources.OCRLanguageLezgin, OCRLanguagesEnum.Lezgin));
			BaseLanguages.Add(OCRLanguagesEnum.Lithuanian, new OCRLanguage("Lithuanian", Properties.Resources.OCRLanguageLithuanian, OCRLanguagesEnum.Lithuanian));
			BaseLanguages.Add(OCRLanguagesEnum.Luba, new OCRLanguage("Luba", Properties.Resources.OCRLanguageLuba, OCRLanguagesEnum.Luba));
			BaseLanguages.Add(OCRLanguagesEnum.Macedonian, new OCRLanguage("Macedonian", Properties.Resources.OCRLanguageMacedonian, OCRLanguagesEnum.Macedonian));
			BaseLanguages.Add(OCRLanguagesEnum.Malagasy, new OCRLanguage("Malagasy", Properties.Resources.OCRLanguageMalagasy, OCRLanguagesEnum.Malagasy));
			BaseLanguages.Add(OCRLanguagesEnum.Malay, new OCRLanguage("Malay", Properties.Resources.OCRLanguageMalay, OCRLanguagesEnum.Malay));
			BaseLanguages.Add(OCRLanguagesEnum.Malinke, new OCRLanguage("Malinke", Properties.Resources.OCRLanguageMalinke, OCRLanguagesEnum.Malinke));
			BaseLanguages.Add(OCRLanguagesEnum.Maltese, new OCRLanguage("Maltese", Properties.Resources.OCRLanguageMaltese, OCRLanguagesEnum.Maltese));
			BaseLanguages.Add(OCRLanguagesEnum.Mansi, new OCRLanguage("Mansi", Properties.Resources.OCRLanguageMansi, OCRLanguagesEnum.Mansi));
			BaseLanguages.Add(OCRLanguagesEnum.Maori, new OCRLanguage("Maori", Properties.Resources.OCRLanguageMaori, OCRLanguagesEnum.Maori));
			BaseLanguages.Add(OCRLanguagesEnum.Mari, new OCRLanguage("Mari", Properties.Resources.OCRLanguageMari, OCRLanguagesEnum.Mari));
			BaseLanguages.Add(OCRLanguagesEnum.Maya, new OCRLanguage("Maya", Properties.Resources.OCRLanguageMaya, OCRLanguagesEnum.Maya));
			BaseLanguages.Add(OCRLanguagesEnum.Miao, new OCRLanguage("Miao", Properties.Resources.OCRLanguageMiao, OCRLanguagesEnum.Miao));
			BaseLanguages.Add(OCRLanguagesEnum.Minankabaw, new OCRLanguage("Minankabaw", Properties.Resources.OCRLanguageMinankabaw, OCRLanguagesEnum.Minankabaw));
			BaseLanguages.Add(OCRLanguagesEnum.Mohawk, new OCRLanguage("Mohawk", Properties.Resources.OCRLanguageMohawk, OCRLanguagesEnum.Mohawk));
			BaseLanguages.Add(OCRLanguagesEnum.Mongol, new OCRLanguage("Mongol", Properties.Resources.OCRLanguageMongol, OCRLanguagesEnum.Mongol));
			BaseLanguages.Add(OCRLanguagesEnum.Mordvin, new OCRLanguage("Mordvin", Properties.Resources.OCRLanguageMordvin, OCRLanguagesEnum.Mordvin));
			BaseLanguages.Add(OCRLanguagesEnum.Nahuatl, new OCRLanguage("Nahuatl", Properties.Resources.OCRLanguageNahuatl, OCRLanguagesEnum.Nahuatl));
			BaseLanguages.Add(OCRLanguagesEnum.Nenets, new OCRLanguage("Nenets", Properties.Resources.OCRLanguageNenets, OCRLanguagesEnum.Nenets));
			BaseLanguages.Add(OCRLanguagesEnum.Nivkh, new OCRLanguage("Nivkh", Properties.Resources.OCRLanguageNivkh, OCRLanguagesEnum.Nivkh));
			BaseLanguages.Add(OCRLanguagesEnum.Nogay, new OCRLanguage("Nogay", Properties.Resources.OCRLanguageNogay, OCRLanguagesEnum.Nogay));
			BaseLanguages.Add(OCRLanguagesEnum.NorwegianBokmal, new OCRLanguage("NorwegianBokmal", Properties.Resources.OCRLanguageNorwegianBokmal, OCRLanguagesEnum.NorwegianBokmal));
			BaseLanguages.Add(OCRLanguagesEnum.NorwegianNynorsk, new OCRLanguage("NorwegianNynorsk", Properties.Resources.OCRLanguageNorwegianNynorsk, OCRLanguagesEnum.NorwegianNynorsk));
			BaseLanguages.Add(OCRLanguagesEnum.Nyanja, new OCRLanguage("Nyanja", Properties.Resources.OCRLanguageNyanja, OCRLanguagesEnum.Nyanja));
			BaseLanguages.Add(OCRLanguagesEnum.Occidental, new OCRLanguage("Occidental", Properties.Resources.OCRLanguageOccidental, OCRLanguagesEnum.Occidental));
			BaseLanguages.Add(OCRLanguagesEnum.Ojibway, new OCRLanguage("Ojibway", Properties.Resources.OCRLanguageOjibway, OCRLanguagesEnum.Ojibway));
			BaseLanguages.Add(OCRLanguagesEnum.Ossetic, new OCRLanguage("Ossetic", Properties.Resources.OCRLanguageOssetic, OCRLanguagesEnum.Ossetic));
			BaseLanguages.Add(OCRLanguagesEnum.Papiamento, new OCRLanguage("Papiamento", Properties.Resources.OCRLanguagePapiamento, OCRLanguagesEnum.Papiamento));
			BaseLanguages.Add(OCRLanguagesEnum.PidginEnglish, new OCRLanguage("PidginEnglish", Properties.Resources.OCRLanguagePidginEnglish, OCRLanguagesEnum.PidginEnglish));
			BaseLanguages.Add(OCRLanguagesEnum.Polish, new OCRLanguage("Polish", Properties.Resources.OCRLanguagePolish, OCRLanguagesEnum.Polish));
			BaseLanguages.Add(OCRLanguagesEnum.PortugueseBrazilian, new OCRLanguage("PortugueseBrazilian", Properties.Resources.OCRLanguagePortugueseBrazilian, OCRLanguagesEnum.PortugueseBrazilian));
			BaseLanguages.Add(OCRLanguagesEnum.PortugueseStandard, new OCRLanguage("PortugueseStandard", Properties.Resources.OCRLanguagePortugueseStandard, OCRLanguagesEnum.PortugueseStandard));
			BaseLanguages.Add(OCRLanguagesEnum.Provencal, new OCRLanguage("Provencal", Properties.Resources.OCRLanguageProvencal, OCRLanguagesEnum.Provencal));
			BaseLanguages.Add(OCRLanguagesEnum.Quechua, new OCRLanguage("Quechua", Properties.Resources.OCRLanguageQuechua, OCRLanguagesEnum.Quechua));
			BaseLanguages.Add(OCRLanguagesEnum.RhaetoRomanic, new OCRLanguage("RhaetoRomanic", Properties.Resources.OCRLanguageRhaetoRomanic, OCRLanguagesEnum.RhaetoRomanic));
			BaseLanguages.Add(OCRLanguagesEnum.Romanian, new OCRLanguage("Romanian", Properties.Resources.OCRLanguageRomanian, OCRLanguagesEnum.Romanian));
			BaseLanguages.Add(OCRLanguagesEnum.RomanianMoldavia, new OCRLanguage("RomanianMoldavia", Properties.Resources.OCRLanguageRomanianMoldavia, OCRLanguagesEnum.RomanianMoldavia));
			BaseLanguages.Add(OCRLanguagesEnum.Romany, new OCRLanguage("Romany", Properties.Resources.OCRLanguageRomany, OCRLanguagesEnum.Romany));
			BaseLanguages.Add(OCRLanguagesEnum.Ruanda, new OCRLanguage("Ruanda", Properties.Resources.OCRLanguageRuanda, OCRLanguagesEnum.Ruanda));
			BaseLanguages.Add(OCRLanguagesEnum.Rundi, new OCRLanguage("Rundi", Properties.Resources.OCRLanguageRundi, OCRLanguagesEnum.Rundi));
			BaseLanguages.Add(OCRLanguagesEnum.RussianOldSpelling, new OCRLanguage("RussianOldSpelling", Properties.Resources.OCRLanguageRussianOldSpelling, OCRLanguagesEnum.RussianOldSpelling));
			BaseLanguages.Add(OCRLanguagesEnum.Russian, new OCRLanguage("Russian", Properties.Resources.OCRLanguageRussian, OCRLanguagesEnum.Russian));
			BaseLanguages.Add(OCRLanguagesEnum.Samoan, new OCRLanguage("Samoan", Properties.Resources.OCRLanguageSamoan, OCRLanguagesEnum.Samoan));
			BaseLanguages.Add(OCRLanguagesEnum.Selkup, new OCRLanguage("Selkup", Properties.Resources.OCRLanguageSelkup, OCRLanguagesEnum.Selkup));
			BaseLanguages.Add(OCRLanguagesEnum.SerbianCyrillic, new OCRLanguage("SerbianCyrillic", Properties.Resources.OCRLanguageSerbianCyrillic, OCRLanguagesEnum.SerbianCyrillic));
			// The display name is a literal rather than a resource, so it is the same in every UI
			// language.
			BaseLanguages.Add(OCRLanguagesEnum.SerbianLatin, new OCRLanguage("SerbianLatin", "SerbianLatin", OCRLanguagesEnum.SerbianLatin));
			BaseLanguages.Add(OCRLanguagesEnum.Shona, new OCRLanguage("Shona", Properties.Resources.OCRLanguageShona, OCRLanguagesEnum.Shona));
			BaseLanguages.Add(OCRLanguagesEnum.Sioux, new OCRLanguage("Sioux", Properties.Resources.OCRLanguageSioux, OCRLanguagesEnum.Sioux));
			BaseLanguages.Add(OCRLanguagesEnum.Slovak, new OCRLanguage("Slovak", Properties.Resources.OCRLanguageSlovak, OCRLanguagesEnum.Slovak));
			BaseLanguages.Add(OCRLanguagesEnum.Slovenian, new OCRLanguage("Slovenian", Properties.Resources.OCRLanguageSlovenian, OCRLanguagesEnum.Slovenian));
			BaseLanguages.Add(OCRLanguagesEnum.Somali, new OCRLanguage("Somali", Properties.Resources.OCRLanguageSomali, OCRLanguagesEnum.Somali));
			BaseLanguages.Add(OCRLanguagesEnum.Sorbian, new OCRLanguage("Sorbian", Properties.Resources.OCRLanguageSorbian, OCRLanguagesEnum.Sorbian));
			BaseLanguages.Add(OCRLanguagesEnum.Sotho, new OCRLanguage("Sotho", Properties.Resources.OCRLanguageSotho, OCRLanguagesEnum.Sotho));
			BaseLanguages.Add(OCRLanguagesEnum.Spanish, new OCRLanguage("Spanish", Properties.Resources.OCRLanguageSpanish, OCRLanguagesEnum.Spanish));
			BaseLanguages.Add(OCRLanguagesEnum.Sunda, new OCRLanguage("Sunda", Properties.Resources.OCRLanguageSunda, OCRLanguagesEnum.Sunda));
			BaseLanguages.Add(OCRLanguagesEnum.Swahili, new OCRLanguage("Swahili", Properties.Resources.OCRLanguageSwahili, OCRLanguagesEnum.Swahili));
			BaseLanguages.Add(OCRLanguagesEnum.Swazi, new OCRLanguage("Swazi", Properties.Resources.OCRLanguageSwazi, OCRLanguagesEnum.Swazi));
			BaseLanguages.Add(OCRLanguagesEnum.Swedish, new OCRLanguage("Swedish", Properties.Resources.OCRLanguageSwedish, OCRLanguagesEnum.Swedish));
			BaseLanguages.Add(OCRLanguagesEnum.Tabassaran, new OCRLanguage("Tabassaran", Properties.Resources.OCRLanguageTabassaran, OCRLanguagesEnum.Tabassaran));
			BaseLanguages.Add(OCRLanguagesEnum.Tagalog, new OCRLanguage("Tagalog", Properties.Resources.OCRLanguageTagalog, OCRLanguagesEnum.Tagalog));
			BaseLanguages.Add(OCRLanguagesEnum.Tahitian, new OCRLanguage("Tahitian", Properties.Resources.OCRLanguageTahitian, OCRLanguagesEnum.Tahitian));
			BaseLanguages.Add(OCRLanguagesEnum.Tajik, new OCRLanguage("Tajik", Properties.Resources.OCRLanguageTajik, OCRLanguagesEnum.Tajik));
			BaseLanguages.Add(OCRLanguagesEnum.Tatar, new OCRLanguage("Tatar", Properties.Resources.OCRLanguageTatar, OCRLanguagesEnum.Tatar));
			BaseLanguages.Add(OCRLanguagesEnum.Tinpo, new OCRLanguage("Tinpo", Properties.Resources.OCRLanguageTinpo, OCRLanguagesEnum.Tinpo));
			BaseLanguages.Add(OCRLanguagesEnum.Tongan, new OCRLanguage("Tongan", Properties.Resources.OCRLanguageTongan, OCRLanguagesEnum.Tongan));
			BaseLanguages.Add(OCRLanguagesEnum.Tswana, new OCRLanguage("Tswana", Properties.Resources.OCRLanguageTswana, OCRLanguagesEnum.Tswana));
			BaseLanguages.Add(OCRLanguagesEnum.Tun, new OCRLanguage("Tun", Properties.Resources.OCRLanguageTun, OCRLanguagesEnum.Tun));
			BaseLanguages.Add(OCRLanguagesEnum.Turkis, new OCRLanguage("Turkis", Properties.Resources.OCRLanguageTurkis, OCRLanguagesEnum.Turkis));
			BaseLanguages.Add(OCRLanguagesEnum.Turkmen, new OCRLanguage("Turkmen", Properties.Resources.OCRLanguageTurkmen, OCRLanguagesEnum.Turkmen));
			BaseLanguages.Add(OCRLanguagesEnum.Tuvin, new OCRLanguage("Tuvin", Properties.Resources.OCRLanguageTuvin, OCRLanguagesEnum.Tuvin));
			BaseLanguages.Add(OCRLanguagesEnum.Udmurt, new OCRLanguage("Udmurt", Properties.Resources.OCRLanguageUdmurt, OCRLanguagesEnum.Udmurt));
			BaseLanguages.Add(OCRLanguagesEnum.Ukrainian, new OCRLanguage("Ukrainian", Properties.Resources.OCRLanguageUkrainian, OCRLanguagesEnum.Ukrainian));
			BaseLanguages.Add(OCRLanguagesEnum.UzbekCyrillic, new OCRLanguage("UzbekCyrillic", Properties.Resources.OCRLanguageUzbekCyrillic, OCRLanguagesEnum.UzbekCyrillic));
			BaseLanguages.Add(OCRLanguagesEnum.UzbekLatin, new OCRLanguage("UzbekLatin", Properties.Resources.OCRLanguageUzbekLatin, OCRLanguagesEnum.UzbekLatin));
			BaseLanguages.Add(OCRLanguagesEnum.Visayan, new OCRLanguage("Visayan", Properties.Resources.OCRLanguageVisayan, OCRLanguagesEnum.Visayan));
			BaseLanguages.Add(OCRLanguagesEnum.Welsh, new OCRLanguage("Welsh", Properties.Resources.OCRLanguageWelsh, OCRLanguagesEnum.Welsh));
			BaseLanguages.Add(OCRLanguagesEnum.Wolof, new OCRLanguage("Wolof", Properties.Resources.OCRLanguageWolof, OCRLanguagesEnum.Wolof));
			BaseLanguages.Add(OCRLanguagesEnum.Xhosa, new OCRLanguage("Xhosa", Properties.Resources.OCRLanguageXhosa, OCRLanguagesEnum.Xhosa));
			BaseLanguages.Add(OCRLanguagesEnum.Yakut, new OCRLanguage("Yakut", Properties.Resources.OCRLanguageYakut, OCRLanguagesEnum.Yakut));
			BaseLanguages.Add(OCRLanguagesEnum.Zapotec, new OCRLanguage("Zapotec", Properties.Resources.OCRLanguageZapotec, OCRLanguagesEnum.Zapotec));
			BaseLanguages.Add(OCRLanguagesEnum.Zulu, new OCRLanguage("Zulu", Properties.Resources.OCRLanguageZulu, OCRLanguagesEnum.Zulu));
			BaseLanguages.Add(OCRLanguagesEnum.Basic, new OCRLanguage("Basic", Properties.Resources.OCRLanguageBasic, OCRLanguagesEnum.Basic));
			BaseLanguages.Add(OCRLanguagesEnum.Cobol, new OCRLanguage("Cobol", Properties.Resources.OCRLanguageCobol, OCRLanguagesEnum.Cobol));
			BaseLanguages.Add(OCRLanguagesEnum.Fortran, new OCRLanguage("Fortran", Properties.Resources.OCRLanguageFortran, OCRLanguagesEnum.Fortran));
			BaseLanguages.Add(OCRLanguagesEnum.Java, new OCRLanguage("Java", Properties.Resources.OCRLanguageJava, OCRLanguagesEnum.Java));
			BaseLanguages.Add(OCRLanguagesEnum.Pascal, new OCRLanguage("Pascal", Properties.Resources.OCRLanguagePascal, OCRLanguagesEnum.Pascal));
			BaseLanguages.Add(OCRLanguagesEnum.Chemistry, new OCRLanguage("Chemistry", Properties.Resources.OCRLanguageChemistry, OCRLanguagesEnum.Chemistry));
			BaseLanguages.Add(OCRLanguagesEnum.E13B, new OCRLanguage("E13B", Properties.Resources.OCRLanguageE13B, OCRLanguagesEnum.E13B));
            BaseLanguages.Add(OCRLanguagesEnum.Mixed, new OCRLanguage("Mixed", Properties.Resources.OCRLanguageMixed, OCRLanguagesEnum.Mixed));
            BaseLanguages.Add(OCRLanguagesEnum.Norwegian, new OCRLanguage("Norwegian", Properties.Resources.OCRLanguageNorwegian, OCRLanguagesEnum.Norwegian));
            BaseLanguages.Add(OCRLanguagesEnum.Digits, new OCRLanguage("Digits", Properties.Resources.OCRLanguageDigits, OCRLanguagesEnum.Digits));

			ThaiLanguage = new Dictionary<OCRLanguagesEnum, OCRLanguage>();
			ThaiLanguage.Add(OCRLanguagesEnum.Thai, new OCRLanguage("Thai", Properties.Resources.OCRLanguageThai, OCRLanguagesEnum.Thai));
			HebrewLanguage = new Dictionary<OCRLanguagesEnum, OCRLanguage>();
			HebrewLanguage.Add(OCRLanguagesEnum.Hebrew, new OCRLanguage("Hebrew", Properties.Resources.OCRLanguageHebrew, OCRLanguagesEnum.Hebrew));

			FarEastLanguages = new Dictionary<OCRLanguagesEnum, OCRLanguage>();
			FarEastLanguages.Add(OCRLanguagesEnum.ChineseSimple, new OCRLanguage("ChineseSimple", Properties.Resources.OCRLanguageChineseSimple, OCRLanguagesEnum.ChineseSimple));
			FarEastLanguages.Add(OCRLanguagesEnum.ChineseTraditional, new OCRLanguage("ChineseTraditional", Properties.Resources.OCRLanguageChineseTraditional, OCRLanguagesEnum.ChineseTraditional));
			FarEastLanguages.Add(OCRLanguagesEnum.Japanese, new OCRLanguage("Japanese", Properties.Resources.OCRLanguageJapanese, OCRLanguagesEnum.Japanese));
			FarEastLanguages.Add(OCRLanguagesEnum.Korean, new OCRLanguage("Korean", Properties.Resources.OCRLanguageKorean, OCRLanguagesEnum.Korean));

			OldLanguages = new Dictionary<OCRLanguagesEnum, OCRLanguage>();
            OldLanguages.Add(OCRLanguagesEnum.OldEnglish, new OCRLanguage("OldEnglish", Properties.Resources.OCRLanguageOldEnglish, OCRLanguagesEnum.OldEnglish));
            OldLanguages.Add(OCRLanguagesEnum.OldFrench, new OCRLanguage("OldFrench", Properties.Resources.OCRLanguageOldFrench, OCRLanguagesEnum.OldFrench));
            OldLanguages.Add(OCRLanguagesEnum.OldGerman, new OCRLanguage("OldGerman", Properties.Resources.OCRLanguageOldGerman, OCRLanguagesEnum.OldGerman));
            OldLanguages.Add(OCRLanguagesEnum.OldItalian, new OCRLanguage("OldItalian", Properties.Resources.OCRLanguageOldItalian, OCRLanguagesEnum.OldItalian));
            OldLanguages.Add(OCRLanguagesEnum.OldSpanish, new OCRLanguage("OldSpanish", Properties.Resources.OCRLanguageOldSpanish, OCRLanguagesEnum.OldSpanish));
		}
		#endregion

		/// <summary>
		/// Get a list of all available OCR languages.  Depending on what modules we have available (FarEast and OldLanguages) we'll
		/// return a combined list
		/// </summary>
		/// <returns>OCRLanguages Array</returns>
		public OCRLanguage[] GetSupportedLanguages()
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::GetSupportedLanguages Entered");
			// The module flags are tested as bits. For example, a mask of 16 + 2097152 adds the
			// Far East and Hebrew sets to the base list. The return code is ignored, so the mask
			// stays 0 on failure and only base languages are offered.
			long audioRecOCR = 0;
			List<OCRLanguage> ocrlanguages = new List<OCRLanguage>();
			// Base languages always come first, then Far East, old, Hebrew and Thai, in the order
			// of the checks below.
			ocrlanguages.AddRange(BaseLanguages.Values);
			dmOCRGetSupportedLicenseModules(ref audioRecOCR);

			if ((audioRecOCR & AEM_CJK) > 0)
			{
				ocrlanguages.AddRange(FarEastLanguages.Values);
			}
			// The old-language set is offered when the AEM_FineReaderXIX flag is present.
			if ((audioRecOCR & AEM_FineReaderXIX) > 0)
			{
				ocrlanguages.AddRange(OldLanguages.Values);
			}
			if ((audioRecOCR & AEM_Hebrew) > 0)
			{
				ocrlanguages.AddRange(HebrewLanguage.Values);
			}
			if ((audioRecOCR & AEM_Thai) > 0)
			{
				ocrlanguages.AddRange(ThaiLanguage.Values);
			}

			return ocrlanguages.ToArray();
		}

		private void AssignOCRLanguagesToEngine()
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::AssignOCRLanguagesToEngine Entered");
			// The first language goes through setLanguage and the rest through addLanguage, so
			// each call starts the engine's list afresh. For example, {German, French} becomes
			// setLanguage(German) followed by addLanguage(French).
			bool first = true;
			foreach (OCRLanguage l in Languages)
			{
				if (first)
				{
					setLanguage((int)l.id);
					first = false;
				}
				else
				{
					addLanguage((int)l.id);
				}
			}
		}

		/// <summary>
		/// Check the number of pages 
		/// </summary>
		/// <param name="file">Path to the file</param>
		/// <param name="profile">Profile in use</param>
		/// <param name="title">Title of the object this file is a part of</param>
		/// <param name="numPages">Number of pages found in the file</param>
		/// <returns>boolean</returns>
		static public bool CheckPageCount(string file, cdmProfile profile, string title, out int numPages)
		{
			// These static members can run before the singleton has created the trace switch,
			// hence the null guard.
			if (null != tsOCRWrapper)
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::CheckPageCount Entered");
			}
			// This lock is separate from syncObject, so a page count dialog never blocks scanning.
			// Concurrent checks still queue and show their dialogs one at a time, because the
			// dialog is shown while the lock is held.
			lock (p_SyncObject)
			{
				// numPages stays 0 when warnings are turned off in the profile. A 0 result does
				// not mean the file is empty.
				numPages = 0;
				if (profile.ShowOCRPageCountWarnings)
				{
					// Check for too many pages, and verify the OCR process should proceed.
					numPages = dmOCRCheckPageCount(file);
					// A single-page file never prompts. Only an explicit No cancels, and any other
					// dialog result lets OCR proceed.
					if (1 < numPages)
					{
						DialogOCRPageWarning dlg = new DialogOCRPageWarning(String.Format(Resources.ApplicationStrings.OCRScanPageCount, Path.GetFileName(file), numPages));
						System.Windows.Forms.DialogResult dr = dlg.ShowDialog();
						if (DialogResult.No == dr)
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Check the number of pages 
		/// </summary>
		/// <param name="file">Path to the file</param>
		/// <returns>integer</returns>
		static public int CheckPageCount(string file)
		{
			if (null != tsOCRWrapper)
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::CheckPageCount Entered");
			}

			// Unlike the overload above, this one takes no lock and shows no dialog. It returns
			// the engine's raw count.
			int numPages = dmOCRCheckPageCount(file);
			return numPages;
		}

		/// <summary>
		/// 1) Sets the engine to use the profile location as the working directory.
		/// 2) Converts the file into a JPEG in the destination directory if it is a JP2 file.
		/// 3) Sets the engine to ignore fast mode.
		/// 4) Sets the OCR languages based on user preferences.
		/// 5) Calls OCRScan which parses the image and creates a layout file in the destination directory.
		/// 6) Creates a .words.txt file and a .words2.txt file.
		/// 7) Sets the words file paths and layout file path in the cdmImage item.
		/// 8) Since the function expects a single line of text to be returned, we determine the buffer size, create a string buffer
		///    of that size, and pass it to the engine, which then returns all the text.
		/// </summary>
		/// <param name="file">Path to the file</param>
		/// <param name="item">cdmImage item</param>
		/// <param name="destinationDirectory">Path to where the output files are written</param>
		/// <returns>The recognized full text</returns>
		public string AddPage(string file, CDMImage item, string destinationDirectory)
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::AddPage Entered");
			if (string.IsNullOrEmpty(file))
			{
				throw new ArgumentNullException();
			}

			int ret;
			// All engine work for one page happens under this lock. Setting the working directory,
			// scanning, writing files and reading text must not interleave with another page or a
			// PDF build, because the engine holds one current frame.
			lock (syncObject)
			{
				cdmProfile p = cdmProfile.Instance;

				// Insure we are looking in the right place for the profile location.
				ret = setWorkingDirectory(cdmProfile.Instance.ProfileLocation);
				if (0 != ret) 
				{
					throw new OCRLibraryException(ret);
				}

                string actual;
                cdmFileType.FileType type = cdmFileType.GetFileType(file);
				// The type is checked before any conversion, so unsupported files throw without
				// touching the engine or the destination folder.
				switch (type)
				{
				    case cdmFileType.FileType.JPEG:
				    case cdmFileType.FileType.JPEG2000:
				    case cdmFileType.FileType.GIF:
				    case cdmFileType.FileType.TIF:
				    case cdmFileType.FileType.PNG:
				        break;
				    default:
				        throw new ArgumentException(string.Format(Resources.ErrorMessages.UnsupportedOCRFileType, type.ToString()));
				}

				// The JPEG2000 source is rendered at 100 over the full ViewWidth by ViewHeight
				// window and written as a JPEG. The JPEG goes into destinationDirectory under the
				// source's base name, so item must carry valid view dimensions.
				if (cdmFileType.FileType.JPEG2000 == type)
				{
					// Change the JP2 source file into a jpg as the OCR ripper can't deal with JP2 data
					string fileExtension = cdmFileType.FindFileTypeInformation(cdmFileType.FileType.JPEG).FileExtensions[0];
					// The extension comes from the first entry registered for the JPEG type. This
					// keeps the temporary name consistent with the rest of the file type table.
					string dest = Path.Combine(destinationDirectory, Path.GetFileNameWithoutExtension(file) + fileExtension);
					nint hImage = CaldaLix.dmImageLibWrapper.ExtractWindow(file, 100, 0, 0, (uint)item.ViewWidth, (uint) item.ViewHeight);
					CaldaLix.dmImageLibWrapper.WriteFile(dest, hImage);
					// The native image handle is destroyed right after writing. An exception in
					// WriteFile would skip this call.
					CaldaLix.dmImageLibWrapper.DestroyImage(hImage);
					actual = dest;
				}
				else
				{
					actual = file;
				}

				// Fast mode is switched off explicitly before each scan. Otherwise the scan uses
				// whatever mode the engine was left in.
				ret = setFastMode(false);
				if (ret != 0)
				{
					throw new OCRLibraryException(ret);
				}
				// The current selection is pushed to the engine before every scan. The engine then
				// uses the latest Languages regardless of what ran against it since the selection
				// was made.
				AssignOCRLanguagesToEngine();
				// The output names are built from item.ObjectFileName, not from the scanned file.
				// The temporary JPEG's name therefore never affects where the words and layout
				// files land. For example, an ObjectFileName of "page01.jp2" gives
				// "page01.words.txt", "page01.words2.txt" and "page01.layout".
				string wordsFile = Path.Combine(destinationDirectory, Path.GetFileNameWithoutExtension(item.ObjectFileName) + ".words.txt");
				string words2File = Path.Combine(destinationDirectory, Path.GetFileNameWithoutExtension(item.ObjectFileName) + ".words2.txt");
				string layoutFile = Path.Combine(destinationDirectory, Path.GetFileNameWithoutExtension(item.ObjectFileName) + ".layout");
				// The scan writes the layout file itself. CreatePDF later reads these layout paths
				// from each image.
				ret = ocrScan(actual, layoutFile);
				if (ret != 0)
				{
					throw new OCRLibraryException(ret);
				}
				ret = writeWordsFile(wordsFile);
				if (ret != 0)
				{
					throw new OCRLibraryException(ret);
				}
				ret = writeXYWordsFile(words2File);
				if (ret != 0)
				{
					throw new OCRLibraryException(ret);
				}
				// The item's file paths are set only after the scan and both word files have
				// succeeded. A failure leaves the item with its previous paths.
				item.LayoutFile = layoutFile;
				item.WordsFile = wordsFile;
				item.Words2File = words2File;
				// The extra 100 characters give headroom beyond the size the engine reports. For
				// example, a reported size of 5000 gives a 5100-character buffer, and the same
				// length is passed as iBufLen so the engine knows the limit.
				int iBufLen = returnFullText_BufferSize() + 100;
				StringBuilder sb = new StringBuilder(iBufLen);
				ret = returnFullText_UTF16(sb, iBufLen);
				if (ret != 0)
				{
					throw new OCRLibraryException(ret);
				}
				// The temporary JPEG made from a JPEG2000 source is deleted only after the text
				// has been read back. The caller's own file is never deleted, because file equals
				// actual for every other type. If any step above throws, the temporary file stays
				// on disk.
				if (file != actual)
				{
					File.Delete(actual);
				}
				
				return sb.ToString();
			}
		}

		/// <summary>
		/// Resets the ocr engine.
		/// </summary>
		public void Reset()
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::Reset Entered");
			// This takes no lock. Callers that need it serialized with scanning must hold
			// syncObject, as CreatePDF does.
			dmReset();
		}

		/// <summary>
		/// Converts the content of the compound object into a PDF.
		/// </summary>
		/// <param name="destination">Path to where you want the PDF file.</param>
		/// <param name="importFileList">An ordered list of files that the page is cotuorted from</param>
		/// <param name="compoundObject">The compoundOBject whose content wiull be written to the PDF</param>
		/// <param name="pdfResultion">Resolution of the PDF</param>
		public void CreatePDF(string destination, string[] importFileList, CDMCompoundObject compoundObject, PDFPrintQuality pdfResultion)
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::CreatePDF Entered");
			if (null == compoundObject)
			{
				throw new ArgumentNullException("compoundObject");
			}
			if (string.IsNullOrEmpty(destination))
			{
				throw new ArgumentNullException("destination");
			}
			int rc;
			lock (syncObject)
			{
				// Clearing the frame first means only the pages registered below go into this PDF.
				// The trailing Reset runs only on success, so after an exception the registered
				// pages stay in the engine until the next Reset.
				Reset();
				// i advances only for image pages. importFileList must therefore hold exactly one
				// entry per image page, in page order, with non-image pages left out.
				int i = 0;
				foreach (CDMCompoundObject.Page p in compoundObject.Pages)
				{
					if (p.Item is CDMImage)
					{
						System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, string.Format("dmOCRWrapper::CreatePDF LayoutFile={0}, Source={1}", ((CDMImage)p.Item).LayoutFile, importFileList[i]));
						// Both the layout file and the source image are checked before
						// registering, so a missing file fails with a FileNotFoundException naming
						// it. This happens before the engine sees a bad path.
						if (string.IsNullOrEmpty(((CDMImage)p.Item).LayoutFile))
						{
							throw new FileNotFoundException(Resources.ErrorMessages.FileNotSpecified);
						}
						else if (!File.Exists(((CDMImage)p.Item).LayoutFile))
						{
							throw new FileNotFoundException(string.Format(Resources.ErrorMessages.FileNotFound, ((CDMImage)p.Item).LayoutFile));
						}
						if (string.IsNullOrEmpty(importFileList[i]))
						{
							throw new FileNotFoundException(Resources.ErrorMessages.FileNotSpecified);
						}
						else if (!File.Exists(importFileList[i]))
						{
							throw new FileNotFoundException(string.Format(Resources.ErrorMessages.FileNotFound, importFileList[i]));
						}
						rc = setLayoutandImage(((CDMImage)p.Item).LayoutFile, importFileList[i]);
						if (rc != 0)
						{
							throw new OCRLibraryException(rc);
						}
						i++;
					}
				}

				// The print quality is turned into the integer resolution the engine expects. The
				// PDF is written only after every page has been registered.
				rc = createPDF(destination, dmPdfWrapper.GetPDFResolutionValue(pdfResultion));
				if (rc != 0)
				{
					throw new OCRLibraryException(rc);
				}
				Reset();
			}
		}

		/// <summary>
		/// Converts the content of the compound object into a PDF.
		/// </summary>
		/// <param name="destination">Path to where you want the PDF file.</param>
		/// <param name="compoundObject">The compoundOBject whose content wiull be written to the PDF</param>
		/// <param name="pdfResultion">Resolution of the PDF</param>
		public void CreatePDF(string destination, CDMCompoundObject compoundObject, PDFPrintQuality pdfResultion)
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::CreatePDF Entered");
			if (null == compoundObject)
			{
				throw new ArgumentNullException("compoundObject");
			}
			if (string.IsNullOrEmpty(destination))
			{
				throw new ArgumentNullException("destination");
			}
			int rc;
			lock (syncObject)
			{
				Reset();
				foreach (CDMCompoundObject.Page p in compoundObject.Pages)
				{
					// Every page is cast to CDMImage, so an object containing a non-image page
					// throws InvalidCastException here. The page's own ObjectFileName serves as
					// the image file.
					rc = setLayoutandImage(((CDMImage)p.Item).LayoutFile, p.Item.ObjectFileName);
					if (rc != 0)
					{
						throw new OCRLibraryException(rc);
					}
				}
				rc = createPDF(destination, dmPdfWrapper.GetPDFResolutionValue(pdfResultion));
				if (rc != 0)
				{
					throw new OCRLibraryException(rc);
				}
				Reset();
			}
		}

		/// <summary>
		/// Opens the OCR engine's license manager.
		/// </summary>
		public static void ActivateOCR()
		{
			if (null != tsOCRWrapper)
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::ActivateOCR Entered");
			}

			System.Diagnostics.Process p = new System.Diagnostics.Process();
			StringBuilder enginepath = new StringBuilder(256);
			// The engine path must fit the 256-character buffer. The license manager executable is
			// expected directly in that folder.
			getEnginePath(enginepath, 256);
			p.StartInfo.FileName = Path.Combine(enginepath.ToString(), "Engine80LicenseManager.exe");
			if (null != tsOCRWrapper)
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, "dmOCRWrapper::ActivateOCR - filename to call " + p.StartInfo.FileName);
			}
			try
			{
				// A failed start is only traced, so the caller gets no indication that the license
				// manager did not open.
				p.Start();
			}
			catch (Exception e)
			{
				if (null != tsOCRWrapper)
				{
					System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceError, String.Format("dmOCRWrapper::ActivateOCR - Exception e {0}", e.Message));
				}
			}
		}

		/// <summary>
		/// Releases the ocr engine.
		/// </summary>
		public void Dispose()
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::Dispose Entered");
			// This releases the native engine but leaves Instance pointing at this object. Further
			// engine calls need a new wrapper, as ClearSerialNumber creates.
			releaseOCR();
		}
		#endregion

		#region private class members
		/// <summary>
		/// Used to inquire the number of pages remaining and the license code.
		/// </summary>
		private void getStatus()
		{
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::getStatus Entered");
			StringBuilder licenseSB = new StringBuilder(256);
			// The engine writes the page counts directly into the fields. Those fields may change
			// even when the call then throws.
			int ret = dmOCRGetLicenseInfo(ref p_PagesRemaining, ref p_TotalPages, licenseSB);
			System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, "dmOCRWrapper::getStatus Finished dmOCRGetLicenseInfo");
			// An inactive licence is a normal state and only clears Active. Any code other than
			// this or 0 throws.
			if ((int)OCRErrors.OCR_Inactive_License == ret)
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, "dmOCRWrapper::getStatus OCR Not Active");
				Active = false;
			}
			else if (ret == 0) // Success!
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, "dmOCRWrapper::getStatus OCR Active");
				Active = true;
			}
			else
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceError, "dmOCRWrapper::getStatus Encountered error " + ret);
				throw new OCRLibraryException(ret);
			}
			// The licence code is stored only when no exception was thrown. The buffer holds 256
			// characters.
			p_LicenseCode = licenseSB.ToString();
		}

		/// <summary>
		/// Checks whether an ABBYY license file or serial number is present.
		/// </summary>
		/// <returns>True if a license file or a serial number was found</returns>
		public static bool CheckSerialNumberEntered()
		{
			StringBuilder enginepath = new StringBuilder(256);
			getEnginePath(enginepath, 256);
			// Any .lic file in the engine folder counts as a licence. FREngine.ini is only read
			// when none is found, and a missing ini file throws from ReadAllLines.
			string[] fileEntries = Directory.GetFiles(enginepath.ToString(), "*.lic");
			if (0 < fileEntries.Length)
			{
				return true;
			}
			else
			{
				string engineFile = Path.Combine(enginepath.ToString(), "FREngine.ini");
				string[] lines = File.ReadAllLines(engineFile);
				foreach (string line in lines)
				{
					// Only the first line containing the key decides the result, and it counts the
					// whole line's length. For example, "SerialNumber=" (13 characters) gives
					// false, "SerialNumber=ABC" gives true, and a line with leading spaces such as
					// "  SerialNumber=" (15 characters) also gives true.
					if (line.Contains("SerialNumber="))
					{
						return line.Length > "SerialNumber=".Length;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Clear the ABBYY serial number.
		/// </summary>
		public static void ClearSerialNumber()
		{
			StringBuilder enginepath = new StringBuilder(256);
			getEnginePath(enginepath, 256);

			if (null != tsOCRWrapper)
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceInfo, "dmOCRWrapper::ClearSerialNumber Entered");
			}

			System.Diagnostics.Process p = new System.Diagnostics.Process();

			// Determine what executable to use, it requires elevated privilages
			p.StartInfo.FileName = Path.Combine(Application.StartupPath, "ClearABBYYLicense.exe");
			// Windows XP reports version 5.1. Every other version gets the "runas" verb, which
			// asks for elevated rights before the tool starts.
			if ((5 != Environment.OSVersion.Version.Major) || (1 != Environment.OSVersion.Version.Minor))
			{
				// Do not acquire elevated rights under XP
				p.StartInfo.Verb = "runas"; // Prompted for elevated priveldges
			}
			// The engine path is quoted so the tool receives it as one argument even when it
			// contains spaces.
			p.StartInfo.Arguments = "\"" + enginepath.ToString() + "\"";
			if (null != tsOCRWrapper)
			{
				System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceVerbose, "dmOCRWrapper::ClearSerialNumber - filename to call " + p.StartInfo.FileName);
			}
			try
			{
				// The engine is released before the external tool runs, so the tool can change the
				// licence files. A fresh wrapper is then assigned to the static Instance. That
				// calls initOCR again and re-reads the licence status.
				Instance.Dispose();
				p.Start();
				// This waits at most five seconds for the tool. ExitCode is read straight
				// afterwards, and any exception from here down is only traced by the catch below.
				p.WaitForExit(5000);
				int exitCode = p.ExitCode;
				if (null != tsOCRWrapper)
				{
					System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceError, $"dmOCRWrapper::ClearSerialNumber - Exit Code is {exitCode}");
				}
				// An exit code of -1 from the tool is taken to mean it lacked administrator
				// rights. Any other code continues without a message.
				if (-1 == exitCode)
				{
					SOLRINORMessageBox.ShowError(@"Unable to clear OCR code. You must run as Administrator in order for this operation to succeed.");
				}
				// Callers holding the old Instance reference keep an object whose engine has been
				// released. Only reads of Instance made after this line see the reinitialized
				// wrapper.
				Instance = new dmOCRWrapper();
			}
			catch (Exception ex)
			{
				if (null != tsOCRWrapper)
				{
					System.Diagnostics.Trace.WriteLineIf(tsOCRWrapper.TraceError, $"dmOCRWrapper::ClearSerialNumber - Exception e {ex.Message}");
				}
			}
		}
		#endregion
	}
}
