using System.Linq;

namespace PropagationEngine
{
    /// <summary>
    /// Ecosystem holds the single active ruleset in a static property, so every node in every
    /// ecosystem uses the same rules. Node calls its four methods in a fixed order each turn.
    /// </summary>
    public abstract class Ruleset
    {
        /// <summary>
        /// Determines how an entity moves between nodes
        /// </summary>
        /// <param name="sourceNode"></param>
        /// <param name="destinationNode"></param>
        /// <param name="transmission"></param>
        /// <returns></returns>
        public abstract int CheckExternalSpread(Node sourceNode, Node destinationNode, Transmission transmission);

        /// <summary>
        /// Determines how an entity breeds or otherwise spontaneously generates from other entities
        /// </summary>
        /// <param name="node"></param>
        /// <param name="transmission"></param>
        /// <returns></returns>
        public abstract int CheckInternalSpread(Node node, Transmission transmission);

        /// <summary>
        /// Removes unwanted entities after calculation
        /// </summary>
        /// <param name="node"></param>
        public abstract void Cleanup(Node node);

        /// <summary>
        /// Determines how two different types of entities relate to eachother
        /// For example, the bunny would eat the grass.
        /// </summary>
        /// <param name="node"></param>
        public abstract void EntityInteraction(Node node);
    }
}
