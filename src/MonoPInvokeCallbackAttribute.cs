/// <summary>
/// Attribute that takes a Type argument but keeps nothing.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute {
    public MonoPInvokeCallbackAttribute(System.Type type) {
    }
}
