/*
 * Holds the application version as a mutable static string.
 */
namespace CastNet2App
{
    class AppVer
    {
        public static string Version = "1.0.0";
    }
}
