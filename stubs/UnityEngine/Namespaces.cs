// Stand-in for the Unity engine: namespaces that the app's files import but use nothing from.
namespace UnityEngine.Networking
{
    internal static class NetworkingNamespace
    {
    }
}

namespace UnityEngine.Assertions
{
    internal static class AssertionsNamespace
    {
    }
}
