/*
 * Exercises the static Ecosystem through a TestEcosystem host and the TestRuleset's settable Sent
 * and Growth, checking spreading, merging, lookups, clearing and the counts kept per entity. Tests
 * build nodes and edges, seed them with Transmit, set the rules, then call Ecosystem.Tick and read
 * amounts back. Parallel runs are off because every test works on the same static state.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PropagationEngine.Tests
{
    /// <summary>
    /// Ecosystem's state is static: each test starts from the new ecosystem that its constructor
    /// makes.
    /// </summary>
    public class EcosystemTests
    {
        private readonly TestRuleset rules = new TestRuleset();
        private readonly TestEcosystem ecosystem;
        private readonly Entity bunny = new Entity(7, 1, 1);

        public EcosystemTests()
        {
            ecosystem = new TestEcosystem(rules);
        }

        /// <summary>
        /// Reads only the first transmission, so it suits tests that hold one entity; a node
        /// holding nothing reads as 0.
        /// </summary>
        private static int AmountAt(uint nodeID)
        {
            List<Transmission> held = Ecosystem.GetNodeByID(nodeID).TransmissionsList;
            return held.Count == 0 ? 0 : held[0].Amount;
        }

        /// <summary>
        /// Seeds node 1 with 4 bunnies before the edge exists; Connect then refreshes every node's
        /// edge lists.
        /// </summary>
        private Node SeedAndConnect(int length)
        {
            Node start = ecosystem.AddNode(1);
            start.Transmit(new Transmission(bunny, 4));
            ecosystem.AddNode(2);
            ecosystem.Connect(1, 2, length);
            return start;
        }

        [Fact]
        public void TickSendsAlongTheEdgeAndGrowsAtBothEnds()
        {
            SeedAndConnect(1);
            rules.Sent = 2;
            rules.Growth = 3;

            // Node 1 keeps its 4 (this rule does not subtract what it sends) and grows to 7, while
            // node 2 receives 2 over the length-1 edge and grows to 5 in the same tick, so two
            // nodes hold the bunny.
            Ecosystem.Tick();

            Assert.Equal(7, AmountAt(1));
            Assert.Equal(5, AmountAt(2));
            Assert.Equal(2, bunny.Count);
            Assert.Equal(2, bunny.MaxCount);
        }

        [Fact]
        public void TransmitMergesByEntityAndRegistersANewEntity()
        {
            Node node = ecosystem.AddNode(1);

            node.Transmit(new Transmission(bunny, 2));
            // A separate Entity object with the same ID still merges into the one transmission,
            // and the first object stays registered.
            node.Transmit(new Transmission(new Entity(7, 1, 1), 3));

            Assert.Single(node.TransmissionsList);
            Assert.Equal(5, node.TransmissionsList[0].Amount);
            Assert.Single(Ecosystem.entities);
            Assert.Same(bunny, Ecosystem.GetEntityByID(7));
        }

        [Fact]
        public void LookupsGiveStoredNodesAndFailOnUnknownIDs()
        {
            Node stored = ecosystem.AddNode(1);

            Assert.Same(stored, Ecosystem.GetNodeByID(1));
            // An unknown ID gives a new, unstored node on each call, unlike the null and the
            // exception below.
            Node fresh = Ecosystem.GetNodeByID(9);
            Assert.Equal(9u, fresh.ID);
            Assert.NotSame(fresh, Ecosystem.GetNodeByID(9));
            Assert.Null(Ecosystem.GetNodeByIDorNULL(9));
            Assert.Throws<KeyNotFoundException>(() => Ecosystem.GetEntityByID(9));
        }

        [Fact]
        public void EdgesOfANodeAreFoundByID()
        {
            ecosystem.AddNode(1);
            ecosystem.AddNode(2);
            ecosystem.AddNode(3);
            Edge first = ecosystem.Connect(1, 2, 1);
            Edge second = ecosystem.Connect(3, 2, 1);

            // Plain new nodes match by ID alone, and incoming edges come back in the order Connect
            // added them.
            Assert.Equal(new[] { first, second }, Ecosystem.GetIncomingEdgesForNode(new Node(2)));
            Assert.Equal(new[] { first }, Ecosystem.GetOutgoingEdgesForNode(new Node(1)));
            Assert.Empty(Ecosystem.GetOutgoingEdgesForNode(new Node(2)));
            Assert.Empty(Ecosystem.GetIncomingEdgesForNode(new Node(1)));
        }

        [Fact]
        public void ClearEmptiesContentsAndKeepsTheGraph()
        {
            Node start = SeedAndConnect(2);
            rules.Sent = 1;
            Ecosystem.Tick();

            Ecosystem.Clear();

            Assert.Empty(start.TransmissionsList);
            Assert.Empty(Ecosystem.entities);
            Assert.Same(start, Ecosystem.GetNodeByIDorNULL(1));
            Assert.Single(Ecosystem.GetOutgoingEdgesForNode(start));
            // The length-2 edge would deliver on this tick, so 0 here shows Clear also dropped
            // what was still on the edge.
            Ecosystem.Tick();
            Assert.Equal(0, AmountAt(2));
        }

        [Fact]
        public void ResetDropsNodesEdgesAndEntities()
        {
            Node start = SeedAndConnect(1);

            Ecosystem.Reset();

            Assert.Null(Ecosystem.GetNodeByIDorNULL(1));
            Assert.Empty(Ecosystem.GetOutgoingEdgesForNode(start));
            Assert.Empty(Ecosystem.entities);
        }

        [Fact]
        public void EdgeDeliversOnItsLengthTurnAndArrivalsCrossOneEdgeATurn()
        {
            ecosystem.AddNode(1).Transmit(new Transmission(bunny, 1));
            ecosystem.AddNode(2);
            ecosystem.AddNode(3);
            ecosystem.AddNode(4);
            ecosystem.Connect(1, 2, 3);
            ecosystem.Connect(1, 3, 1);
            ecosystem.Connect(3, 4, 1);
            rules.Sent = 1;

            // Node 3 is reached on tick 1 but forwards to node 4 only on tick 2, and the length-3
            // edge delivers on tick 3.
            Ecosystem.Tick();
            Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { AmountAt(1), AmountAt(2), AmountAt(3), AmountAt(4) });

            Ecosystem.Tick();
            Assert.Equal(0, AmountAt(2));
            Assert.Equal(1, AmountAt(4));

            Ecosystem.Tick();
            Assert.Equal(1, AmountAt(2));
        }

        [Fact]
        public void CountIsNodesHoldingTheEntityAfterCleanupAndMaxCountKeepsThePeak()
        {
            ecosystem.AddNode(1).Transmit(new Transmission(bunny, 2));
            ecosystem.AddNode(2).Transmit(new Transmission(bunny, 5));
            rules.Growth = -1;

            // Growth of -1 takes 2 and 5 to 1 and 4, then to 0 and 3; Cleanup removes node 1's
            // empty transmission, so Count falls to 1 while MaxCount stays 2.
            Ecosystem.Tick();
            Assert.Equal(2, bunny.Count);

            Ecosystem.Tick();
            Assert.Empty(Ecosystem.GetNodeByID(1).TransmissionsList);
            Assert.Equal(1, bunny.Count);
            Assert.Equal(2, bunny.MaxCount);
        }

        [Fact]
        public void InteractionRunsOnceForEachNodeAfterItsGrowth()
        {
            ecosystem.AddNode(1).Transmit(new Transmission(bunny, 1));
            ecosystem.AddNode(2).Transmit(new Transmission(bunny, 1));

            Ecosystem.Tick();

            // Each node finishes growth and interaction before the next node starts, in ID order.
            Assert.Equal(new[] { "grow 1", "interact 1", "grow 2", "interact 2" }, rules.Log);
        }
    }
}
