/*
 * Describes a selectable app language with a flag image, a culture and a display name. German and
 * English are the two shared instances. Name is read from AppResources on every get, and
 * CallNotifyChangedForname lets callers refresh bindings once that text changes.
 */
using caltaVo.Resources;
using seldeDor.utils;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace caltaVo.utils
{
    public class ZalnolixLanguage : NotifyPropertyChanged
    {
        private string name;

        public string Image { get; internal set; }

        public string Name
        {
            get
            {
                // GetName writes into the name field of its own static instance. An instance
                // created without GetName throws here.
                GetName();
                return name;
            }
        }

        public Color TextColor { get; internal set; }

        public CultureInfo CultureInfo { get; internal set; }

        private Action GetName { get; set; }

        internal void CallNotifyChangedForname()
        {
            OnPropertyChanged(nameof(Name));
        }

        public static ZalnolixLanguage German { get; private set; } = new ZalnolixLanguage
        {
            Image = "resource://caltaVo.Resources.Images.Flag_Germany.png?assembly=caltaVo",
            GetName = () =>
            {
                German.name = AppResources.German;
            },
            CultureInfo = new CultureInfo("de-DE")
        };

        public static ZalnolixLanguage English { get; private set; } = new ZalnolixLanguage
        {
            Image = "resource://caltaVo.Resources.Images.Flag_GreatBritain.png?assembly=caltaVo",
            GetName = () =>
            {
                English.name = AppResources.English;
            },
            CultureInfo = new CultureInfo("en-US")
        };
    }
}
