// Stand-in: what the phone's camera sees and the screens of other components (such as a code
// scanner's camera view) shown over the app. Not part of Android's API.
using System;
using System.Collections.Generic;

namespace StandIn
{
    public static partial class Phone
    {
        static readonly List<SystemScreen> screens = new List<SystemScreen>();

        /// <summary>The picture the back camera sees now (BGRA32 pixels), or null.</summary>
        public static CameraPicture Camera { get; set; }

        /// <summary>The screen shown over the app, or null when the app is on top.</summary>
        public static SystemScreen TopScreen
        {
            get
            {
                lock (screens)
                {
                    return screens.Count == 0 ? null : screens[screens.Count - 1];
                }
            }
        }

        public static void Show(SystemScreen screen)
        {
            lock (screens)
            {
                screens.Add(screen);
            }
        }

        public static void Remove(SystemScreen screen)
        {
            lock (screens)
            {
                screens.Remove(screen);
            }
        }

        /// <summary>The back key: closes the screen shown over the app; false when the app is on top.</summary>
        public static bool BackOnTopScreen()
        {
            SystemScreen top = TopScreen;
            if (top == null)
            {
                return false;
            }
            Remove(top);
            top.Close?.Invoke();
            return true;
        }
    }

    public sealed class SystemScreen
    {
        public SystemScreen(string title, Action close)
        {
            Title = title;
            Close = close;
        }

        public string Title { get; }
        public Action Close { get; }
    }

    public sealed class CameraPicture
    {
        public CameraPicture(int width, int height, byte[] bgra32)
        {
            Width = width;
            Height = height;
            Pixels = bgra32;
        }

        public int Width { get; }
        public int Height { get; }
        public byte[] Pixels { get; }
    }
}
