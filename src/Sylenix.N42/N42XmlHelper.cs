/*
 * Extension methods that read typed values out of child elements of an XmlElement, each looking a
 * child up by name and parsing its inner text. The single-value readers return a default (false,
 * 0, empty TimeSpan, default enum, or MinSupportedDateTimeUTC) when the child is missing or its
 * text is empty, but throw when text is present and unparsable. The list readers are lazy
 * iterators over direct children, so their parsing and any exception happen only when the caller
 * enumerates them, and again on each enumeration.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Sylenix.N42
{
    /// <summary>
    /// generic methods for simplifing the capture of XML data
    /// </summary>
    public static class N42XmlHelper
    {
        /// <summary>
        /// Placeholder returned by GetDateTime for a missing or empty element; set once in the
        /// static constructor.
        /// </summary>
        public static readonly DateTime MinSupportedDateTimeUTC;

        public static bool GetBool(this XmlElement xml, string name)
        {
            XmlElement element = xml[name];

            bool value = false;

            if (element != null && string.IsNullOrEmpty(element.InnerText) == false)
            {
                // bool.Parse accepts only true or false text, in any case and with surrounding
                // whitespace; text such as 1 or 0 throws FormatException.
                value = bool.Parse(element.InnerText);
            }

            return value;
        }

        public static IEnumerable<bool> GetBoolList(this XmlElement xml, string name)
        {
            var elements = xml.GetChildNodesByTagName(name);
            foreach (var element in elements)
            {
                yield return bool.Parse(element.InnerText);
            }
        }

        /// <summary>
        /// Compares Name, the qualified name including any prefix, against direct children only; a
        /// null element yields an empty sequence rather than throwing.
        /// </summary>
        public static IEnumerable<XmlElement> GetChildNodesByTagName(this XmlElement xml, string tagName) {
            if (xml != null) {
                foreach (XmlNode node in xml.ChildNodes) {
                    XmlElement el = node as XmlElement;
                    if (el != null && el.Name == tagName) {
                        yield return el;
                    }
                }
            }
        }

        /// <summary>
        /// returns a list of double for each of the whitespace sepreated 
        /// data
        /// </summary>
        public static IEnumerable<double> GetData(this XmlElement xml)
        {
            // Some NDS1 samples have \n around the spectrum data.
            foreach (string s1 in xml.InnerText.Split(new[] { ' ', '\t', '\n', '\r' }))
            {
                // Same as above.
                string s2 = s1.Replace("\n", string.Empty);

                // Consecutive separators produce empty pieces, which are skipped here; for example
                // text of 1, two spaces, 2, a newline and 3 yields 1, 2, 3.
                if (!string.IsNullOrWhiteSpace(s2))
                {
                    yield return double.Parse(s2, CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// converts stringified datetime to a datetime object
        /// </summary>
        public static DateTime GetDateTime(this XmlElement xml, string name)
        {
            XmlElement element = xml[name];

            DateTime value = N42XmlHelper.MinSupportedDateTimeUTC;

            if (element != null && string.IsNullOrEmpty(element.InnerText) == false)
            {
                // Parsed with the current culture's date rules, not the invariant culture that
                // GetDouble uses.
                value = DateTime.Parse(element.InnerText);
            }

            return value;
        }

        public static double GetDouble(this XmlElement xml, string name)
        {
            double value = 0;

            // Each condition guards the next, so a null parent or a missing child returns 0; the
            // invariant culture means a decimal point, not a comma, is expected.
            if (xml != null && xml[name] != null && string.IsNullOrEmpty(xml[name].InnerText) == false)
            {
                value = double.Parse(xml[name].InnerText, CultureInfo.InvariantCulture);
            }

            return value;
        }

        public static IEnumerable<double> GetDoubleList(this XmlElement xml, string name)
        {
            var elements = xml.GetChildNodesByTagName(name);
            foreach (var element in elements)
            {
                yield return double.Parse(element.InnerText, CultureInfo.InvariantCulture);
            }
        }

        public static TimeSpan GetDuration(this XmlElement xml, string name)
        {
            XmlElement element = xml[name];

            var value = new TimeSpan();

            if (element != null && string.IsNullOrEmpty(element.InnerText) == false)
            {
                // XmlConvert reads the XML Schema duration form, such as PT30S for 30 seconds;
                // other formats throw FormatException.
                value = XmlConvert.ToTimeSpan(element.InnerText);
            }

            return value;
        }

        public static T GetEnum<T>(this XmlElement xml, string name)
        {
            T value = default(T);

            if (xml != null && xml[name] != null && string.IsNullOrEmpty(xml[name].InnerText) == false)
            {
                // The match ignores case, and Enum.Parse also accepts numeric text; a name that is
                // not a member of T throws ArgumentException.
                value = (T)Enum.Parse(typeof(T), xml[name].InnerText, true);
            }

            return value;
        }

        public static string GetInnerText(this XmlElement xml, string name)
        {
            // Returns null for a missing child but an empty string for an empty one, so callers
            // can tell the two apart.
            var value = (xml != null && xml[name] != null) ? xml[name].InnerText : null;

            return value;
        }

        public static IEnumerable<string> GetInnerTextList(this XmlElement xml, string name)
        {
            var elements = xml.GetChildNodesByTagName(name);
            foreach (var element in elements)
            {
                yield return element.InnerText;
            }
        }

        public static int GetInt(this XmlElement xml, string name)
        {
            XmlElement element = xml[name];

            int value = 0;

            if (element != null && string.IsNullOrEmpty(element.InnerText) == false)
            {
                value = int.Parse(element.InnerText);
            }

            return value;
        }

        public static IEnumerable<int> GetIntList(this XmlElement xml, string name)
        {
            var elements = xml.GetChildNodesByTagName(name);
            foreach (var element in elements)
            {
                yield return int.Parse(element.InnerText);
            }
        }

        static N42XmlHelper()
        {
            // FromFileTime(0) is the Windows file-time epoch in local time; converting back to UTC
            // and adding 200 years gives the fixed sentinel.
            MinSupportedDateTimeUTC = DateTime.FromFileTime(0).ToUniversalTime().AddYears(200);
        }
    }
}
