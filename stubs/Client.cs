/*
 * Stand-in for the attached game client, a host program that can't be had here: it holds the
 * character's HP in memory instead of reading it from the game.
 */
namespace AT_Tool.Core
{
    public class Client
    {
        public int Hp { get; set; } = 100;

        public bool IsHpBelow(int value) => Hp < value;
    }
}
