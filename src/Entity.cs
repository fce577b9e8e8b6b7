using System;

namespace PropagationEngine
{
    /// <summary>
    /// MaxCount only ever rises. It survives the per-turn reset of Count to 0.
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Gets the ID of the Entity
        /// </summary>
        public uint ID { get; private set; }

        /// <summary>
        /// Gets the strength of the entity
        /// </summary>
        public int Power { get; private set; }

        /// <summary>
        /// Gets the type of the entity
        /// </summary>
        public int Type { get; private set; }

        /// <summary>
        /// Gets the most entities of this entity that have been transmitted in a node simultaneously
        /// </summary>
        public int MaxCount { get; private set; }

        private int count;

        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
                // This is a peak check on every assignment. Resetting Count to 0 leaves MaxCount
                // unchanged.
                if (count > MaxCount) MaxCount = count;
            }
        }

        public Entity(uint id, int power, int type)
        {
            ID = id;
            Power = power;
            Type = type;

            MaxCount = 0;
            count = 0;
        }
    }
}
