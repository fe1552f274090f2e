/*
 * Asset holding one monkey tier's sprite, order, income, tap-reward table, special flag and name,
 * read by MonkeyBehaviour.Init.
 */
using UnityEngine;

namespace InGame.Monkey
{
    [CreateAssetMenu(fileName = "DefaultMonkey", menuName = "Monkeys", order = 1)]
    public class MonkeySO : ScriptableObject
    {
        public Sprite sprite;
        public int order;
        public double coinsPerSecond;
        public Vector2[] coinTapProb;
        public bool special;
        public string monkeyName;
    }
}
