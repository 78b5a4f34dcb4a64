using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DarkAndLight.Tests
{
    /// <summary>
    /// The real game, run frame by frame under Xvfb with a save folder of its own. Keys are pressed
    /// through MonoGame's own keyboard state, which the game reads through XELibrary.InputState.
    /// </summary>
    class TestGame : PlatformerGame
    {
        public const string Gamertag = "Tester";
        TimeSpan total;

        public readonly string SaveDir;

        TestGame(string saveDir)
        {
            SaveDir = saveDir;
        }

        public static TestGame Start(string saveDir = null)
        {
            saveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "dal-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DARKANDLIGHT_SAVE_DIR", saveDir);
            Environment.SetEnvironmentVariable("DARKANDLIGHT_GAMERTAG", Gamertag);
            TestGame game = new TestGame(saveDir);
            game.RunOneFrame();
            return game;
        }

        /// <summary>
        /// Starts the game with another gamertag (the opponent's game in the network tests).
        /// </summary>
        public static TestGame Start(string saveDir, string gamertag)
        {
            saveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "dal-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DARKANDLIGHT_SAVE_DIR", saveDir);
            Environment.SetEnvironmentVariable("DARKANDLIGHT_GAMERTAG", gamertag);
            TestGame game = new TestGame(saveDir);
            game.RunOneFrame();
            return game;
        }

        /// <summary>
        /// Starts the game and chooses a side on the first screen: the main menu is then on top.
        /// </summary>
        public static TestGame AtMainMenu(bool dark, string saveDir = null)
        {
            TestGame game = Start(saveDir);
            game.Frames(150, 0.05);
            game.Press(dark ? Keys.Left : Keys.Right);
            game.Press(Keys.A);
            game.Frames(5);
            return game;
        }

        static List<Keys> Clavier
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        /// <summary>
        /// Runs frames of the given length (seconds of game time each); only the last one is drawn,
        /// which keeps the software renderer fast.
        /// </summary>
        public void Frames(int count, double seconds = 1 / 60.0)
        {
            TimeSpan dt = TimeSpan.FromSeconds(seconds);
            for (int i = 0; i < count; i++)
            {
                total += dt;
                GameTime gameTime = new GameTime(total, dt);
                Update(gameTime);
                if (i == count - 1)
                    Draw(gameTime);
            }
        }

        /// <summary>
        /// Holds the keys for a few frames, then releases them.
        /// </summary>
        public void Press(params Keys[] keys)
        {
            Hold(2, keys);
            Frames(2);
        }

        public void Hold(int frames, params Keys[] keys)
        {
            Clavier.AddRange(keys);
            try { Frames(frames); }
            finally { foreach (Keys k in keys) Clavier.Remove(k); }
        }

        /// <summary>
        /// Runs frames until the condition holds; fails after the given game seconds.
        /// </summary>
        public void Until(Func<bool> condition, double seconds = 30, double step = 0.05)
        {
            for (double t = 0; !condition(); t += step)
            {
                Assert.True(t < seconds, "condition not reached in " + seconds + " s of game time");
                Frames(1, step);
            }
        }

        public GameScreen[] Screens
        {
            get { return screenManager.GetScreens(); }
        }

        public T Top<T>() where T : GameScreen
        {
            return Screens.Last(s => !s.IsExiting) as T;
        }

        protected override void Dispose(bool disposing)
        {
            Clavier.Clear();
            base.Dispose(disposing);
        }
    }
}
