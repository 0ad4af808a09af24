// Stand-in for the Lexic name generator (Lexic.NameGenerator): builds random names from syllables.
// Written from the game's callers (the name generator demo).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Lexic
{
    public class NameGenerator : MonoBehaviour
    {
        public List<string> beginnings = new List<string> { "Al", "Bran", "Cor", "Dra", "El", "Fen", "Gar", "Hal", "Is", "Jor", "Kael", "Lor", "Mor", "Nor", "Or", "Ren", "Sar", "Thal", "Ul", "Vor" };
        public List<string> middles = new List<string> { "a", "e", "i", "o", "an", "en", "ar", "or", "il", "us" };
        public List<string> endings = new List<string> { "d", "n", "th", "ric", "win", "mar", "dor", "las", "ra", "wen" };

        private System.Random rng;

        public string GetNextRandomName()
        {
            if (rng == null) rng = new System.Random(Random.Range(0, int.MaxValue));
            var sb = new StringBuilder(beginnings[rng.Next(beginnings.Count)]);
            if (rng.Next(2) == 1) sb.Append(middles[rng.Next(middles.Count)]);
            sb.Append(endings[rng.Next(endings.Count)]);
            return sb.ToString();
        }
    }
}
