/*
 * Subclass of ModifierEffect that adds no members or behaviour of its own.
 */
using UnityEngine;

public class TheSafeEffect : ModifierEffect
{
    
}
