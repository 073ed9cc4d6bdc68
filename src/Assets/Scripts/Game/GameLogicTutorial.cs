/*
 * Elimination rules reused for tutorial mode, with no overrides added.
 */
using UnityEngine;

namespace Game
{
	public class GameLogicTutorial : GameLogicElimination
	{

	}
}
