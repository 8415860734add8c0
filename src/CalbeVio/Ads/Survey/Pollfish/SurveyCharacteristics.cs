/*
 * Parses a payload of the form type,price into a short-survey flag and an integer price, returning
 * null for anything it can't read; parts after the second are ignored and fewer than two give
 * null.
 */
using System;

namespace CalbeVio.Ads.Survey.Pollfish {
    internal class SurveyCharacteristics {
        private static readonly char[] TrimCharacters = new char[] { '(', ')', '[', ']', '{', '}' };
        private static readonly string AlternativeTrue = "1";
        private static readonly string AlternativeFalse = "0";

        public bool ShortSurvey { get; protected set; }
        public int Price { get; protected set; }

        public static SurveyCharacteristics parse(string fromServer) {
            SurveyCharacteristics config = null;
            try {
                string[] splittedConfig = fromServer.Split(',');
                if (splittedConfig.Length >= 2) {
                    config = new SurveyCharacteristics();
                    string surveyType = splittedConfig[0];
                    string price = splittedConfig[1];
                    // Example: "[true, 25]" splits into "[true" and " 25]", which trim to "true"
                    // and " 25"; int.Parse accepts the leading space, giving ShortSurvey true and
                    // Price 25.
                    surveyType = surveyType.Trim(TrimCharacters);
                    price = price.Trim(TrimCharacters);

                    try {
                        config.ShortSurvey = Boolean.Parse(surveyType);
                    } catch (Exception) {
                        // Falls back to "1" and "0"; any other text makes this Parse throw again,
                        // and the outer catch turns that, like a null input, into null.
                        if (AlternativeTrue.Equals(surveyType)) surveyType = Boolean.TrueString;
                        if (AlternativeFalse.Equals(surveyType)) surveyType = Boolean.FalseString;
                        config.ShortSurvey = Boolean.Parse(surveyType);
                    }

                    config.Price = int.Parse(price);
                }
            } catch (Exception) {
                config = null;
            }

            return config;
        }
    }
}
