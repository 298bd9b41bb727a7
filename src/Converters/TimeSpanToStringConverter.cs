/*
 * Formats a TimeSpan as readable text such as "2 hours 5 minutes", or "2 h 5 min" in short form,
 * for one-way bindings. Convert first turns non-TimeSpan input and MaxValue into a placeholder,
 * then parses the semicolon-separated binding parameter. It then returns a lower-bound phrase,
 * applies a custom format string, or hands off to FormatTimeSpan. FormatTimeSpan picks the largest
 * non-zero unit that MaxDisplayedUnit allows and adds at most one smaller unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Maps.LoggingService;

namespace Maps.Plugins.Views.Converters
{
    public class TimeSpanToStringConverter : IValueConverter
    {
        #region TimeUnit enum

        /// <summary>
        /// The numbers order the units so FormatTimeSpan can test MaxDisplayedUnit against each one
        /// with &gt;=; Day is the largest.
        /// </summary>
        public enum TimeUnit
        {
            Day = 3,
            Hour = 2,
            Minute = 1,
            Second = 0,
        }

        #endregion TimeUnit enum

        private string undefinedValueString = "--:--:--";

        #region IValueConverter Members

        public TimeSpanToStringConverter()
        {
            MaxDisplayedUnit = TimeUnit.Day;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TimeSpan span;
            if (value is TimeSpan)
            {
                span = (TimeSpan)value;
            }
            else
            {
                return undefinedValueString;
            }

            if (span == TimeSpan.MaxValue)
            {
                return undefinedValueString;
            }

            // Spans shorter than this many seconds are reported only as "less than N seconds".
            int minimumSeconds = 3;
            bool useShortFormat = false;
            string format = null;
            bool stripFraction = false;

            var conversionParameters = parameter as string;

            if (conversionParameters != null)
            {
                // parse the conversion parameters
                Dictionary<string, string> paramDict = conversionParameters.Split(';').Select(x => x.Split('=')).ToDictionary(x => x[0], x => x[1]);

                foreach (KeyValuePair<string, string> arg in paramDict)
                {
                    switch (arg.Key)
                    {
                        case "MinSeconds":
                            minimumSeconds = Int32.Parse(arg.Value);
                            break;
                        case "UseShortFormat":
                            useShortFormat = Boolean.Parse(arg.Value);
                            break;
                        case "StripFraction":
                            stripFraction = Boolean.Parse(arg.Value);
                            break;
                        case "Format":
                            format = arg.Value;
                            break;

                        default:
                            // Unknown keys are logged and skipped, so a misspelt key does not stop
                            // the conversion.
                            Log.Warning(this, "Unknow parameter for TimeSpanToStringConverter: '" + arg.Key + "'");
                            break;
                    }
                }
            }

            if (span.TotalSeconds < minimumSeconds)
            {
                // With the default of 3 this gives "less than 3 seconds", or "less than 3 s" in
                // short form; MinSeconds=1 gives "less than 1 second". Negative spans end up here
                // too.
                return string.Format("less than {0} ", minimumSeconds) + (useShortFormat ? "s" : "second") + ((minimumSeconds >= 2 && !useShortFormat) ? "s" : "");
            }

            if (stripFraction)
            {
                // Rounding comes after the lower-bound check, so 2.6 seconds still reads as less
                // than 3 seconds. Math.Round rounds halves to even, so 90.5 seconds becomes 90.
                span = TimeSpan.FromSeconds(Math.Round(span.TotalSeconds));
            }

            if (format != null)
            {
                // A custom format skips MaxDisplayedUnit and the suffixes, and an invalid format
                // string throws FormatException.
                return span.ToString(format);
            }

            return FormatTimeSpan(span, useShortFormat);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion IValueConverter Members

        public TimeUnit MaxDisplayedUnit { get; set; }

        private string FormatTimeSpan(TimeSpan timeSpan, bool useShort)
        {
            string secondSuffix;
            string daySuffix;
            string hourSuffix;
            string minuteSuffix;
            string pluralSuffix;

            if (useShort)
            {
                secondSuffix = "s";
                daySuffix = "d";
                hourSuffix = "h";
                minuteSuffix = "min";
                pluralSuffix = string.Empty;
            }
            else
            {
                secondSuffix = "second";
                daySuffix = "day";
                hourSuffix = "hour";
                minuteSuffix = "minute";
                pluralSuffix = "s";
            }

            if (timeSpan == TimeSpan.MinValue || timeSpan == TimeSpan.MaxValue)
            {
                return "N/A";
            }

            // A span of 1 day 3 hours 20 minutes gives "1 day 3 hours" and the minutes are
            // dropped. With 0 hours it gives just "1 day" once Trim removes the trailing space.
            if ((int)timeSpan.TotalDays > 0 && MaxDisplayedUnit >= TimeUnit.Day)
            {
                string timeSpanString = string.Format("{0} {1}{2} ", timeSpan.Days, daySuffix, timeSpan.Days == 1 ? string.Empty : pluralSuffix);
                if (timeSpan.Hours != 0)
                {
                    timeSpanString += string.Format("{0} {1}{2}", timeSpan.Hours, hourSuffix, timeSpan.Hours == 1 ? string.Empty : pluralSuffix);
                }
                return timeSpanString.Trim();
            }

            // TotalHours is used, not Hours, so with the cap at Hour a 50-hour span reads "50
            // hours"; 2 h 5 min reads "2 hours 5 minutes".
            if ((int)timeSpan.TotalHours > 0 && MaxDisplayedUnit >= TimeUnit.Hour)
            {
                string timeSpanString = string.Format("{0} {1}{2} ", (int)timeSpan.TotalHours, hourSuffix, (int)timeSpan.TotalHours == 1 ? string.Empty : pluralSuffix);
                if (timeSpan.Minutes != 0)
                {
                    timeSpanString += string.Format("{0} {1}{2}", timeSpan.Minutes, minuteSuffix, timeSpan.Minutes == 1 ? string.Empty : pluralSuffix);
                }
                return timeSpanString.Trim();
            }

            if ((int)timeSpan.TotalMinutes > 0 && MaxDisplayedUnit >= TimeUnit.Minute)
            {
                string timeSpanString = string.Format("{0} {1}{2} ", (uint)timeSpan.TotalMinutes, minuteSuffix, (uint)timeSpan.TotalMinutes == 1 ? string.Empty : pluralSuffix);
                // Seconds are added even when zero, so 120 seconds reads "2 minutes 0 seconds".
                timeSpanString += string.Format("{0} {1}{2}", timeSpan.Seconds, secondSuffix, timeSpan.Seconds == 1 ? string.Empty : pluralSuffix);
                return timeSpanString.Trim();
            }

            // The whole span is counted in seconds, so with the cap at Second 90 seconds shows as
            // "90 seconds".
            return string.Format("{0} {1}{2}", (int)timeSpan.TotalSeconds, secondSuffix, (int)timeSpan.TotalSeconds == 1 ? string.Empty : pluralSuffix);
        }
    }
}
