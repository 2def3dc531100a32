// The game's own namespace of puzzle helpers; AllLevels and BeamColorSwitching import it.
namespace Puzzle2dLogic
{
}
