namespace XELibrary
{
    /// <summary>
    /// Service key of the game sound (see Sound).
    /// </summary>
    public interface ISoundHandler
    {
    }
}
