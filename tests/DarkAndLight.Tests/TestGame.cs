using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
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

        /// <summary>
        /// Starts the game with its own save folder and gamertag (the opponent's in the network tests).
        /// </summary>
        public static TestGame Start(string saveDir = null, string gamertag = Gamertag)
        {
            saveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "dal-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DARKANDLIGHT_SAVE_DIR", saveDir);
            Environment.SetEnvironmentVariable("DARKANDLIGHT_GAMERTAG", gamertag);
            // The game keeps in statics what a new process starts without: Joueur's and the allies
            // screens' ContentManager and pictures of the first game (which cannot load once that
            // game is gone), the grid screens' cursors, the deck screens made, the gamers read and
            // the options a network game sets.
            foreach (Type type in typeof(PlatformerGame).Assembly.GetTypes())
                foreach (FieldInfo champ in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    if (champ.FieldType == typeof(ContentManager) || champ.FieldType == typeof(Texture2D))
                        champ.SetValue(null, null);
                    else if (champ.Name == "ligne" || champ.Name == "colonne")
                        champ.SetValue(null, 0);
                    else if (champ.Name == "pageEcran")
                        champ.SetValue(null, 1);
            DeckConstructionScreen.bCreationDeckConstructionScreen2 = DeckConstructionScreen.bCreationDeckConstructionScreen2b = false;
            DeckConstructionScreen.bCreationObjectEcran = DeckConstructionScreen.bCreationSortilegeEcran = false;
            DeckConstructionScreen2.isDeck2Active = OptionsMenuScreen.allowLife = false;
            TestGame game = new TestGame(saveDir);
            GameData.joueurSerialized = new JoueurSerialized[200];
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

        /// <summary>
        /// A field of a game object, private ones included, to set up or assert what a user sees.
        /// </summary>
        public static T Champ<T>(object objet, string nom)
        {
            for (Type t = objet.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(nom, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null)
                    return (T)f.GetValue(objet);
            }
            throw new MissingFieldException(objet.GetType().Name, nom);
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
