/*
 * Declares platform-side calls for setup, dialogs tagged with an id, the hardware id,
 * notifications and the badge icon, the status bar, store review and social sharing. Only the OS
 * version, device generation and store review calls return a value.
 */
using System;

namespace com.zalrotor.domain.platforms
{
    public interface NativeCom
    {
        void initiate();
        void showDialog(String id, String title, String message, String buttonText, String button2Text = "");
        void showInputDialog(String id, String title, String message, String blockTitle, String blockMessage, String buttonText);
        void askForHardwareId();
        void sendToAppSettings();
        void setHardwareId();
        void registerNotification();
        void clearBadgeIcon();
        string getOsVersion();
        string getDeviceGeneration();
        bool requestStoreReview();
        void showStatusBar();
        void setStatusBarType(int type);
        void socialShare(string text, string url, string image, string subject);
    }
}
