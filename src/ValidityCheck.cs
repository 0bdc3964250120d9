/*
 * Describes one configurable validation rule that can be stored as XML and checks a single value
 * against it, plus a list type that finds rules by their ID. PerformCheck is the entry point: it
 * first decides whether the value counts as empty and may be accepted as such. Otherwise it passes
 * the value through convertObject to the type named by Type, then applies the Min/Max bounds or
 * the regular expressions in Formats. Every failure is recorded as a text in a ValidityCheckResult
 * rather than thrown, and Success is derived from whether that list ended up empty. Each property
 * setter raises a change notification with the property's name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belveza.Ftp4Elo.Configuration
{
    [Serializable]
    public class ValidityCheck : IDObjectBase
    {
        private string m_caption = null;
        private string m_condition = null;
        private string m_errorText = null;
        /// <summary>
        /// Used two ways depending on Type: for Date it lists exact date patterns tried in order,
        /// for RegEx it lists patterns of which any one must match.
        /// </summary>
        private string[] m_formats = null;
        /// <summary>
        /// Min and Max are kept as text and read per Type: as a length for String, and as a number
        /// parsed like the value for Integer and Decimal; Date values get no bound check.
        /// </summary>
        private string m_maxLength = null;
        private string m_minLength = null;
        private string m_value = null;

        private string[] m_sampleValues = null;
        private ValidityCheckType m_type = ValidityCheckType.RegEx;
        /// <summary>
        /// Nullable; only an explicit true lets an empty value pass, so null behaves like false.
        /// </summary>
        private bool? m_allowEmpty = null;

        [XmlElement("allowempty")]
        public bool? AllowEmpty
        {
            get { return m_allowEmpty; }
            set { m_allowEmpty = value; RaisePropertyChanged("AllowEmpty"); }
        }

        [XmlElement("caption")]
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; RaisePropertyChanged("Caption"); }
        }

        [XmlElement("condition")]
        public string Condition
        {
            get { return m_condition; }
            set { m_condition = value; RaisePropertyChanged("Condition"); }
        }

        [XmlElement("errortext")]
        public string ErrorText
        {
            get { return m_errorText; }
            set { m_errorText = value; RaisePropertyChanged("ErrorText"); }
        }

        [XmlArray("formats"), XmlArrayItem("format")]
        public string[] Formats
        {
            get { return m_formats; }
            set { m_formats = value; RaisePropertyChanged("Formats"); }
        }

        /// <summary>
        /// Liefert, ob eine Bedingung für die Validierung vorhanden ist.
        /// Bei false, ist die Prüfung des Wertes nicht bindend.
        /// </summary>
        [XmlIgnore]
        public bool HasCondtion
        {
            get { return !string.IsNullOrEmpty(this.Condition); }
        }

        [XmlElement("max")]
        public string Max
        {
            get { return m_maxLength; }
            set { m_maxLength = value; RaisePropertyChanged("Max"); }
        }

        [XmlElement("min")]
        public string Min
        {
            get { return m_minLength; }
            set { m_minLength = value; RaisePropertyChanged("Min"); }
        }


        [XmlArray("samplevalues"), XmlArrayItem("samplevalue")]
        public string[] SampleValues
        {
            get { return m_sampleValues; }
            set { m_sampleValues = value; RaisePropertyChanged("SampleValues"); }
        }

        [XmlElement("type")]
        public ValidityCheckType Type
        {
            get { return m_type; }
            set { m_type = value; RaisePropertyChanged("Type"); }
        }


        /// <summary>
        /// Integer view of Type that is not written to XML; the setter goes through Type, so the
        /// notification raised is for Type, and any integer is cast without a range check.
        /// </summary>
        [XmlIgnore]
        public int TypeInt
        {
            get { return (int)m_type; }
            set { this.Type = (ValidityCheckType)value; }
        }

        [XmlElement("value")]
        public string Value
        {
            get { return m_value; }
            set { m_value = value; RaisePropertyChanged("Value"); }
        }




        public ValidityCheck()
        {
        }

        private NumberFormatInfo getNumberFormatInfo(string fmt)
        {
            fmt = fmt.Trim();
            string numberDecimalSep = null;
            string groupSep = null;

            NumberFormatInfo formatInfo = new NumberFormatInfo();
            char[] fmtArr = fmt.ToCharArray();
            Array.Reverse(fmtArr);
            string nums = "0123456789";
            foreach (char currentChar in fmtArr)
            {
                if (nums.Contains(currentChar))
                {
                    continue;
                }
                else if (numberDecimalSep == null)
                {
                    numberDecimalSep = currentChar.ToString();
                }
                else if (groupSep == null)
                {
                    groupSep = currentChar.ToString();
                }
            }
            if (!string.IsNullOrEmpty(numberDecimalSep))
            {

                formatInfo.NumberDecimalSeparator = numberDecimalSep;
                formatInfo.CurrencyDecimalSeparator = numberDecimalSep;
            }
            if (!string.IsNullOrEmpty(groupSep))
            {

                formatInfo.NumberGroupSeparator = groupSep;
                formatInfo.CurrencyGroupSeparator = groupSep;
            }


            return formatInfo;
        }

        /// <summary>
        /// Turns the raw value into the CLR type for Type: Integer to long, Date to DateTime,
        /// String to string, Decimal to decimal; RegEx and any other type leave it unchanged. Every
        /// failure leaves as InvalidCastException, which is the only exception PerformCheck catches
        /// around this call.
        /// </summary>
        private object convertObject(object val)
        {

            try
            {
                // Fixed en-US culture so that parsing dates without formats and parsing decimals
                // does not depend on the machine's culture; for example "1234.5" becomes 1234.5m.
                CultureInfo cultureInfo = new CultureInfo("en-US");
                // Null becomes an empty string, which Convert.ToInt64 rejects, so a null value
                // fails conversion here instead of becoming zero.
                if (m_type == ValidityCheckType.Integer)
                    val = Convert.ToInt64(val ?? string.Empty);
                else if (m_type == ValidityCheckType.Date)
                {
                    if (!(val is DateTime))
                    {
                        // Without formats the text is parsed freely with en-US rules; with formats
                        // each is tried as an exact pattern in array order with the current
                        // culture (null provider), and the first that matches wins.
                        if (m_formats == null || m_formats.Length == 0)
                        {
                            val = DateTime.Parse(Convert.ToString(val), cultureInfo, DateTimeStyles.None);
                        }
                        else
                        {
                            bool success = false;
                            foreach (string format in m_formats)
                            {
                                if (DateTime.TryParseExact(Convert.ToString(val), format, null, DateTimeStyles.None, out DateTime dt))
                                {
                                    success = true;
                                    val = dt;
                                    break;
                                }
                            }
                            // No pattern matched; thrown directly so the outer catch rethrows it
                            // unchanged.
                            if (!success)
                                throw new InvalidCastException();
                        }
                    }
                    else
                    {
                        val = (DateTime)val;
                    }
                }
                else if (m_type == ValidityCheckType.String)
                {
                    val = Convert.ToString(val);
                }
                else if (m_type == ValidityCheckType.Decimal)
                {
                    // A value that is already decimal is kept; anything else goes through its
                    // string form, so an int or double input is parsed from its text.
                    if (!(val is decimal))
                    {
                        val = Decimal.Parse(Convert.ToString(val), cultureInfo);
                    }
                    else
                    {
                        val = (decimal)val;
                    }

                }

            }
            catch (InvalidCastException)
            {
                // Rethrown as is so it is not wrapped twice; other exceptions such as
                // FormatException or OverflowException are wrapped below so callers see one
                // exception type.
                throw;
            }
            catch (Exception ex)
            {
                throw new InvalidCastException("Cannot convert object", ex);
            }
            return val;
        }

        /// <summary>
        /// Perform the check of the value
        /// </summary>
        public ValidityCheckResult PerformCheck(object val, bool emptyStringValue = false)
        {
            // The four flags collect the outcome of the checks and are turned into error texts in
            // a fixed order at the end: conversion, minimum, maximum, regex.
            ValidityCheckResult vR = new ValidityCheckResult();
            bool isMaxBroken = false;
            bool isMinBroken = false;
            bool isRegexFailed = false;
            bool isInvalidCast = false;
            // Null and the empty string count as empty; when the caller sets emptyStringValue, the
            // literal text "<empty>" counts as well.
            bool isEmptyStringValue = val == null || (val is String && string.IsNullOrEmpty((string)val));
            if (emptyStringValue)
            {
                if (val is string && "<empty>".Equals(val))
                {
                    isEmptyStringValue = true;
                }
            }

            // Empty values are accepted without conversion only when AllowEmpty is true; the
            // result keeps the original value and IsEmpty is set. Otherwise an empty value goes
            // through the normal checks, where an Integer rule reports a conversion failure and a
            // String rule sees length 0.
            if (isEmptyStringValue && (this.AllowEmpty.HasValue && AllowEmpty.Value))
            {
                vR.IsEmpty = true;
                vR.Success = true;

            }
            else
            {
                try
                {
                    // If this throws, val keeps its unconverted input, which is what ends up in
                    // the result's Value.
                    val = convertObject(val);
                    if (m_type == ValidityCheckType.String)
                    {
                        // Length is measured on the converted string, so with Min "3" the value
                        // "ab" (length 2) breaks the minimum.
                        int length = val == null || val is string && string.IsNullOrEmpty((string)val) ? 0 : ((string)val).Length;
                        if (!string.IsNullOrEmpty(this.Min))
                        {
                            // For String, a Min or Max that is not an integer is ignored instead
                            // of failing the check.
                            if (int.TryParse(this.Min, out int min))
                            {
                                if (length < min)
                                    isMinBroken = true;
                            }
                        }
                        if (!string.IsNullOrEmpty(this.Max))
                        {
                            if (int.TryParse(this.Max, out int max))
                            {
                                if (length > max)
                                    isMaxBroken = true;
                            }
                        }
                    }
                    else if (m_type == ValidityCheckType.Decimal)
                    {
                        decimal dVal = (decimal)val;
                        if (!string.IsNullOrEmpty(this.Min))
                        {
                            // Bounds are converted with the same rules as the value, so a bound
                            // that cannot be parsed throws InvalidCastException and is reported as
                            // "Conversion failed" even when the value itself converted.
                            decimal min = (decimal)convertObject(this.Min);
                            if (dVal < min)
                                isMinBroken = true;
                        }
                        if (!string.IsNullOrEmpty(this.Max))
                        {
                            decimal max = (decimal)this.convertObject(this.Max);
                            if (dVal > max)
                                isMaxBroken = true;
                        }
                    }
                    else if (m_type == ValidityCheckType.Integer)
                    {
                        // With Min "1" and Max "10", the value "12" converts to 12L and sets only
                        // isMaxBroken.
                        long iVal = (long)val;
                        if (!string.IsNullOrEmpty(this.Min))
                        {
                            long min = (long)convertObject(this.Min);

                            if (iVal < min)
                                isMinBroken = true;
                        }
                        if (!string.IsNullOrEmpty(this.Max))
                        {
                            long max = (long)convertObject(this.Max);
                            if (iVal > max)
                                isMaxBroken = true;
                        }
                    }
                    else if (m_type == ValidityCheckType.RegEx)
                    {
                        // Starts as failed and is cleared by the first pattern that matches, so
                        // with no formats at all the check always fails.
                        isRegexFailed = true;
                        List<Regex> validators = new List<Regex>();
                        foreach (string regexStr in m_formats ?? new string[0])
                        {
                            // A pattern that cannot be compiled adds its own error and is skipped;
                            // the remaining patterns can still match, yet Success will be false
                            // because of that added error.
                            try
                            {
                                Regex rgx = new Regex(regexStr);
                                validators.Add(rgx);
                            }
                            catch (Exception)
                            {
                                vR.ErrorList.Add(string.Format("Parsing regex failed: {0}", regexStr));
                            }
                        }

                        foreach (Regex currentRgx in validators)
                        {
                            // IsMatch searches the whole string for a match, so a pattern without
                            // ^ and $ also accepts values that merely contain a match.
                            if (currentRgx.IsMatch(Convert.ToString(val)))
                            {
                                isRegexFailed = false;
                                break;
                            }
                        }
                    }


                }
                catch (InvalidCastException)
                {
                    isInvalidCast = true;
                }
            }
            // When the try block throws, the checks after the failing call never ran, so only
            // flags set before it can add errors besides "Conversion failed".
            if (isInvalidCast)
                vR.ErrorList.Add(string.Format("Conversion failed"));
            if (isMinBroken)
                vR.ErrorList.Add(string.Format("Value below minimum value {0}", this.Min.ToString()));
            if (isMaxBroken)
                vR.ErrorList.Add(string.Format("Value exceeds maximum value {0}", this.Max.ToString()));
            if (isRegexFailed)
                vR.ErrorList.Add(string.Format("Regex match failed"));
            // Success is recomputed from the error list, so in the allowed-empty branch it stays
            // true because nothing was added there.
            vR.Value = val;
            vR.Check = this;
            vR.Success = vR.ErrorList.Count == 0;

            return vR;
        }

    };



    [Serializable]
    public class ValidityCheckCollection : System.ComponentModel.BindingList<ValidityCheck>
    {
        /// <summary>
        /// Linear search in list order; returns the first rule whose ID equals id, or null when
        /// none does.
        /// </summary>
        public ValidityCheck GetById(Guid id)
        {
            ValidityCheck vC = null;
            foreach (ValidityCheck check in this)
            {
                if (check.ID.Equals(id))
                {
                    vC = check;
                    break;
                }
            }
            return vC;
        }
    }
}
