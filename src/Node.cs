using System.Collections.Generic;
using System.Linq;

namespace PropagationEngine
{
    /// <summary>
    /// A location that holds one Transmission per entity ID. Its three tick methods are called by
    /// Ecosystem.Tick in a fixed order.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// Gets or sets the ID of the node
        /// </summary>
        public uint ID { get; set; }

        /// <summary>
        /// This is the potential magnitude of a node to store entities
        /// </summary>
        public int Magnitude { get; set; }

        /// <summary>
        /// Gets or sets the properties assigned to this node
        /// </summary>
        public Properties Properties { get; set; }

        /// <summary>
        /// Gets or sets the incoming edges
        /// </summary>
        public List<Edge> IncomingEdges { get; set; }

        /// <summary>
        /// Gets or sets the outgoing edges
        /// </summary>
        public List<Edge> OutgoingEdges { get; set; }

        /// <summary>
        /// Current collection of transmissions transmitted to this node
        /// </summary>
        public List<Transmission> TransmissionsList { get; private set; }

        public Node()
        {
            Magnitude = 0;
            TransmissionsList = new List<Transmission>();
        }

        public Node(uint id)
        {
            Magnitude = 0;
            ID = id;
            TransmissionsList = new List<Transmission>();
        }

        public Node(uint id, int magnitude)
        {
            ID = id;
            Magnitude = magnitude;
            TransmissionsList = new List<Transmission>();
        }

        /// <summary>
        /// Calculate how many entities are leaving this node, using externalSpread
        /// </summary>
        public void Tick1()
        {
            // OutgoingEdges starts as null and is only checked here. Each transmission is offered
            // to every edge, so one unit count can be copied onto several edges.
            foreach (var transmission in TransmissionsList)
            {
                if (OutgoingEdges != null)
                {
                    foreach (var edge in OutgoingEdges)
                    {
                        // The source node's own Amount is not reduced here. Any decrease has to
                        // come from the ruleset.
                        int amount = Ecosystem.ruleset.CheckExternalSpread(edge.StartNode, edge.EndNode, transmission);
                        if (amount > 0)
                        {
                            // A new Transmission is queued so that the delayed copy does not share
                            // Amount with this node's live transmission.
                            edge.Add(new Transmission(transmission.ContainedEntity, amount));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculate the amount of entities resulting from internal growth AFTER all
        /// external growth is calculated
        /// </summary>
        public void Tick2()
        {
            // This runs after edges have delivered, so arrivals from this turn are grown too.
            foreach (var transmission in TransmissionsList)
            {
                transmission.Amount += Ecosystem.ruleset.CheckInternalSpread(this, transmission);
            }


            // Cleanup runs before counting, so transmissions it removes do not add to the entity's
            // Count.
            Ecosystem.ruleset.Cleanup(this);
            foreach (var transmission in TransmissionsList)
            {
                // Count goes up by one per node that holds the entity, not by Amount. An entity
                // present in 3 nodes ends the turn with Count 3.
                transmission.ContainedEntity.Count += 1;
            }
        }

        /// <summary>
        /// Calculate how entities interact after all external and internal spread
        /// has been calculated
        /// </summary>
        public void Tick3()
        {
            Ecosystem.ruleset.EntityInteraction(this);
        }

        /// <summary>
        /// Transmit an entity from one node to the next
        /// </summary>
        /// <param name="transmission"></param>
        public void Transmit(Transmission transmission)
        {
            // Merging by entity ID keeps at most one transmission per entity in the list.
            Transmission existing = TransmissionsList.Find(item => item.ContainedEntity.ID == transmission.ContainedEntity.ID);

            if (existing != null)
            {
                existing.Amount += transmission.Amount;
            }
            else
            {
                    // The incoming object itself is stored, not a copy. The first arrival of an
                    // entity also registers it in the global entity table.
                    TransmissionsList.Add(transmission);
                    if (!Ecosystem.entities.ContainsKey(transmission.ContainedEntity.ID))
                        Ecosystem.entities.Add(transmission.ContainedEntity.ID, transmission.ContainedEntity);
            }
                
        }
        /// <summary>
        /// Clear all transmissions and entities from the nodes
        /// </summary>
        public virtual void Clear()
        {
            TransmissionsList.Clear();
        }
    }
}
