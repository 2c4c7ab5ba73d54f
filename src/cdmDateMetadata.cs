using System;
using System.Xml;
using System.Globalization;

namespace SOLRINOR
{
    /// <summary>
    /// DateMetadata object: Manages date objects. The field value is a semi colon (;) delimited list of date objects.
    /// </summary>
    [Serializable]
    public class cdmDateMetadata : cdmMetadata, ICloneable , IMetadata
    {
        private const char SemiColon = ';';
        private const char Dash = '-';
        private DateTime[] p_fieldValue;
        private string p_FieldStringValue;
        private DateType[] p_dateType;

        //Available DateFormats
        static string[] DateFormatTable = new string[] { "d", "D", "M", "R", "u", "yy", "y" };
        /// <summary>
        /// These formats mark a value as month and year, such as "2004-03" or "March 2004", and it
        /// is printed without a day.
        /// </summary>
        static string[] DateMonthYearFormats = new string[] { "yyyy-MM", "yyyy-M", "MM-yyyy", "MMM yyyy", "MMMM yyyy" };

        public enum DatePattern 
        {
            /// <summary>
            /// ShortDatePattern:
            /// The short date pattern created from the invariant culture (MM/dd/yyyy).
            /// </summary>
            ShortDatePattern,
            /// <summary>
            /// LongDatePattern:
            /// The long date pattern created from the invariant culture (dddd, dd MMMM yyyy).
            /// </summary>
            LongDatePattern,
            /// <summary>
            /// MonthDayPattern:
            /// The month/day pattern created from the invariant culture (MMMM dd).
            /// </summary>
            MonthDayPattern,
            /// <summary>
            /// RFC1123Pattern:
            /// The RFC1123 pattern (ddd, dd MMM yyyy HH':'mm':'ss 'GMT').
            /// </summary>
            RFC1123Pattern,
            /// <summary>
            /// UniversalSortableDateTimePattern:
            /// The universal sortable date/time pattern \((yyyy'-'MM'-'dd HH':'mm':'ss'Z')\).
            /// </summary>
            UniversalSortableDateTimePattern,
            /// <summary>
            /// Year:
            /// The year month pattern created from the invariant culture.
            /// </summary>
            Year,
            /// <summary>
            /// YearMonthPattern:
            /// The year month pattern created from the invariant culture.
            /// </summary>
            YearMonthPattern,
        }

        /// <summary>
        /// The type of each parsed date decides how much of it is printed: year only, month and
        /// year, or the whole date.
        /// </summary>
        private enum DateType
        {
            YEAR,
            MONTH_YEAR,
            ALL
        }

        /// <summary>
        /// Gets/sets the OutputDatePattern
        /// </summary>
        public DatePattern OutputDatePattern
        {
            get { return this.p_OutputDatePattern; }
            set { this.p_OutputDatePattern = value; }
        }

        /// <summary>
        /// Gets/sets the default Use Culture Info
        /// </summary>
        public static CultureInfo UseCultureInfo
        {
            get
            {
                return p_UseCultureInfo;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("UseCultureInfo");
                p_UseCultureInfo = value;
            }

        }
        private DatePattern p_OutputDatePattern;

        private static CultureInfo p_UseCultureInfo;

        /// <summary>
        /// Gets/sets the object field value.
        /// </summary>
        public override string FieldValue
        {
            get
            {
                return ToString();
            }
            set
            {
                if(this.ReadOnly)
                    throw new System.NotSupportedException( String.Format(Resources.ErrorMessages.ReadOnlyField, this.FieldName));
                SetDate(value);
            }
        }

        /// <summary>
        /// DateMetadata constructor.
        /// Set default outputformat to the universai datatime pattern. Set default CultureInfo to the current culture.
        /// </summary>

        public cdmDateMetadata()
        {
            this.OutputDatePattern = DatePattern.UniversalSortableDateTimePattern;
            // The static culture defaults to the current culture when none has been set.
            if (p_UseCultureInfo == null)
                UseCultureInfo = CultureInfo.CurrentCulture;
            this.MetadataTypeFlag = cdmMetadata.MetadataTypes.Date;
        }

