namespace Modules.UI
{
    /// <summary>
    /// Screen layers, back to front. Each value sets the layer's band of sorting orders.
    /// </summary>
    public enum EViewLayer
    {
        Back,
        Main,
        Prompt,
        Modal
    }
}
