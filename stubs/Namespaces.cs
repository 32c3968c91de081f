// Stand-in for namespaces of plugins that the game only imports with "using" and never calls into:
// MasterAudio (DarkTonic.MasterAudio), the SDK's old tracking package (LEGOTracking) and the
// maker's core utilities (Core.Utilities). A namespace exists only with a type in it, so each holds
// one empty internal class. Nothing of those plugins is done here.
namespace DarkTonic.MasterAudio
{
    // Placeholder so the namespace exists; the audio plugin itself is not stood in for.
    internal static class NamespacePlaceholder
    {
    }
}

namespace LEGOTracking
{
    // Placeholder so the namespace exists; tracking is in LEGO.Tracking (stubs/Sdk).
    internal static class NamespacePlaceholder
    {
    }
}

namespace Core.Utilities
{
    // Placeholder so the namespace exists; none of its utilities are used by the game.
    internal static class NamespacePlaceholder
    {
    }
}
