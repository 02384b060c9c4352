/*
 * Records a terms-and-conditions answer: accepted, not accepted, or none given.
 */
namespace FenraRo.Models.Enums
{
    public enum TermsAndConditionsAnswerEnum
    {
        NotAccepted,
        Accepted,
        WithoutAnswer
    }
}
