using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DarkAndLight.Tests
{
    /// <summary>
    /// Start, theme choice, main menu, options, statistics, illustrations and saved progress.
    /// </summary>
    public class MenuJobsTests
    {
        [Fact]
        public void StartChoosesTheSideAndTheSignedInGamer()
        {
            using (TestGame game = TestGame.Start())
            {
                Assert.IsType<PileOuFaceScreen>(game.Top<PileOuFaceScreen>());
                game.Frames(150, 0.05);
                game.Press(Keys.Right);
                game.Press(Keys.A);
                game.Frames(5);

                Assert.NotNull(game.Top<MainMenuScreen>());
                Assert.Equal(ThemeDeJeu.Light, PlatformerGame.jeu.Theme);
                Assert.Equal(TestGame.Gamertag, GameParameters.humanPlayerIndex1Name);
                Assert.Same(MainMenuScreen.fondEcranLight, MainMenuScreen.fondEcran);
            }
        }
    }
}
