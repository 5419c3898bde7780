/*
 * Holds scene references to the battle canvas and its war layout.
 */
using UnityEngine;

public class BattleController : MonoBehaviour {

	public Canvas battleCanvas;
	public WarLayout warLayout;
}
