/*
 * Generic rule: Check tests a value of type T and ValidationMessage holds its message.
 */
namespace FenraRo.Validations
{
    public interface IValidationRule<T>
	{
		string ValidationMessage { get; set; }
		bool Check(T value);
	}
}
