/*
 * Keeps the generated track as a tree whose root is the piece the player is in. Each node has a
 * child slot per connection point. MaintainDepth fills empty slots through ThingMover for a few
 * levels ahead, choosing forced straight, free choice or forced turn from a straight count carried
 * down each branch. SectionDeactivate moves the root to the entered piece, deactivates every piece
 * outside its subtree, then refills. The second constructor instead builds a fixed single-file
 * chain.
 */
using UnityEngine;

public class SectionTree 
{
    /// <summary>
    /// No spawns with the straight flag set, Yes lets ThingMover choose, Must spawns a turn piece.
    /// </summary>
    public enum CanTurnsSpawnResult
    {
        No,
        Yes,
        Must
    }

    private class SectionTreeNode
    {
        public Section data;
        public SectionTreeNode[] children;

        public SectionTreeNode(Section data)
        {
            this.data = data;
            // Slot i belongs to connectionPoints[i] and stays null until filled.
            children = new SectionTreeNode[data.connectionPoints.Length];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = null;
            }
        }

        /// <summary>
        /// Resizes the slots to the given sections, not to the connector count.
        /// </summary>
        public void SetChildren(Section[] newChildren)
        {
            children = new SectionTreeNode[newChildren.Length];
            for (int i = 0; i < newChildren.Length; i++)
            {
                children[i] = new SectionTreeNode(newChildren[i]);
            }
        }

