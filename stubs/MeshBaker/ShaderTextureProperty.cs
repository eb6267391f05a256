// Stand-in of MeshBaker's ShaderTextureProperty (DigitalOpus.MB.Core): the one type the game
// names, in an interface nothing implements.
namespace DigitalOpus.MB.Core
{
    public class ShaderTextureProperty
    {
        public string name;
    }
}
