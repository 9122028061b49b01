/*
 * WPF validation rule that accepts only whole numbers from 0 to 100 inclusive.
 */
using System;
using System.Windows.Controls;

namespace MicroTwit
{
    class ValidatePercent : ValidationRule
    {

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            int i;   // 入力値をintに変換して格納
            // 入力値がint値かチェック
            if (Int32.TryParse(value.ToString(), out i) && i >= 0 && i <= 100)
            {
                return new ValidationResult(true, null);
            }
            // Non-numeric text, decimals such as 50.5, and values like 101 or -1 all fail with
            // this message.
            return new ValidationResult(false, "Invalid value.");

        }

    }

}
