/*
 * Contract for a platform service that saves raw pixels with their size, name and url.
 */
namespace CastNet2App.OS
{
    public interface IOSApi
    {
        void SaveBitmapData(byte[] pixels, int width, int height, string name, string url);
    }
}
