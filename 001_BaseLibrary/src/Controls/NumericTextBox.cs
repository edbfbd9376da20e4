/*
 * Restricts a validating text box to numbers, either doubles or longs as chosen by `NumberClass`.
 * `ValidateNumericalInput`, installed as the validation predicate, accepts or rejects text by that
 * class and by `NumberRange`, which uses `AllowZero` for the sign ranges and `MinValue`/`MaxValue`
 * for `CustomRange`. On leave, invalid text can be replaced by `DefaultText` and then reformatted
 * through `FormatString`. Assigning either bound switches the range to `CustomRange`, and bounds
 * and default text are truncated only according to the `NumberClass` in force when they are
 * assigned, so the class should be set first. `GetAllowedInputMsg` builds the error text from the
 * same settings.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace BaseLibrary.Controls
{
    /// <summary>
    ///     This class defines additional behaviour for a numerical text box.
    /// </summary>
    public class NumericTextBox : ValidatingTextBox
    {
        private NumberClass numClass;
        /// <summary>
        /// Both bounds start at 0, so assigning `MinValue` = 5 first pushes `MaxValue` to 6.
        /// </summary>
        private double maxValue;
        private double minValue;
        /// <summary>
        /// Only `CustomRange` consults `minValue`/`maxValue`; under other ranges they stay stored
        /// but are ignored.
        /// </summary>
        private NumberRange numRange;

        /// <summary>
        /// How integer text is read, by validation, by reformatting on leave and by GetValueIntegral
        /// alike: an optional sign and group separators, no fraction.
        /// </summary>
        private const NumberStyles IntegerStyle = NumberStyles.Integer | NumberStyles.AllowThousands;


        /// <summary>
        ///     Gets or sets the number class.
        /// </summary>
        public virtual NumberClass NumberClass
        {
            get { return numClass; }
            // Changing the class later does not re-truncate bounds or default text that were
            // already stored.
            set { numClass = value; }
        }

        /// <summary>
        ///     Gets or sets the number range.
        /// </summary>
        public virtual NumberRange NumberRange
        {
            get { return numRange; }
            set { numRange = value; }
        }

        /// <summary>
        ///     Gets or sets whether or not zero is allowed as an input.
        ///     The property is only applicable if NumberRange is PositiveOnly or NegativeOnly.
        /// </summary>
        public virtual bool AllowZero { get; set; }

        /// <summary>
        ///     Gets or sets the minimal allowed value.
        /// </summary>
        public virtual double MinValue
        {
            get { return minValue; }
            set
            {
                // Under `All` the value is stored as given, and under `IntegersOnly` it is
                // truncated toward zero: 2.7 gives 2 and -2.7 gives -2.
                if (NumberClass == NumberClass.All)
                {
                    minValue = value;
                }
                else if (NumberClass == NumberClass.IntegersOnly)
                {
                    minValue = Math.Truncate(value);
                }

                // The maximum is moved through its property, so it is truncated too. For example,
                // with max 5, setting min 10 makes max 11; the `MaxValue` setter then sees 11 ≥ 10
                // and does not bounce back.
                if (minValue > maxValue)
                {
                    MaxValue = minValue + 1;
                }
                // Any assignment selects `CustomRange`, even one that leaves the value unchanged.
                NumberRange = NumberRange.CustomRange;
            }
        }

        /// <summary>
        ///     Gets or sets the maximal allowed value.
        /// </summary>
        public virtual double MaxValue
        {
            get { return maxValue; }
            set
            {
                // Same truncation rule as `MinValue`.
                if (NumberClass == NumberClass.All)
                {
                    maxValue = value;
                }
                else if (NumberClass == NumberClass.IntegersOnly)
                {
                    maxValue = Math.Truncate(value);
                }

                // For example, with min 10, setting max 3 makes min 2 through the `MinValue`
                // setter.
                if (maxValue < minValue)
                {
                    MinValue = maxValue - 1;
                }
                NumberRange = NumberRange.CustomRange;
            }
        }

        /// <summary>
        ///     Gets or sets the default text. The default text will be used if the text field is left
        ///     and does not contains a valid input.
        /// </summary>
        public override string DefaultText
        {
            get { return base.DefaultText; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    var tmp = 0.0;
                    // Parsed with the invariant culture and `NumberStyles.Any`, so "1,234.5" is
                    // accepted whatever the user's culture is.
                    if (!double.TryParse(value, NumberStyles.Any, NumberFormatInfo.InvariantInfo,
                        out tmp))
                    {
                        throw new ArgumentException("Parameter must be a number");
                    } 
                    
                    // Under `IntegersOnly`, "-3.7" is stored as "-3".
                    if (NumberClass == NumberClass.IntegersOnly)
                        tmp = Math.Truncate(tmp);

                    // Only `CustomRange` bounds are checked here; sign ranges and `AllowZero` are
                    // not applied to the default.
                    if (NumberRange == NumberRange.CustomRange)
                    {
                        if (tmp < MinValue || tmp > MaxValue)
                        {
                            throw new ArgumentException(
                                "The default value must be >= MinValue and <= MaxValue");
                        }
                    }
                    // Stored in invariant form, because `HandleLeave` parses it back with the
                    // invariant culture.
                    base.DefaultText = tmp.ToString(NumberFormatInfo.InvariantInfo);
                    return;
                }
                // Null and empty input both store empty text.
                base.DefaultText = "";
            }
        }

        /// <summary>
        /// A format specifier that `HandleLeave` inserts into "{0:...}"; for example "N2" gives
        /// "{0:N2}". Blank means no reformatting.
        /// </summary>
        public virtual string FormatString { get; set; }

        /// <summary>
        ///     Initializes a new instance of a NumericTextBox object.
        /// </summary>
        public NumericTextBox()
            : base()
        {
            // Replaces the base predicate, so empty text is rejected here because it does not
            // parse as a number. `AllowZero` also applies under `NumberRange.All`, where false
            // rejects zero.
            ValidationAction = ValidateNumericalInput;
            TextAlign = HorizontalAlignment.Right;
            NumberClass = NumberClass.All;
            NumberRange = NumberRange.All;
            AllowZero = true;

            // Key filtering only blocks typing the decimal separator; pasted text still goes
            // through validation.
            KeyPress += NumericTextBox_KeyPress;
        }

        private void NumericTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (NumberClass != NumberClass.IntegersOnly)
                return;

            // Compared with the current culture's separator, the same culture the integer
            // validation parses with.
            if (e.KeyChar.ToString() == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        ///     Obtains the current value of the text box.
        /// </summary>
        /// <returns>The current value binded into an object.</returns>
        public object GetValue()
        {
            // Returns a boxed double or long, and throws for any other class value.
            if (NumberClass == NumberClass.All)
            {
                return GetValueFloatingPoint();
            }
            if (NumberClass == NumberClass.IntegersOnly)
            {
                return GetValueIntegral();
            }
            
            throw new InvalidOperationException(string.Format("Invalid number class: {0}",
                NumberClass.ToString()));
        }


        /// <summary>
        ///     Obtains the current value of the text box.
        /// </summary>
        /// <returns>The current value as a floating point number.</returns>
        public double GetValueFloatingPoint()
        {
            // Uses the current culture. Text that is not a number, such as "" or a lone "-" that
            // validation accepts while typing, makes `Parse` throw `FormatException`, so callers
            // should check `IsContentValid` first.
            return double.Parse(Text);
        }

        /// <summary>
        ///     Obtains the current value of the text box.
        /// </summary>
        /// <returns>The current value as an intergral number.</returns>
        public long GetValueIntegral()
        {
            // Accepts the same forms as validation, so "1,234" gives 1234 under a comma-grouping
            // culture; values beyond the long range throw `OverflowException`.
            return long.Parse(Text, IntegerStyle);
        }

        /// <summary>
        /// Overrides the base's plain copy of `DefaultText`, so the default is re-rendered in the
        /// user's culture instead.
        /// </summary>
        protected override void HandleLeave()
        {
            if (!IsContentValid() && SetDefaultTextOnLeave)
            {
                if (NumberClass == NumberClass.All)
                {
                    var tmp = 0.0;
                    // The parse result is ignored, so an empty `DefaultText` leaves `tmp` at 0 and
                    // the text becomes "0".
                    double.TryParse(DefaultText, NumberStyles.Any,
                        NumberFormatInfo.InvariantInfo, out tmp);
                    // `ToString` uses the current culture, so a stored "1.5" is shown as "1,5"
                    // under a comma-decimal culture.
                    Text = tmp.ToString();
                }
                else if (NumberClass == NumberClass.IntegersOnly)
                {
                    long tmp = 0;
                    long.TryParse(DefaultText, NumberStyles.Any,
                        NumberFormatInfo.InvariantInfo, out tmp);
                    Text = tmp.ToString();
                }
            }

            // Reformatting runs on every leave, whether the text was valid or just replaced by the
            // default.
            if (string.IsNullOrWhiteSpace(FormatString))
                return;

            // For example, `FormatString` "N0" turns "1234" into "1,234" under en-US;
            // `IntegerStyle` admits group separators, so the result still validates and parses.
            var formatString = "{0:" + FormatString + "}";
            bool success = false;
            string str = "";

            if (NumberClass == NumberClass.All)
            {
                Double val = 0.0;
                success = double.TryParse(Text,out val);
                str = string.Format(formatString, val);
            }
            else if (NumberClass == NumberClass.IntegersOnly)
            {
                Int64 val = 0;
                success = Int64.TryParse(Text, IntegerStyle, CultureInfo.CurrentCulture, out val);
                str = string.Format(formatString, val);
            }

            // A formatted string is built even when parsing fails, but it is applied only on
            // success; text such as a lone "-" stays unchanged.
            if (success)
            {
                Text = str;
            }
        }


        /// <summary>
        /// Serves as `ValidationAction`, so it runs for each `CheckContent`, on every keystroke
        /// when `ValidateUponInput` is set, and on leave.
        /// </summary>
        private bool ValidateNumericalInput(string str)
        {
            //NOTE:always trim input
            str = str.Trim();
            
            //NOTE: there are situations like str = '-' where str is actually a valid input
            if (str.Length == 1)
            {
                // A lone sign passes so that "-5" can be typed one character at a time under
                // per-keystroke validation; range checks are skipped for it.
                if (str[0] == '-' || str[0] == '+')
                {
                    return true;
                }
            }

            if (NumberClass == NumberClass.All)
            {
                var tmp = 0.0;
                // The default overload parses with the current culture, allowing a sign, a decimal
                // point, an exponent and group separators.
                if (!double.TryParse(str, out tmp))
                {
                    return false;
                }
                switch (NumberRange)
                {
                    case NumberRange.All:
                        {
                            // `double.Epsilon` is the smallest positive double, so only 0 and -0
                            // count as zero here.
                            if (!AllowZero && Math.Abs(tmp) < double.Epsilon)
                            {
                                return false;
                            }
                            break;
                        }
                    case NumberRange.PositiveOnly:
                        {
                            // With `AllowZero`, 0 passes and -1 fails; without it, 0 fails as
                            // well.
                            if (AllowZero && tmp < 0)
                            {
                                return false;
                            }
                            if (!AllowZero && tmp <= 0)
                            {
                                return false;
                            }
                            break;
                        }
                    case NumberRange.NegativeOnly:
                        {
                            if (AllowZero && tmp > 0)
                            {
                                return false;
                            }
                            if (!AllowZero && tmp >= 0)
                            {
                                return false;
                            }
                            break;
                        }
                    case NumberRange.CustomRange:
                        {
                            // The bounds are inclusive, and `AllowZero` is ignored for custom
                            // ranges.
                            if (tmp < MinValue || tmp > MaxValue)
                            {
                                return false;
                            }
                            break;
                        }
                }
            }
            else if (NumberClass == NumberClass.IntegersOnly)
            {
                long tmp = 0;
                // Group separators are admitted as for doubles, but any fraction is rejected, so
                // "3.0" is invalid even though it is whole.
                if (!long.TryParse(str, IntegerStyle, CultureInfo.CurrentCulture, out tmp))
                {
                    return false;
                }

                switch (NumberRange)
                {
                    case NumberRange.All:
                        {
                            if (!AllowZero && tmp == 0)
                            {
                                return false;
                            }
                            break;
                        }
                    case NumberRange.PositiveOnly:
                        {
                            if (AllowZero && tmp < 0)
                            {
                                return false;
                            }
                            if (!AllowZero && tmp <= 0)
                            {
                                return false;
                            }
                            break;
                        }
                    case NumberRange.NegativeOnly:
                        {
                            if (AllowZero && tmp > 0)
                            {
                                return false;
                            }
                            if (!AllowZero && tmp >= 0)
                            {
                                return false;
                            }
                            break;
                        }
                    case NumberRange.CustomRange:
                        {
                            // The long is widened to double for the comparison with the stored
                            // bounds.
                            if (tmp < MinValue || tmp > MaxValue)
                            {
                                return false;
                            }
                            break;
                        }
                }
            }
            // A value of `NumberClass` other than the two handled ones falls through as valid.
            return true;
        }

        protected override string GetAllowedInputMsg()
        {
            // A non-empty `ErrorMessage` replaces the generated text. This uses `IsNullOrEmpty`,
            // unlike the base's whitespace test, so a whitespace-only message is returned as is.
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                return ErrorMessage;
            }

            var msg = "";
            switch (NumberClass)
            {
                case NumberClass.All:
                    {
                        msg = NumericTextBoxResource.ONLY_NUMBERS_ALLOWED;
                        break;
                    }
                case NumberClass.IntegersOnly:
                    {
                        msg = NumericTextBoxResource.ONLY_INTEGERS_ALLOWED;
                        break;
                    }
            }

            // `NumberRange.All` appends nothing; the other ranges append the `WHICH` resource and
            // a `MUST_BE` or `RANGE` clause.
            switch (NumberRange)
            {
                case NumberRange.NegativeOnly:
                    {
                        msg += ", " + NumericTextBoxResource.WHICH + " ";
                        if (AllowZero)
                        {
                            msg += string.Format(NumericTextBoxResource.MUST_BE, " <= 0");
                        }
                        else
                        {
                            msg += string.Format(NumericTextBoxResource.MUST_BE, " < 0");
                        }
                        break;
                    }
                case NumberRange.PositiveOnly:
                    {
                        msg += ", " + NumericTextBoxResource.WHICH + " ";
                        if (AllowZero)
                        {
                            msg += string.Format(NumericTextBoxResource.MUST_BE, " >= 0");
                        }
                        else
                        {
                            msg += string.Format(NumericTextBoxResource.MUST_BE, " > 0");
                        }
                        break;
                    }
                case NumberRange.CustomRange:
                    {
                        msg += ", " + NumericTextBoxResource.WHICH + " ";
                        // An infinite bound is left out of the message: min -∞ with max 10 gives "
                        // <= 10", and max +∞ with min 0 gives " >= 0". If both bounds are finite,
                        // or both are infinite, the `RANGE` text receives both.
                        if (MinValue == double.NegativeInfinity &&
                            MaxValue != double.PositiveInfinity)
                        {
                            msg += string.Format(NumericTextBoxResource.MUST_BE,
                                " <= " + MaxValue.ToString());
                        }
                        else if (MaxValue == double.PositiveInfinity &&
                                MinValue != double.NegativeInfinity)
                        {
                            msg += string.Format(NumericTextBoxResource.MUST_BE,
                                " >= " + MinValue.ToString());
                        }
                        else
                        {
                            msg += string.Format(NumericTextBoxResource.RANGE,
                                MinValue,
                                MaxValue);
                        }
                        break;
                    }
            }
            return msg;
        }
    }
}
