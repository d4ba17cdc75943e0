// Stand-in for GameToolkit.Localization: the one Localization instance and its current language; setting the
// language raises LocaleChanged.
using System;
using UnityEngine;

namespace GameToolkit.Localization
{
    public class LocaleChangedEventArgs : EventArgs { }

    public class Localization
    {
        static Localization instance;
        public static Localization Instance { get { return instance ?? (instance = new Localization()); } }

        SystemLanguage current = SystemLanguage.English;
        public event EventHandler<LocaleChangedEventArgs> LocaleChanged;

        public SystemLanguage CurrentLanguage
        {
            get { return current; }
            set
            {
                if (current == value) return;
                current = value;
                LocaleChanged?.Invoke(this, new LocaleChangedEventArgs());
            }
        }
    }
}
