namespace PropagationEngine
{
    /// <summary>
    /// An entity paired with a unit count. Node.Transmit changes Amount in place when merging.
    /// </summary>
    public class Transmission
    {
        /// <summary>
        /// Gets the entity carried in the transmission
        /// </summary>
        public Entity ContainedEntity { get; private set; }

        /// <summary>
        /// Gets or sets the amount of units transferred
        /// </summary>
        public int Amount { get; set; }

        public Transmission(Entity entity, int amount)
        {
            ContainedEntity = entity;
            Amount = amount;
        }
    }
}
