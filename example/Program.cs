using System;
using System.Collections.Generic;
using System.Linq;
using PropagationEngine;

namespace Example
{
    /// <summary>
    /// The bunny eats the grass: bunnies travel and breed, grass stays put and grows up to the
    /// node's Magnitude, and the bunnies in a node eat its grass.
    /// </summary>
    public class BunnyRuleset : Ruleset
    {
        public const int GrassType = 0;
        public const int BunnyType = 1;

        /// <summary>
        /// Bunnies send half of their amount along the edge and that half leaves the source.
        /// Grass does not move.
        /// </summary>
        public override int CheckExternalSpread(Node sourceNode, Node destinationNode, Transmission transmission)
        {
            if (transmission.ContainedEntity.Type != BunnyType)
            {
                return 0;
            }

            int leaving = transmission.Amount / 2;
            transmission.Amount -= leaving;
            return leaving;
        }

        /// <summary>
        /// Bunnies double; grass doubles too, but never beyond the node's Magnitude.
        /// </summary>
        public override int CheckInternalSpread(Node node, Transmission transmission)
        {
            if (transmission.ContainedEntity.Type == BunnyType)
            {
                return transmission.Amount;
            }

            return Math.Min(transmission.Amount, node.Magnitude - transmission.Amount);
        }

        /// <summary>
        /// Removes the transmissions that have nothing left in them.
        /// </summary>
        public override void Cleanup(Node node)
        {
            node.TransmissionsList.RemoveAll(item => item.Amount <= 0);
        }

        /// <summary>
        /// Each bunny eats one unit of the node's grass.
        /// </summary>
        public override void EntityInteraction(Node node)
        {
            Transmission bunnies = node.TransmissionsList.Find(item => item.ContainedEntity.Type == BunnyType);
            Transmission grass = node.TransmissionsList.Find(item => item.ContainedEntity.Type == GrassType);

            if (bunnies != null && grass != null)
            {
                grass.Amount = Math.Max(0, grass.Amount - bunnies.Amount);
            }
        }
    }

    /// <summary>
    /// A meadow of three nodes built in code: node 1 reaches node 2 in 2 turns and node 3 in 4.
    /// </summary>
    public class Meadow : Ecosystem
    {
        public Meadow()
        {
            ruleset = new BunnyRuleset();

            nodes.Add(1, new Node(1, 10));
            nodes.Add(2, new Node(2, 20));
            nodes.Add(3, new Node(3, 40));

            edges.Add(new Edge(2, nodes[1], nodes[2]));
            edges.Add(new Edge(4, nodes[1], nodes[3]));

            foreach (Node node in nodes.Values)
            {
                node.OutgoingEdges = GetOutgoingEdgesForNode(node);
                node.IncomingEdges = GetIncomingEdgesForNode(node);
            }
        }

        /// <summary>
        /// The meadow has no file format of its own.
        /// </summary>
        public override bool LoadFromXML(string filename)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The meadow has no file format of its own.
        /// </summary>
        public override bool LoadFromBinary(string filename)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The meadow has no file format of its own.
        /// </summary>
        public override void SaveToXML(string filename)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The meadow has no file format of its own.
        /// </summary>
        public override void SaveToBinary(string filename)
        {
            throw new NotSupportedException();
        }
    }

    public static class Program
    {
        private static readonly uint[] NodeIDs = { 1, 2, 3 };
        private static readonly string[] Names = { "grass", "bunny" };

        public static void Main()
        {
            new Meadow();
            Entity grass = new Entity(1, 1, BunnyRuleset.GrassType);
            Entity bunny = new Entity(2, 5, BunnyRuleset.BunnyType);

            foreach (uint id in NodeIDs)
            {
                Ecosystem.GetNodeByID(id).Transmit(new Transmission(grass, 5));
            }
            Ecosystem.GetNodeByID(1).Transmit(new Transmission(bunny, 8));

            for (int turn = 1; turn <= 6; turn++)
            {
                Ecosystem.Tick();
                Console.WriteLine("Turn " + turn + ":");
                PrintNodes();
                foreach (Entity entity in new[] { grass, bunny })
                {
                    Entity found = Ecosystem.GetEntityByID(entity.ID);
                    Console.WriteLine("  " + Names[found.Type] + ": Count " + found.Count + ", MaxCount " + found.MaxCount);
                }
            }

            Ecosystem.Clear();
            Console.WriteLine("After Clear:");
            PrintNodes();
            Console.WriteLine("  entities: " + Ecosystem.entities.Count);
        }

        private static void PrintNodes()
        {
            foreach (uint id in NodeIDs)
            {
                Node node = Ecosystem.GetNodeByID(id);
                IEnumerable<string> amounts = node.TransmissionsList.Select(item => Names[item.ContainedEntity.Type] + " " + item.Amount);
                Console.WriteLine("  node " + id + " (Magnitude " + node.Magnitude + "): " + string.Join(", ", amounts));
            }
        }
    }
}
