#if WINDOWS || XBOX
namespace DarkAndLight
{
    /// <summary>
    /// Entry point into the game.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Main creates an instance of the game class and runs it.
        /// </summary>
        static void Main(string[] args)
        {
            using (PlatformerGame game = new PlatformerGame())
            {
                game.Run();
            }
        }
    }
}
#endif
