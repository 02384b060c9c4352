namespace FenraRo.Core.Model
{
    /// <summary>
    /// Base of the models that work over items of type TItem (FilterModel); it adds no members of
    /// its own.
    /// </summary>
    public class GenericModel<TItem>
    {
    }
}
