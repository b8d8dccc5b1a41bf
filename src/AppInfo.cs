/*
 * Holds the URI scheme and tool name from which every toolbar button command is built.
 */
namespace NoAssociatedContacts
{
    public class AppInfo
    {
        public static string ButtonURIDomain = "evtavik-ui";
        public static string ButtonToolname = "NoAssociatedContacts";
    }
}
