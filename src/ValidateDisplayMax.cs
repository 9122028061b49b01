/*
 * WPF validation rules for numeric settings fields. Each rule parses value.ToString() as an int
 * and accepts it only within its range, otherwise it fails with a fixed message. Two rules
 * cross-check saved settings: the display maximum must be at least TWEET_COUNT_GET, and the fetch
 * count must not exceed TWEET_DISPLAY_MAX.
 */
using System.Globalization;
using System.Windows.Controls;

namespace MicroTwit {
    class ValidateDisplayMax : ValidationRule {

        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            int number;

            // No upper bound applies. With TWEET_COUNT_GET at 50, "50" passes, while "49" or
            // non-numeric text fails.
            if(int.TryParse(value.ToString(), out number) && Properties.Settings.Default.TWEET_COUNT_GET <= number) {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, "Invalid value.");
        }
    }

    class ValidateTweetGetNumber : ValidationRule {

        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            int number;

            // Accepts 1 to 200 inclusive and no more than the saved display maximum. With
            // TWEET_DISPLAY_MAX at 150, "180" fails even though it is under 200.
            if (int.TryParse(value.ToString(), out number) && 0 < number && number <= 200 && number <= Properties.Settings.Default.TWEET_DISPLAY_MAX) {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, "Invalid value.");
        }
    }

    class ValidateTweetSearchNumber : ValidationRule {

        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            int number;

            // Accepts 1 to 100 inclusive.
            if (int.TryParse(value.ToString(), out number) && 0 < number && number <= 100) {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, "Invalid value.");
        }
    }

    class ValidateUserInfoGetNumber : ValidationRule {

        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            int number;

            // Accepts 1 to 3200 inclusive.
            if (int.TryParse(value.ToString(), out number) && 0 < number && number <= 3200) {
                return new ValidationResult(true, null);
            }

            return new ValidationResult(false, "Invalid value.");
        }
    }
}
