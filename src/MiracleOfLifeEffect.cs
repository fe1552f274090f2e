/*
 * Adds no members of its own; everything comes from ModifierEffect.
 */
using UnityEngine;
using Misc.Singletons;

public class MiracleOfLifeEffect : ModifierEffect {
	
}
