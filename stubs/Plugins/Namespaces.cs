// Stand-in of outside libraries' namespaces that the game's files import but take nothing from:
// one empty declaration each, so that the imports resolve.
namespace Rennelia.Framework
{
}

namespace NorroRia
{
}

namespace SGame.Base
{
}

namespace LevelState
{
}

namespace EZFramework
{
}

namespace DragonBones
{
}
