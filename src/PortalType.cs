namespace Connect
{
    /// <summary>
    /// The kind of portal control a category shows its assets in.
    /// </summary>
    public enum PortalType
    {
        Standard,
        Advanced
    }
}
