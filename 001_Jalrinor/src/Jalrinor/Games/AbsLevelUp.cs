namespace Jalrinor.Games
{
    /// <summary>
    /// A player's level and experience; the game says how much experience each level needs.
    /// </summary>
    public abstract class AbsLevelUp
    {
        private int level;
        private int exp;

        public virtual int Level
        {
            get { return level; }
            set { level = value; }
        }

        public virtual int Exp
        {
            get { return exp; }
            set { exp = value; }
        }

        /// <summary>
        /// The experience that level needs.
        /// </summary>
        public abstract int GetLevelExp(int level);

        /// <summary>
        /// The level that experience reaches.
        /// </summary>
        public abstract int GetLevel(int exp);
    }
}
