using System;
using System.Collections.Generic;

namespace PropagationEngine.Tests
{
    /// <summary>
    /// Plain arithmetic rules: every transmission sends Sent units along each outgoing edge and
    /// grows by Growth; Cleanup removes what has nothing left. Growth and interaction are logged
    /// in the order they run.
    /// </summary>
    public class TestRuleset : Ruleset
    {
        public int Sent;
        public int Growth;
        public List<string> Log = new List<string>();

        public override int CheckExternalSpread(Node sourceNode, Node destinationNode, Transmission transmission)
        {
            return Sent;
        }

        public override int CheckInternalSpread(Node node, Transmission transmission)
        {
            Log.Add("grow " + node.ID);
            return Growth;
        }

        public override void Cleanup(Node node)
        {
            node.TransmissionsList.RemoveAll(item => item.Amount <= 0);
        }

        public override void EntityInteraction(Node node)
        {
            Log.Add("interact " + node.ID);
        }
    }

    /// <summary>
    /// A host's ecosystem built in code: nodes and edges are added one by one, and each node's
    /// edges are set from the ecosystem's own lookups.
    /// </summary>
    public class TestEcosystem : Ecosystem
    {
        public TestEcosystem(Ruleset rules)
        {
            ruleset = rules;
        }

        public Node AddNode(uint id)
        {
            Node node = new Node(id);
            nodes.Add(id, node);
            return node;
        }

        public Edge Connect(uint start, uint end, int length)
        {
            Edge edge = new Edge(length, nodes[start], nodes[end]);
            edges.Add(edge);

            foreach (Node node in nodes.Values)
            {
                node.OutgoingEdges = GetOutgoingEdgesForNode(node);
                node.IncomingEdges = GetIncomingEdgesForNode(node);
            }

            return edge;
        }

        public override bool LoadFromXML(string filename)
        {
            throw new NotSupportedException();
        }

        public override bool LoadFromBinary(string filename)
        {
            throw new NotSupportedException();
        }

        public override void SaveToXML(string filename)
        {
            throw new NotSupportedException();
        }

        public override void SaveToBinary(string filename)
        {
            throw new NotSupportedException();
        }
    }
}
