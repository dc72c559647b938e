// Stand-in for the ExtendedTextureAssets library: the game only imports its namespace.
namespace ExtendedTextureAssets
{
    internal static class Namespace { }
}