        /// <summary>
        /// Deactivates this piece and, recursively, every descendant, unlinking each one. Recursion
        /// stops at nodeToStopAt, so that node and its whole subtree stay active.
        /// </summary>
        public void ClearToNode(SectionTreeNode nodeToStopAt)
        {
            if (this == nodeToStopAt)
            {
                return;
            }
            data.gameObject.SetActive(false);
            for (int i = 0; i < children.Length; i++)
            {
                if (children[i] != null)
                {
                    children[i].ClearToNode(nodeToStopAt);
                    children[i] = null;
                }
            }
        }
    }

    private SectionTreeNode root;
    private int sectionsBeforeRoot;
    private ThingMover thingMover;
    private bool doNotMaintainDepth;

    /// <summary>
    /// Depth counting starts at 1 for the root, and nodes at depths 1 to 3 get children. With only
    /// straights, that means three pieces ahead of the root.
    /// </summary>
    private int maintainedDepth = 3;

    /// <summary>
    /// With fewer straights than min, only straights spawn. At max or more, a turn is forced. In
    /// between, either may spawn.
    /// </summary>
    private int minTurnThreshold = 1;
    private int maxTurnThreshold = 2;

    public SectionTree(Section firstSection, ThingMover thingMover, int minTurnThreshold = 1, int maxTurnThreshold = 2)
    {
        this.thingMover = thingMover;
        this.minTurnThreshold = minTurnThreshold;
        this.maxTurnThreshold = maxTurnThreshold;

        root = new SectionTreeNode(firstSection);
        MaintainDepth();
    }


    /// <summary>
    /// Links firstSection, then otherSections in order, then lastSection, each in slot 0. Every
    /// piece but the last needs at least one connector. Depth is not filled here.
    /// </summary>
    public SectionTree(ThingMover thingMover, Section firstSection, Section lastSection, Section[] otherSections, bool doNotMaintainDepth)
    {
        this.thingMover = thingMover;
        this.doNotMaintainDepth = doNotMaintainDepth;
        root = new SectionTreeNode(firstSection);
        SectionTreeNode iterator = root;
        for (int i = 0; i < otherSections.Length; i++)
        {
            iterator.children[0] = new SectionTreeNode(otherSections[i]);
            iterator = iterator.children[0];
        }
        iterator.children[0] = new SectionTreeNode(lastSection);
    }

    /// <summary>
    /// If the section is not in the tree, nothing changes.
    /// </summary>
    public void SectionDeactivate(Section movedToSection)
    {
        SectionTreeNode nodeToMoveTo = FindNodeForSection(movedToSection, root);
        if (nodeToMoveTo != null)
        {
            root.ClearToNode(nodeToMoveTo);
            root = nodeToMoveTo;
            MaintainDepth();
        }
    }

    public Section GetRootSection()
    {
        if (root != null)
        {
            return root.data;
        }
        else
        {
            return null;
        }
    }

    private void MaintainDepth()
    {
        if (doNotMaintainDepth)
        {
            return;
        }
        AddSectionsUntilDepth(maintainedDepth, 1, root);
        LogTree(root, 0);
    }

    private void AddSectionsUntilDepth(int targetDepth, int currentDepth, SectionTreeNode n)
    {
        if (currentDepth > targetDepth || n == null)
        {
            return;
        }
        // Transition pieces get no children, so generation stops at them.
        if (n.data.isTransition)
        {
            return;
        }
        for (int i = 0; i < n.data.connectionPoints.Length; i++)
        {
            if (n.children[i] == null)
            {
                // The decision uses the parent's straight count, not the child's.
                CanTurnsSpawnResult canSpawnRes = CanTurnBeSpawned(n.data.GetSectionsSinceTurn());
                Section spawnedSection;
                switch(canSpawnRes)
                {
                    case CanTurnsSpawnResult.No:
                    default:
                        // Passes true as the last argument and logs the object's name as a warning
                        // if the returned piece is not Straight.
                        spawnedSection = thingMover.SpawnSection(n.data.connectionPoints[i], null, true);
                        if (spawnedSection.sectionType != Section.SectionType.Straight)
                        {
                            Debug.LogWarning(spawnedSection.gameObject.name);
                        }
                        break;

                    case CanTurnsSpawnResult.Yes:
                        spawnedSection = thingMover.SpawnSection(n.data.connectionPoints[i], null, false);
                        break;
                    case CanTurnsSpawnResult.Must:
                        spawnedSection = thingMover.SpawnTurnSection(n.data.connectionPoints[i], null);
                        break;
                }
            
                n.children[i] = new SectionTreeNode(spawnedSection);

                // A non-straight piece restarts the count at 0, and a straight one continues at
                // parent + 1. With min 1 and max 2: count 0 gives No, a straight at 1; count 1
                // gives Yes, a straight at 2; count 2 gives Must, a turn at 0.
                if (spawnedSection.sectionType != Section.SectionType.Straight)
                {
                    spawnedSection.SetSectionsSinceTurn(0);
                    
                }
                else
                {
                    spawnedSection.SetSectionsSinceTurn(n.data.GetSectionsSinceTurn()+1);
                }


            }
            // Also recurses into slots that were already filled, so after the root moves, only the
            // branch tips get extended.
            AddSectionsUntilDepth(targetDepth, currentDepth + 1, n.children[i]);
        }


    }

    /// <summary>
    /// Depth-first search that returns the first node holding targetSection, or null when absent.
    /// </summary>
    private SectionTreeNode FindNodeForSection(Section targetSection, SectionTreeNode node)
    {
        if (node == null)
        {
            return null;
        }
        if (node.data == targetSection)
        {
            return node;
        }
        if (node.children.Length > 0)
        {
            for (int i = 0; i < node.children.Length; i++)
            {
                SectionTreeNode res = null;
                res = FindNodeForSection(targetSection, node.children[i]);
                if (res != null)
                {
                    return res;
                }
            }
        }
        return null;
    }

    private SectionTreeNode FindNodeParent(Section targetSection, SectionTreeNode n)
    {
        if (n.data == targetSection)
        {
            return null;
        }
        if (n.children.Length > 0)
        {
            for (int i = 0; i < n.children.Length; i++)
            {
                if (n.children[i].data == targetSection)
                {
                    return n;
                }
            }
            for (int i = 0; i < n.children.Length; i++)
            {
                FindNodeParent(targetSection, n.children[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// For example, with min 1 and max 2: 0 gives No, 1 gives Yes, and 2 or more gives Must.
    /// </summary>
    private CanTurnsSpawnResult CanTurnBeSpawned(int sectionsSinceLastTurn)
    {
        if (sectionsSinceLastTurn < minTurnThreshold)
        {
            return CanTurnsSpawnResult.No;
        }
        else if (sectionsSinceLastTurn >= maxTurnThreshold)
        {
            return CanTurnsSpawnResult.Must;
        }
        else
        {
            return CanTurnsSpawnResult.Yes; 
        }
    }

    private void LogTree(SectionTreeNode n, int depth)
    {
        if (n != null)
        {
            for (int i = 0; i < n.children.Length; i++)
            {
                LogTree(n.children[i], depth+1);
            }
        }
    }

    
}
