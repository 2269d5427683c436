/*
 * Holds a mutable static tag name that starts as "Main".
 */
namespace CastNet2App.WebServer
{
    class ServiceVer
    {
        public static string TagName = "Main";
    }

}
