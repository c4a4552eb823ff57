// Stand-ins for two namespaces of an essentials interfaces package that the app names in using
// directives only; each holds one placeholder type whose name no app type uses.
namespace Essential.Interfaces
{
    static class EssentialInterfacesNamespacePlaceholder
    {
    }
}

namespace Essential.Interfaces.Enums
{
    static class EssentialInterfacesEnumsNamespacePlaceholder
    {
    }
}
