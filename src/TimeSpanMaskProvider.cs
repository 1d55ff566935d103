/*
 * Checks characters against the mask "#00:00" (sign, two digits, colon, two digits), tightening
 * the base rules at positions 0 and 4.
 */
using System.ComponentModel;

    public class TimeSpanMaskProvider : MaskedTextProvider
    {
        public TimeSpanMaskProvider() : base("#00:00") { }

        /// <summary>
        /// Positions outside 0 to 5 return false with hint Unknown.
        /// </summary>
        public bool VerifyChar(char input, int position, out MaskedTextResultHint hint)
        {
            bool retVal = false;
            hint = MaskedTextResultHint.Unknown;

            switch (position)
            {
                // Digits are rejected here, though the '#' slot alone would allow them.
                case 0:
                    if (input == '-' || input == '+' || input == ' ')
                        retVal = true;
                    break;
                case 1:
                case 2:
                case 3:
                case 5:
                    retVal = base.VerifyChar(input, position, out hint);
                    break;
                // The digit after the colon must be 0 to 5, so "12:60" fails.
                case 4:
                    if (input == '0' || input == '1' || input == '2' ||
                        input == '3' || input == '4' || input == '5')
                        retVal = true;
                    break;
            }
            return retVal;
        }
    }
