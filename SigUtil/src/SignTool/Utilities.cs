/*
 * Keeps one shared GemView for the whole program: CreateAutoContextGemView builds a new instance,
 * GemView hands it out, and ScreenIndex finds which entry of Screen.AllScreens carries its display
 * name. Until the create method has run, GemView returns null and ScreenIndex returns 0.
 */
using System;
using System.Windows.Forms;


namespace SignTool
{
    class Utilities
    {
        public static EvrinexTabletCapture.GemView GemView
        {
            get
            {
                return _GemView;
            }
        }

        public static int ScreenIndex
        {
            get
            {
                // Stays 0 when there is no GemView or no screen's DeviceName matches; otherwise
                // the first matching position wins.
                int index = 0;
                if( _GemView != null )
                {
                    Screen[] screens = Screen.AllScreens;
                    for( int i = 0; i < screens.Length; ++i )
                    {
                        if( _GemView.DisplayName.CompareTo(screens[i].DeviceName) == 0 )
                        {
                            index = i;
                            break;
                        }
                    }
                }
                return index;
            }
        }

        public static bool CreateAutoContextGemView()
        {
            _GemView = null;

            // Each call replaces the instance that earlier callers of GemView received.
            _GemView = new EvrinexTabletCapture.GemView();
            
            return true;
        }
        
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static EvrinexTabletCapture.GemView _GemView = null;
    }
}
