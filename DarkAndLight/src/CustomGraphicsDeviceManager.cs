using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DarkAndLight
{
    class CustomGraphicsDeviceManager : GraphicsDeviceManager
    {
        private bool isWideScreenOnly;
        private static float WideScreenRatio = 1.6f;

        public CustomGraphicsDeviceManager(Game game)
            : base(game)
        {
        }

        public bool IsWideScreenOnly
        {
            set { isWideScreenOnly = value; }
            get { return isWideScreenOnly; }
        }

        /// <summary>
        /// When widescreen only is set, full-screen modes below 16:10 are removed. Windowed modes
        /// are kept. MonoGame ranks no device list, so nothing calls it there: the window is not full screen.
        /// </summary>
        protected void RankDevices(List<GraphicsDeviceInformation> foundDevices)
        {

            if (IsWideScreenOnly)
            {
                // i only advances when nothing is removed, so the next item is not skipped.
                for (int i = 0; i < foundDevices.Count; )
                {
                    PresentationParameters pp = foundDevices[i].PresentationParameters;

                    if (pp.IsFullScreen)
                    {
                        float ratio = (float)pp.BackBufferWidth /
                                           pp.BackBufferHeight;

                        if (ratio < WideScreenRatio)
                            foundDevices.RemoveAt(i);
                        else
                            i++;
                    }
                    else
                        i++;
                }
            }
        }
    }
}
