using System;

namespace Studio.Projects.ALBEVO.Cacadu.GUI.SplashSreen
{
    /// <summary>
    /// Zapytanie ekranu powitalnego o zamknięcie; właściciel ustawia Close, gdy ekran ma zniknąć.
    /// </summary>
    public class SplashCloseRequestEventArgs : EventArgs
    {
        public bool Close { get; set; }
    }
}
