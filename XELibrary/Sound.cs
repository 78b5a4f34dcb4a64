using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace XELibrary
{
    /// <summary>
    /// The game's background music, looped. Without an audio device the game
    /// runs silent.
    /// </summary>
    public class Sound : GameComponent, ISoundHandler
    {
        #region Fields

        string musicName;
        SoundEffectInstance instance;

        /// <summary>
        /// The music should be playing. Play is called before the content can be
        /// loaded, so the request is kept until Initialize.
        /// </summary>
        bool enLecture;

        #endregion

        #region Initialization

        public Sound(Game game, string musicName)
            : base(game)
        {
            this.musicName = musicName;
        }

        /// <summary>
        /// Loads the music and starts it if Play was already called.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            try
            {
                instance = Game.Content.Load<SoundEffect>(musicName).CreateInstance();
                instance.IsLooped = true;
            }
            catch (NoAudioHardwareException)
            {
                instance = null;
            }

            if (enLecture)
                Continue();
        }

        #endregion

        #region Public Methods

        public void Play()
        {
            enLecture = true;

            if (instance != null)
            {
                try
                {
                    instance.Stop();
                    instance.Play();
                }
                catch (NoAudioHardwareException)
                {
                }
            }
        }

        public void Pause()
        {
            enLecture = false;

            if (instance != null)
            {
                try
                {
                    if (instance.State == SoundState.Playing)
                        instance.Pause();
                }
                catch (NoAudioHardwareException)
                {
                }
            }
        }

        /// <summary>
        /// Resumes the music where it was paused (or starts it).
        /// </summary>
        public void Continue()
        {
            enLecture = true;

            if (instance != null)
            {
                try
                {
                    if (instance.State == SoundState.Paused)
                        instance.Resume();
                    else if (instance.State == SoundState.Stopped)
                        instance.Play();
                }
                catch (NoAudioHardwareException)
                {
                }
            }
        }

        #endregion
    }
}