        /// <summary>
        /// Sets the underlying date with a string representation of the date
        /// </summary>
        /// <param name="StringDates">Semicolon (;) delimited descriptions of dates.</param>
        public void SetDate(string StringDates)
        {
            // A null or empty value clears the dates and the raw text, so FieldValue reads back as
            // "".
            if(string.IsNullOrEmpty(StringDates))
            {
                p_fieldValue = null;
                p_dateType = null;
                p_FieldStringValue = null;
                return;
            }
            try  // Attempt to parse the specified string as date values.
            {
                char[] SemiColonSeparator = { SemiColon };
                char[] DashSeparator = { Dash };
                string[] StrDateAry = StringDates.Trim().Split(SemiColonSeparator, StringSplitOptions.RemoveEmptyEntries);
                DateTime[] NewDateAry = new DateTime[StrDateAry.Length];
                DateType[] NewDateType = new DateType[StrDateAry.Length];
                int index = 0;
                string[] splitArray = new string[2];
                
                foreach (string StrDate in StrDateAry)
                {
                    // A value such as "1990-1993" is taken as a year range when the parts before and
                    // after the dash are four characters long.
                    splitArray = StrDate.Split(DashSeparator);
                    //check for owen dates or are there just two groups
                    if (-1 != StrDate.IndexOf('-') && splitArray[0].Trim().Length == 4 && splitArray[1].Trim().Length == 4)
                    {
                        //expand the dates if there is an owen date
                        int[] owenDates = ExpandRange(Convert.ToInt32(splitArray[0]), Convert.ToInt32(splitArray[1]));

                        // The range takes the one slot already set aside for this entry, so the
                        // array grows by the range length minus one.
                        Array.Resize(ref NewDateAry,(NewDateAry.Length + owenDates.Length - 1));
                        Array.Resize(ref NewDateType, (NewDateType.Length + owenDates.Length - 1));
                        foreach (int i in owenDates)
                        {
                            NewDateAry[index] = DateTime.ParseExact(i.ToString(), "yyyy", CultureInfo.CurrentCulture);
                            NewDateType[index] = DateType.YEAR;
                            ++index;
                        }
                    }
                    else
                    {
                        // Any four-character value, such as "1999", is read as a year.
                        if (4 == StrDate.Trim().Length)
                        {
                            NewDateAry[index] = DateTime.ParseExact(StrDate.Trim(), "yyyy", CultureInfo.CurrentCulture);
                            NewDateType[index] = DateType.YEAR;
                        }
                        else if (DateTime.TryParseExact(StrDate.Trim(), DateMonthYearFormats, CultureInfo.CurrentCulture,
                            DateTimeStyles.AllowWhiteSpaces, out NewDateAry[index]))
                        {
                            NewDateType[index] = DateType.MONTH_YEAR;
                        }
                        else
                        {
                            // An entry that is only whitespace gives up its slot.
                            if (StrDate.Trim().Length > 0)
                            {
                                NewDateAry[index] = DateTime.Parse(StrDate.Trim(), p_UseCultureInfo, DateTimeStyles.AllowWhiteSpaces);
                                NewDateType[index] = DateType.ALL;
                            }
                            else
                            {
                                Array.Resize(ref NewDateAry, NewDateAry.Length - 1);
                                Array.Resize(ref NewDateType, NewDateType.Length - 1);
                                continue;
                            }
                        }
                        ++index;
                    }
                }
                this.p_fieldValue = NewDateAry;
                p_dateType = NewDateType;
            }
            catch (System.Exception)
            {
                this.p_fieldValue = null;
                p_FieldStringValue = StringDates;
            }
        }

        private static int[] ExpandRange(int Start, int End)
        {
            // When End is before Start the size is zero or below: zero gives an empty array and
            // below zero throws.
            int[] arr = new int[End - Start + 1];
            int i = 0;
            while (Start + i <= End)
            {
                arr[i] = Start + i;
                ++i;
            }
            return arr;
        }

        /// <summary>
        /// Gets the date using the DatePattern OutputDatePattern
        /// </summary>
        /// <returns>a string representation of the dates</returns>
        public override string ToString()
        {
            return ToString(OutputDatePattern);
        }

        /// <summary>
        /// Gets the dates using the given DatePattern
        /// </summary>
        /// <param name="DatePatternToUse">Pattern used to format the dates</param>
        /// <returns>a string representation of the dates</returns>
        public string ToString(DatePattern DatePatternToUse)
        {
            string RetStr = "";
            if (null == p_fieldValue)
            {
                if (null == p_FieldStringValue)
                    return "";
                else
                    return p_FieldStringValue;
            }
            int index = 0;
            foreach (DateTime DateValue in this.p_fieldValue)
            {
                string StrDate;
                // Years print as the year number only, whatever pattern is asked for.
                if (DateType.YEAR == p_dateType[index])
                {
                    RetStr += DateValue.Year + "; ";
                }
                else if (DateType.MONTH_YEAR == p_dateType[index])
                {
                    if (DatePattern.UniversalSortableDateTimePattern == DatePatternToUse)
                        StrDate = DateValue.ToString("yyyy-MM", UseCultureInfo);
                    else if (DatePattern.LongDatePattern == DatePatternToUse)
                    {
                        string LongDatePattern = UseCultureInfo.DateTimeFormat.LongDatePattern;
                        // Taking the day parts out of the culture pattern shows month and year
                        // only.
                        LongDatePattern = LongDatePattern.Replace("d", "");
                        StrDate = DateValue.ToString(LongDatePattern, UseCultureInfo);
                    }
                    else if (DatePattern.RFC1123Pattern == DatePatternToUse)
                        StrDate = DateValue.ToString("MMM yyyy", UseCultureInfo);
                    else if (DatePattern.ShortDatePattern == DatePatternToUse)
                    {
                        string ShortDatePattern = UseCultureInfo.DateTimeFormat.ShortDatePattern;
                        ShortDatePattern = ShortDatePattern.Replace("d", "").Trim();
                        ShortDatePattern = ShortDatePattern.Replace("//", "/");
                        StrDate = DateValue.ToString(ShortDatePattern, UseCultureInfo);
                    }
                    else
                        StrDate = DateValue.ToString(DateFormatTable[(int)DatePatternToUse], UseCultureInfo);

                    RetStr += StrDate + "; ";
                }
                else
                {
                    StrDate = DateValue.ToString(DateFormatTable[(int)DatePatternToUse], UseCultureInfo);
                    if (DatePattern.UniversalSortableDateTimePattern == DatePatternToUse)
                        StrDate = StrDate.Substring(0, StrDate.IndexOf(' '));
                    RetStr += StrDate + "; ";
                }
                ++index;
            }
            char[] CharArray = { SemiColon, ' ' };
            // The trailing "; " is trimmed, so "1990; 1991; " becomes "1990; 1991".
            RetStr = RetStr.Trim(CharArray);
            return RetStr;
        }

