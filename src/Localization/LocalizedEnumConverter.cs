using System;
using System.Resources;
using Microsoft.Win32;
using System.Windows.Forms;

namespace SOLRINOR.Localization
{
	/// <summary>
    /// Converts localized Enumeration names in the Gui to objects that can be used in
    /// code.
    /// </summary>
	internal class LocalizedEnumConverter : cdmResourceEnumLocalization
	{
        /// <summary>
        /// Create a converter for a given type of enumeration.
        /// </summary>
        /// <param name="type"></param>
        public LocalizedEnumConverter(System.Type type)
            : base(type, Properties.Resources.ResourceManager)
		{
		}
	}
}
