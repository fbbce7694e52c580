using System.Runtime.InteropServices;

namespace Taptic
{
    public static class TapticManager
    {
        public static void Notification(NotificationFeedback NotifyFeedback)
        {

            if (AppManager.Instance.hapticsDisabled)
            {
                return;
            }

            #if UNITY_IOS 

			_TapticNotification((int)NotifyFeedback);

            #else

            #endif
        }

        public static void Impact(ImpactFeedback impactFeedback)
        {

            if (AppManager.Instance.hapticsDisabled)
            {
                return;
            }

            #if UNITY_IOS

			_TapticImpact((int)impactFeedback);

            #else

            #endif
        }


        public static bool IsSupported()
        {
            #if UNITY_IOS 

			return _TapticIsSupported();

            #else

            return false;

            #endif
        }


        public static void Selection()
        {

            if (AppManager.Instance.hapticsDisabled)
            {
                return;
            }

            #if UNITY_IOS

			_TapticSelection();

            #else

            #endif
        }

        #if UNITY_IOS

        [DllImport("__Internal")]
        private static extern bool _TapticIsSupported();
        
        [DllImport("__Internal")]
        private static extern void _TapticSelection();

        [DllImport("__Internal")]
        private static extern void _TapticNotification(int type);

        [DllImport("__Internal")]
        private static extern void _TapticImpact(int style);

        #else

        private static bool _TapticIsSupported()
        {
            return false;
        }

        private static void _TapticSelection()
        {
        }

        private static void _TapticNotification(int type)
        {
        }

        private static void _TapticImpact(int style)
        {
        }

        #endif
    }

    /// <summary>  
    /// Taptic Engine types for notification  
    /// </summary>  
    public enum NotificationFeedback : int
    {
        Success,
        Warning,
        Error
    }

    /// <summary>  
    /// Taptic Engine types for impact  
    /// </summary>  
    public enum ImpactFeedback : int
    {
        Light,
        Medium,
        Heavy
    }
}
