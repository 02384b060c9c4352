/*
 * Holds font names as string constants, so code can refer to a font family and weight through one
 * shared name instead of repeating the literal.
 */
namespace FenraRo.Assets.Fonts
{
    public class Fonts
    {
        /// <summary>
        /// Identifiers use an underscore where the value uses a hyphen, so Gilroy_Bold holds
        /// "Gilroy-Bold".
        /// </summary>
        public const string Gilroy_Regular = "Gilroy-Regular";
        public const string Gilroy_Medium = "Gilroy-Medium";
        public const string Gilroy_Bold = "Gilroy-Bold";
        public const string Gilroy_ExtraBold = "Gilroy-ExtraBold";
        public const string Gilroy_Black = "Gilroy-Black";

        /// <summary>
        /// Each Nunito weight has an italic form, and the italic form of Regular is named plain
        /// "Nunito-Italic".
        /// </summary>
        public const string Nunito_Regular = "Nunito-Regular";
        public const string Nunito_Bold = "Nunito-Bold";
        public const string Nunito_BoldItalic = "Nunito-BoldItalic";
        public const string Nunito_ExtraBold = "Nunito-ExtraBold";
        public const string Nunito_ExtraBoldItalic = "Nunito-ExtraBoldItalic";
        public const string Nunito_Italic = "Nunito-Italic";
        public const string Nunito_Light = "Nunito-Light";
        public const string Nunito_LightItalic = "Nunito-LightItalic";
        public const string Nunito_Medium = "Nunito-Medium";
        public const string Nunito_MediumItalic = "Nunito-MediumItalic";
        public const string Nunito_SemiBold = "Nunito-SemiBold";
        public const string Nunito_SemiBoldItalic = "Nunito-SemiBoldItalic";
        public const string Nunito_Black = "Nunito-Black";
        public const string Nunito_BlackItalic = "Nunito-BlackItalic";
    }
}
