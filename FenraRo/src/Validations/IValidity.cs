/*
 * Exposes a settable IsValid flag for objects that report validity.
 */
namespace FenraRo.Validations
{
    public interface IValidity
	{
		bool IsValid { get; set; }
	}
}
