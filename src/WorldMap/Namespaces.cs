// Namespaces that the story scripts import and that hold nothing they use.
namespace Braveland.Battle
{
}

namespace Braveland.Book2
{
}

namespace Braveland.Tiles
{
}

namespace Braveland.Quests.Tasks
{
}
