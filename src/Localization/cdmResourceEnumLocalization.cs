using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace SOLRINOR.Localization
{
    /// <summary>
    /// Converts enumeration values to and from the names shown in the GUI. The shown name of a value
    /// is the resource string &lt;EnumTypeName&gt;_&lt;ValueName&gt;; values without one show their
    /// plain name.
    /// </summary>
    public class cdmResourceEnumLocalization : EnumConverter
    {
        private readonly ResourceManager p_resourceManager;

        /// <summary>
        /// Create a converter for an enumeration whose names come from the given resources.
        /// </summary>
        public cdmResourceEnumLocalization(Type type, ResourceManager resourceManager)
            : base(type)
        {
            p_resourceManager = resourceManager;
        }

        /// <summary>
        /// Returns the localized name of an enumeration value, through the converter of its type.
        /// </summary>
        public static string ConvertToString(Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
            return converter.ConvertToString(value);
        }

        /// <summary>
        /// Localized name of one value, or its plain name when the resources have none.
        /// </summary>
        private string GetValueText(CultureInfo culture, object value)
        {
            string name = Enum.GetName(EnumType, value);
            if (name == null)
            {
                return value.ToString();
            }
            string text = null;
            if (p_resourceManager != null)
            {
                try
                {
                    text = p_resourceManager.GetString(EnumType.Name + "_" + name, culture);
                }
                catch (MissingManifestResourceException)
                {
                    text = null;
                }
            }
            return string.IsNullOrEmpty(text) ? name : text;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && EnumType.IsInstanceOfType(value))
            {
                return GetValueText(culture, value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                foreach (object enumValue in Enum.GetValues(EnumType))
                {
                    if (GetValueText(culture, enumValue) == text)
                    {
                        return enumValue;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
