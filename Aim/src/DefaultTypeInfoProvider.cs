namespace Aim
{

    /// <summary>
    /// The default <see cref="TypeInfoProvider"/>.
    /// </summary>
    public sealed class DefaultTypeInfoProvider : TypeInfoProvider
    {
    }
}
