// Stand-in for Microsoft.Xna.Framework.GamerServices, XNA's Xbox LIVE sign-in services,
// which MonoGame does not have: the namespace, empty, so that the using lines compile.
namespace Microsoft.Xna.Framework.GamerServices
{
}
