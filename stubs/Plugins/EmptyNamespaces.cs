// Stand-ins for plug-in namespaces that src/ only imports (Facebook SDK, LitJson, a singleton asset's sample): plain,
// one internal placeholder class each, as nothing from them is used.
namespace Facebook.Unity
{
    internal class Placeholder
    {
    }
}

namespace LitJson
{
    internal class Placeholder
    {
    }
}

namespace Singleton.Example
{
    internal class Placeholder
    {
    }
}
