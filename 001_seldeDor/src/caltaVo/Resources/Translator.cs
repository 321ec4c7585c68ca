/*
 * Looks up localized strings by key in an embedded resource set, using the culture held in the app
 * settings. Invalidate tells bound views to read every string again, for example after that
 * culture changes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace caltaVo.Resources
{
    internal class Translator : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private const string ResourceId = "caltaVo.Resources.AppResources";

        public static Translator Instance { get; } = new Translator();

        /// <summary>
        /// The resource manager is built on first lookup and then reused for every later key.
        /// </summary>
        private static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>(() =>
        {
            return new ResourceManager(ResourceId, typeof(AppResources).GetTypeInfo().Assembly);
        });

        public string this[string text]
        {
            get
            {
                var value = ResMgr.Value.GetString(text, CaltaVo.Settings.CultureInfo);

                // A missing key is logged and becomes an empty string, so the UI never receives
                // null.
                if (value == null)
                {
                    seldeDor.ErrorManagment.ZalnolixTemplate_Logger.Log(seldeDor.ErrorManagment.LogLevel.ErrorLog, string.Format("Key '{0}' was not found in resources '{1}' for culture '{2}'.", text, ResourceId, CaltaVo.Settings.CultureInfo));
                    value = string.Empty;
                }

                return value;
            }
        }
        public void Invalidate()
        {
            // A null property name means all properties changed, so bindings that use the indexer
            // fetch their strings again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