        /// <summary>
        /// Shallow copy metadata field.
        /// In certain situations is it beneficial to copy the property rather than recreate a new metadata field
        /// </summary>
        /// <returns>Clone of the date field</returns>
        public override object Clone()
        {
            // The value and the vocabulary object are not copied, so a clone starts with no dates.
            return new cdmDateMetadata()
            {
                OutputDatePattern = this.OutputDatePattern,
                NickName = this.NickName,
                FieldName = this.FieldName,
                Big = this.Big,
                ControlledVocabulary = this.ControlledVocabulary,
                Hidden = this.Hidden,
                Searchable = this.Searchable,
                Admin = this.Admin,
                ReadOnly = this.ReadOnly,
                Required = this.Required,
                MetadataTypeFlag = this.MetadataTypeFlag,
                DublinCoreMap = this.DublinCoreMap
            };
        }

        /// <summary>
        /// Saves metadata to supplied xmlWriter
        /// </summary>
        /// <param name="xmlWriter">XmlWriter to save to</param>
        public override void Save(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(this.NickName);
            // Saves always use the universal pattern, so the stored text does not follow
            // OutputDatePattern.
            xmlWriter.WriteString(this.ToString(DatePattern.UniversalSortableDateTimePattern));
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Checks whether a string represents valid dates
        /// </summary>
        /// <param name="StringDates">a semicolon (;) delimited string of dates</param>
        /// <returns>Empty string if field is valid, or a validation desciption if not valid</returns>
        public override string CheckField(string StringDates)
        {
            // An empty value passes; the checks follow SetDate but keep nothing, and any exception
            // message becomes the result.
            if (string.IsNullOrEmpty(StringDates))
                return "";

            string Retinfo;
            DateTime[] NewDateAry;
            DateType[] NewDateType;
            try  // Attempt to parse the specified string as date values.
            {
                char[] SemiColonSeparator = { SemiColon };
                char[] DashSeparator = { Dash };
                string[] StrDateAry = StringDates.Split(SemiColonSeparator);
                NewDateAry = new DateTime[StrDateAry.Length];
                NewDateType = new DateType[StrDateAry.Length];
                int index = 0;

                string[] splitArray = new string[2];

                foreach (string StrDate in StrDateAry)
                {
                    if (!string.IsNullOrEmpty(StrDate.Trim()))
                    {
                        splitArray = StrDate.Split(DashSeparator);
                        //check for owen dates or are there just two groups
                        if (-1 != StrDate.IndexOf('-') && splitArray[1].Trim().Length == 4)
                        {
                            //expand the dates if there is an owen date
                            int[] owenDates = ExpandRange(Convert.ToInt32(splitArray[0]), Convert.ToInt32(splitArray[1]));

                            // This grows by the full range length, not by one less as SetDate
                            // does, so spare default slots are left unused.
                            Array.Resize(ref NewDateAry, (NewDateAry.Length + owenDates.Length));
                            Array.Resize(ref NewDateType, (NewDateType.Length + owenDates.Length));
                            foreach (int i in owenDates)
                            {
                                NewDateAry[index] = DateTime.ParseExact(i.ToString(), "yyyy", CultureInfo.CurrentCulture);
                                NewDateType[index] = DateType.YEAR;
                                ++index;
                            }
                        }
                        else
                        {
                            if (4 == StrDate.Trim().Length)
                            {
                                NewDateAry[index] = DateTime.ParseExact(StrDate.Trim(), "yyyy", CultureInfo.CurrentCulture);
                                NewDateType[index] = DateType.YEAR;
                            }
                            else if (DateTime.TryParseExact(StrDate, DateMonthYearFormats, CultureInfo.CurrentCulture,
                                DateTimeStyles.AllowWhiteSpaces, out NewDateAry[index]))
                            {
                                NewDateType[index] = DateType.MONTH_YEAR;
                            }
                            else
                            {
                                NewDateAry[index] = DateTime.Parse(StrDate.Trim(), p_UseCultureInfo, DateTimeStyles.AllowWhiteSpaces);
                                NewDateType[index] = DateType.ALL;

                            }
                            ++index;
                        }
                    }
                }

                Retinfo = "";
            }
            catch (System.Exception exc)
            {
                Retinfo = exc.Message;
            }

            return Retinfo;
        }
    }
}
