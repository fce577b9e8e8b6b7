using System.Collections.Generic;

namespace PropagationEngine
{
    /// <summary>
    /// Dataclass to store the transmission that has been in transit for a given number of ticks
    /// </summary>
    sealed class QueuedTransmission
    {
        internal QueuedTransmission(Transmission transmission, int length)
        {
            this.transmission = transmission;
            this.ticksTillTransmission = length;
        }
        internal int ticksTillTransmission; //decrement every turn. transmit when <= 0
        internal Transmission transmission;
    }

    /// <summary>
    /// A one-way link that holds transmissions for Length turns before handing them to EndNode.
    /// </summary>
    public class Edge
    {
        public Node StartNode { get; private set; }
        public Node EndNode { get; private set; }

        /// <summary>
        /// The length of the edge in turns
        /// </summary>
        public int Length { get; private set; }

        /// <summary>
        /// The queue of transmissions that are in transit to the EndNode
        /// </summary>
        private List<QueuedTransmission> queue;

        public Edge(int length, Node startNode, Node endNode)
        {
            Length = length;
            StartNode = startNode;
            EndNode = endNode;

            queue = new List<QueuedTransmission>();
        }

        /// <summary>
        /// Run over every queued transmission, decrementing its TTL by one
        /// Then, if the TTL is 0 or less, transmit it to the end node.
        /// </summary>
        public void Tick()
        {
            //Decrement queued transmission count
            foreach (QueuedTransmission qt in queue)
            {
                // Decrementing happens before the ready check. Length 1 delivers on the next edge
                // tick, and Length 0 or below also delivers on the next tick.
                qt.ticksTillTransmission--;
            }

            //Take out all the ready ones
            List<QueuedTransmission> readyQueue = queue.FindAll(item => item.ticksTillTransmission <= 0);

            //Transmit
            foreach (QueuedTransmission qt in readyQueue)
            {
                // Delivery merges into the end node by entity ID, so several ready items for the
                // same entity add up there.
                EndNode.Transmit(qt.transmission);
            }

            //Remove finished transmissions
            queue.RemoveAll(item => item.ticksTillTransmission <= 0);
        }

        /// <summary>
        /// Add a transmission to the queue
        /// </summary>
        /// <param name="incomingTransmission"></param>
        public void Add(Transmission incomingTransmission)
        {
            // The delay is taken from Length when the item is queued, so a later change to Length
            // does not affect items already in transit.
            queue.Add(new QueuedTransmission(incomingTransmission, Length));
        }

        /// <summary>
        /// Drops everything in transit without delivering it.
        /// </summary>
        public virtual void Clear() { 
            queue.Clear(); 
        }
    }
}
