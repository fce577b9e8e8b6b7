using System.Collections.Generic;
using System.Linq;

namespace PropagationEngine
{
    /// <summary>
    /// All state is static, so constructing any subclass replaces the shared tables for every
    /// instance.
    /// </summary>
    public abstract class Ecosystem
    {
        /// <summary>
        /// Gets the collection of all of the entities in the ecosystem. Should be edited
        /// by the Node class, and not by the ecosystem.
        /// </summary>
        public static Dictionary<uint, Entity> entities { get; protected set; }

        /// <summary>
        /// Gets the collection of nodes in the ecosystem
        /// </summary>
        protected static Dictionary<uint, Node> nodes;

        /// <summary>
        /// Gets the collection of edges in the ecosystem
        /// </summary>
        protected static List<Edge> edges;

        /// <summary>
        /// Gets or sets the ruleset used by the ecosystem
        /// </summary>
        protected internal static Ruleset ruleset { get; set; }

        public abstract bool LoadFromXML(string filename);
        public abstract bool LoadFromBinary(string filename);

        public abstract void SaveToXML(string filename);
        public abstract void SaveToBinary(string filename);

        protected Ecosystem()
        {
            nodes = new Dictionary<uint, Node>();
            edges = new List<Edge>();
            entities = new Dictionary<uint, Entity>();
        }

        /// <summary>
        /// The order matters. Counts are reset, then all nodes queue outflow before any edge
        /// delivers. This stops a transmission from crossing more than one edge in a turn. Growth,
        /// cleanup and interaction then run per node.
        /// </summary>
        public static void Tick()
        {
            foreach (KeyValuePair<uint, Entity> entityPair in entities) //set up entities
            {
                entityPair.Value.Count = 0;
            }

            foreach (KeyValuePair<uint, Node> nodePair in nodes) //Calculate how much leaves nodes
            {
                nodePair.Value.Tick1();
            }

            foreach (Edge e in edges) //Transfer from outgoingtransfer
            {
                e.Tick();
            }

            foreach (KeyValuePair<uint, Node> nodePair in nodes) //Calculate internalSpread and transmit entities
            {
                // Tick3 for a node runs before Tick2 of nodes later in the dictionary, so
                // interactions see some nodes already grown and others not.
                nodePair.Value.Tick2();
                nodePair.Value.Tick3();
            }
        }

        /// <summary>
        /// Clears the ecosystem of all data
        /// </summary>
        public static void Reset()
        {
            // Reset drops the whole structure. Clear keeps nodes and edges and removes only their
            // contents.
            edges.Clear();
            nodes.Clear();
            entities.Clear();
        }

        /// <summary>
        /// Completely clears the balance of the ecosystem
        /// </summary>
        public static void Clear()
        {
            // The entity table is emptied. Node.Transmit re-registers entities when transmissions
            // next arrive.
            entities.Clear();

            foreach (KeyValuePair<uint, Node> pair in nodes)
            {
                pair.Value.Clear();
            }

            foreach (Edge e in edges)
            {
                e.Clear();
            }
        }

        /// <summary>
        /// Returns the Node with the specified ID. If the node doesn't exist, create it,
        /// give it an ID, and return.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Node GetNodeByID(uint id)
        {
            if (nodes.ContainsKey(id))
            {
                return nodes[id];
            }

            // The new node is not added to the dictionary, so two calls with the same unknown ID
            // return different objects.
            return new Node(id);
        }


        /// <summary>
        /// Returns a single node depending on ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Node GetNodeByIDorNULL(uint id)
        {
            if (nodes.ContainsKey(id))
            {
                return nodes[id];
            }

            // Use this when a caller must be able to tell a missing node apart from a fresh one.
            return null;
        }

        /// <summary>
        /// Retrieve the entity by ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Entity GetEntityByID(uint id)
        {
            // Throws KeyNotFoundException for an unregistered ID.
            return entities[id];
        }


        /// <summary>
        /// Gets the edges leading up to a given node.
        /// THIS FUNCTION IS ONLY EFFECTIVE BETWEEN ticks. It won't work otherwise.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static List<Edge> GetIncomingEdgesForNode(Node node)
        {
            List<Edge> returnEdges = new List<Edge>();

            // Matching is by node ID rather than by reference, so a node made by GetNodeByID with
            // an existing ID still matches. This is a linear scan over all edges.
            foreach (Edge edge in edges)
            {
                if (edge.EndNode.ID == node.ID)
                {
                    returnEdges.Add(edge);
                }
            }

            return returnEdges;
        }

        /// <summary>
        /// Gets the edges leading out of a given node. 
        /// THIS FUNCTION IS ONLY EFFECTIVE BETWEEN ticks. It won't work otherwise.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static List<Edge> GetOutgoingEdgesForNode(Node node)
        {
            List<Edge> returnEdges = new List<Edge>();

            // Matching is by node ID, as in the incoming version.
            foreach (Edge edge in edges)
            {
                if (edge.StartNode.ID == node.ID)
                {
                    returnEdges.Add(edge);
                }
            }

            return returnEdges;
        }
    }
}
