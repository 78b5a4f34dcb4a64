namespace XELibrary
{
    /// <summary>
    /// Service key of the screen manager (see ScreenManager).
    /// </summary>
    public interface IScreenManagerHandler
    {
    }
}
