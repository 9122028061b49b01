/*
 * Two WPF ValidationRules for numeric text fields. Both accept integers from 1 to 40, and
 * ValidateTootGetNumber also caps the value at the TOOT_DISPLAY_MAX setting. Anything else,
 * including non-numeric text, fails with "Invalid value."
 */
using System.Globalization;
using System.Windows.Controls;

namespace MicroTwit
{
    internal class ValidateTootGetNumber : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int TootNumber;

            if (int.TryParse(value.ToString(), out TootNumber))
            {
                // The effective upper bound is the smaller of 40 and TOOT_DISPLAY_MAX. For
                // example, with a setting of 20, "25" is rejected even though it is at most 40.
                if ((0 < TootNumber) && (TootNumber <= 40) && (TootNumber <= Properties.Settings.Default.TOOT_DISPLAY_MAX))
                {
                    return new ValidationResult(true, null);
                }
            }

            return new ValidationResult(false, "Invalid value.");
        }
    }

    internal class ValidateMax40 : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int Value;

            if (int.TryParse(value.ToString(), out Value))
            {
                // Zero and negative numbers fail as well as values above 40.
                if ((0 < Value) && (Value <= 40))
                {
                    return new ValidationResult(true, null);
                }
            }

            return new ValidationResult(false, "Invalid value.");
        }
    }
}
