/*
 * Stands in for the Xbox 360 pad of PlayerIndex.One: a virtual game controller attached through
 * SDL, the library MonoGame already loads, and fed from the keyboard. MonoGame opens it when its
 * event loop sees the joystick arrive, so its own GamePad.GetState(PlayerIndex.One) reports it
 * like a real pad. Keys: arrows = D-pad, A/B/X/Y = the buttons A/B/X/Y, Enter = Start,
 * Backspace = Back, Page Up/Page Down = right stick up/down.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class VirtualGamePad
    {
        const string Sdl = "libSDL2-2.0.so.0";

        const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

        // Button and axis numbers follow SDL's own game controller order.
        const int ButtonA = 0, ButtonB = 1, ButtonX = 2, ButtonY = 3, ButtonBack = 4, ButtonStart = 6;
        const int ButtonDPadUp = 11, ButtonDPadDown = 12, ButtonDPadLeft = 13, ButtonDPadRight = 14;
        const int AxisRightY = 3;

        const string Mapping = "a:b0,b:b1,x:b2,y:b3,back:b4,guide:b5,start:b6,leftstick:b7,rightstick:b8," +
            "leftshoulder:b9,rightshoulder:b10,dpup:b11,dpdown:b12,dpleft:b13,dpright:b14," +
            "leftx:a0,lefty:a1,rightx:a2,righty:a3,lefttrigger:a4,righttrigger:a5";

        static IntPtr joystick;

        [StructLayout(LayoutKind.Sequential)]
        struct SDL_JoystickGUID
        {
            public long data0, data1;
        }

        [DllImport(Sdl)]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(Sdl)]
        static extern SDL_JoystickGUID SDL_JoystickGetDeviceGUID(int deviceIndex);

        [DllImport(Sdl)]
        static extern void SDL_JoystickGetGUIDString(SDL_JoystickGUID guid, byte[] text, int size);

        [DllImport(Sdl)]
        static extern int SDL_GameControllerAddMapping(byte[] mapping);

        [DllImport(Sdl)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(Sdl)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(Sdl)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(Sdl)]
        static extern void SDL_JoystickUpdate();

        /// <summary>
        /// Plugs the virtual pad in. MonoGame sees it connected after its next pass of SDL events.
        /// </summary>
        internal static void Attach()
        {
            int device = SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, 15, 0);

            byte[] guid = new byte[33];
            SDL_JoystickGetGUIDString(SDL_JoystickGetDeviceGUID(device), guid, guid.Length);
            string mapping = Encoding.ASCII.GetString(guid, 0, 32) + ",Keyboard Pad," + Mapping;
            SDL_GameControllerAddMapping(Encoding.ASCII.GetBytes(mapping + "\0"));

            joystick = SDL_JoystickOpen(device);
        }

        /// <summary>
        /// Sets the pad's buttons and right stick from the given keys.
        /// </summary>
        public static void Feed(KeyboardState keys)
        {
            SetButton(ButtonA, keys.IsKeyDown(Keys.A));
            SetButton(ButtonB, keys.IsKeyDown(Keys.B));
            SetButton(ButtonX, keys.IsKeyDown(Keys.X));
            SetButton(ButtonY, keys.IsKeyDown(Keys.Y));
            SetButton(ButtonBack, keys.IsKeyDown(Keys.Back));
            SetButton(ButtonStart, keys.IsKeyDown(Keys.Enter));
            SetButton(ButtonDPadUp, keys.IsKeyDown(Keys.Up));
            SetButton(ButtonDPadDown, keys.IsKeyDown(Keys.Down));
            SetButton(ButtonDPadLeft, keys.IsKeyDown(Keys.Left));
            SetButton(ButtonDPadRight, keys.IsKeyDown(Keys.Right));

            // SDL's axes point down; MonoGame turns them so that up is positive.
            short rightY = 0;
            if (keys.IsKeyDown(Keys.PageUp))
                rightY = short.MinValue;
            else if (keys.IsKeyDown(Keys.PageDown))
                rightY = short.MaxValue;
            SDL_JoystickSetVirtualAxis(joystick, AxisRightY, rightY);

            // Applies the new values now, rather than at MonoGame's next pass of SDL events.
            SDL_JoystickUpdate();
        }

        static void SetButton(int button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, button, (byte)(down ? 1 : 0));
        }
    }
}
