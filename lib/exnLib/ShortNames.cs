namespace exnLib
{
    /// <summary>The settings under the name the main program's files use with "using ILVSLib;".</summary>
    public static class ilAppSettings
    {
        public class AppSettings : ILVSLib.ilAppSettings.AppSettings { }
    }

    /// <summary>The notifications manager under the name the main program's files use with "using ILVSLib;".</summary>
    public static class Notifications
    {
        public class NotificationsManager : ILVSLib.Notifications.NotificationsManager { }
    }
}
