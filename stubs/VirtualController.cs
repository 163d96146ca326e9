// Stand-in for the Xbox 360 controller, which this machine does not have: an SDL2 virtual game
// controller in the game's own process, opened through the SDL library that MonoGame loads.
// MonoGame sees it as the pad of PlayerIndex.One. Its Start button is held while Enter is held,
// until a profile is signed in on it, so that Enter joins but is not read twice in the menus;
// every other control has keys in the game already.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    internal static class VirtualController
    {
        #region SDL

        private const string Sdl = "libSDL2-2.0.so.0";
        private const int GameControllerType = 1;
        private const int StartButton = 6;
        private const int LeftTriggerAxis = 4;
        private const int RightTriggerAxis = 5;

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(Sdl, CallingConvention = CallingConvention.Cdecl)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        #endregion

        private static IntPtr joystick = IntPtr.Zero;

        /// <summary>
        /// Plugs the controller in, with six axes, fifteen buttons and no hats. The triggers rest
        /// at their lowest value, so they do not read as half pressed.
        /// </summary>
        public static void Attach()
        {
            if (joystick != IntPtr.Zero)
                return;
            int index = SDL_JoystickAttachVirtual(GameControllerType, 6, 15, 0);
            if (index < 0)
                return;
            joystick = SDL_JoystickOpen(index);
            SDL_JoystickSetVirtualAxis(joystick, LeftTriggerAxis, short.MinValue);
            SDL_JoystickSetVirtualAxis(joystick, RightTriggerAxis, short.MinValue);
        }

        /// <summary>
        /// Holds Start while the keyboard's Enter key is held and nobody is signed in on the pad.
        /// </summary>
        public static void Update()
        {
            SetStart(Keyboard.GetState().IsKeyDown(Keys.Enter) && Gamer.SignedInGamers[PlayerIndex.One] == null);
        }

        internal static void SetStart(bool held)
        {
            if (joystick != IntPtr.Zero)
                SDL_JoystickSetVirtualButton(joystick, StartButton, (byte)(held ? 1 : 0));
        }
    }
}
