namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// The compiler recognises this marker by full name; keep its namespace unchanged.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
