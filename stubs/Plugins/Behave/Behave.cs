// Stand-in for the Behave behaviour-tree runtime (Behave.Runtime): a tree ticks its root for an agent; the trees themselves come from the game's generated library.
using System;

namespace Behave.Runtime
{
    public enum BehaveResult { Running, Success, Failure }

    /// <summary>What a tree calls back on the object it runs for.</summary>
    public interface IAgent
    {
        /// <summary>Ticks the action ActiveID names when no handler of its own was bound.</summary>
        BehaveResult Tick(Tree sender);

        void Reset(Tree sender);
    }

    public class Tree
    {
        readonly IAgent m_Agent;
        readonly Func<Tree, BehaveResult> m_Root;

        /// <param name="root">The tree's root node: ticks its children, setting ActiveID to the node being ticked.</param>
        public Tree(IAgent agent, Func<Tree, BehaveResult> root)
        {
            m_Agent = agent;
            m_Root = root;
        }

        /// <summary>The ID of the node being ticked.</summary>
        public int ActiveID { get; set; }

        public BehaveResult Tick() { return m_Root(this); }

        public void Reset() { m_Agent.Reset(this); }
    }
}
