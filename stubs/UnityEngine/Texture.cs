// Stand-in for UnityEngine.Texture: the base of images, holding only their size in pixels (there
// is no GPU).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
}
