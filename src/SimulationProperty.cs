/*
 * Named, typed property whose value is kept as a string, with an optional culture identifier, all
 * mapped to XML elements. GetNativeValue turns that string into a native value. For DateTime it
 * first tries four fixed formats, and for numeric types it uses Convert.ChangeType under a list of
 * cultures, where the first culture that succeeds gives the result. When nothing converts, or the
 * type is not handled, the original string is returned unchanged. Setters report changes through
 * the inherited RaisePropertyChanged.
 */
using System.Xml.Serialization;
using System;
using System.Globalization;
using System.Collections.Generic;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class SimulationProperty : CloningBase<SimulationProperty>
    {
        private string m_name = null;
        private string m_cultureId = null;
        /// <summary>
        /// Defaults to String, for which GetNativeValue returns the raw text.
        /// </summary>
        private SimulationPropertyType m_type = SimulationPropertyType.String;
        private string m_value = null;

        /// <summary>
        /// Returns null for a null value and the empty string for an empty one, and otherwise a
        /// converted object or the raw string. Conversion errors are caught here rather than passed
        /// to the caller.
        /// </summary>
        public object GetNativeValue()
        {
            object ret = m_value;
            if (!string.IsNullOrEmpty(m_value))
            {
                // Cultures to try in order; an unknown or invalid culture id throws in the
                // constructor, is caught below, and leaves the list empty.
                List<CultureInfo> cis = new List<CultureInfo>();

                try
                {
                    if (!string.IsNullOrEmpty(m_cultureId))
                    {
                        cis.Add(new CultureInfo(m_cultureId));
                    }
                }
                catch(Exception ex) { }

                // Without a usable culture id, the order is en-US, then de-DE, then the current
                // culture.
                if (cis.Count == 0)
                {
                    cis.Add(new CultureInfo("en-US"));
                    cis.Add(new CultureInfo("de-DE"));
                    cis.Add(CultureInfo.CurrentCulture);
                }

                // Stays null for types that need no culture-based conversion, so the loop further
                // down is skipped.
                Type dataType = null;

                // Date Time Handling 
                if (m_type == SimulationPropertyType.DateTime)
                {
                    // Tried in this order with a null provider, which means the current culture;
                    // for example, an 8-digit value fails the 14-digit format and is read as
                    // yyyyMMdd at midnight.
                    string format_yyyyMMddHHmmss = "yyyyMMddHHmmss";
                    string format_yyyyMMdd = "yyyyMMdd";
                    string format_ddMMyyyy = "dd.MM.yyyy";
                    string format_ddMMyyyyDashed = "dd-MM-yyyy";

                    DateTime dt;

                    bool converted = false;

                    // this is the internal used format
                    if (!(converted = DateTime.TryParseExact(m_value, format_yyyyMMddHHmmss, null,
                               System.Globalization.DateTimeStyles.None, out dt)))
                    {

                        if (!(converted = DateTime.TryParseExact(m_value, format_yyyyMMdd, null,
                               System.Globalization.DateTimeStyles.None, out dt)))
                        {

                            if (!(converted = DateTime.TryParseExact(m_value, format_ddMMyyyy, null,
                               System.Globalization.DateTimeStyles.None, out dt)))
                            {

                                if (!(converted = DateTime.TryParseExact(m_value, format_ddMMyyyyDashed, null,
                               System.Globalization.DateTimeStyles.None, out dt)))
                                {
                                    // Only when all four exact formats fail does the general
                                    // culture-based conversion get a turn.
                                    dataType = typeof(DateTime);
                                }
                            }
                        }
                    }
                    // converted holds the result of the last TryParseExact that ran, so it is true
                    // only if one of the formats matched.
                    if (converted) ret = dt;
                }
                else if (m_type == SimulationPropertyType.Decimal)
                {
                    dataType = typeof(Decimal);
                }
                else if (m_type == SimulationPropertyType.Double)
                {
                    dataType = typeof(Double);
                }
                else if (m_type == SimulationPropertyType.Float)
                {
                    dataType = typeof(float);
                }
                else if (m_type == SimulationPropertyType.Integer)
                {
                    // Integer is read as Int64, so a value with a fraction fails under every
                    // culture and stays a string.
                    dataType = typeof(Int64);
                }

                // The first culture whose conversion succeeds wins; if every culture fails, ret
                // keeps the raw string.
                if (dataType != null)
                {
                    foreach (CultureInfo ci in cis)
                    {
                        try
                        {
                            ret = Convert.ChangeType(m_value, dataType, ci);
                            break;
                        }
                        catch (Exception ex) { }
                    }
                }
            }
            return ret;
        }

        #region Properties
        [XmlElement("cultureid")]
        public string CultureId
        {
            get
            {
                return this.m_cultureId;
            }
            set
            {
                this.m_cultureId = value;
                this.RaisePropertyChanged("CultureId");
            }
        }
        [XmlElement("name")]
        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
                this.RaisePropertyChanged("Name");
            }
        }
        [XmlElement("type")]
        public SimulationPropertyType Type
        {
            get
            {
                return this.m_type;
            }
            set
            {
                this.m_type = value;
                this.RaisePropertyChanged("Type");
            }
        }
        [XmlElement("value")]
        public string Value
        {
            get
            {
                return this.m_value;
            }
            set
            {
                this.m_value = value;
                this.RaisePropertyChanged("Value");
            }
        }
        #endregion
    }
}
