/*
 * Builds a research dependency graph from the game database, with one node per project except
 * hidden ones and those that require themselves. Each node is linked both ways to the projects it
 * requires. Each node then gets a progress tier, either the tier stored in the database or one
 * more than the highest tier among its prerequisites. The node list is sorted by tier, and
 * HighestProgressTier records the maximum.
 */
using System.Collections.Generic;
using System.Linq;
using GalroLio.Assets;
using UnityEngine;

namespace GalroLio.GUI
{
    public class ResearchTreeModel
    {
        //***********************************************************
        public enum ProgressTierType
        {
            FromDB,                        // read Tier col from DB.
            FromNumOfPredecessors          // determine based on the number as well as tiers of prior nodes
        }

        //***********************************************************
        public List<ResearchProjectNode> Nodes = new List<ResearchProjectNode>();
        public int HighestProgressTier;
        public ProgressTierType TierType { get; private set; }
        public ResearchTreeModel(GameDB gameDB, ProgressTierType tierType, engineflats.HiddenResearchState hiddenResearch)
        {
            this.TierType = tierType;
                        
            // Create nodes for all projects
            foreach (ResearchProject project in gameDB.ResearchProjects.Values)
            {
                bool skip = false;
                // Linear scan of the hidden IDs for each project.
                for (int n = 0; n < hiddenResearch.HiddenResearchProjectsLength; ++n)
                {
                    if (hiddenResearch.HiddenResearchProjects(n) == project.ID)
                    {
                        skip = true;
                        break;
                    }
                }
                
                if (skip)
                {
                    continue;
                }
                
                // Validate whether this project requires itself.
                if (project.RequiresItself)
                {
                    Debug.LogError(string.Format("Research project with id={0} requires itself: skipping!", project.ID));
                    continue;
                }

                Nodes.Add(new ResearchProjectNode(project));
            }

            // Setup node connections
            for (int i = 0; i < Nodes.Count; i++)
            {
                // Every node must exist before linking, because a requirement is looked up only
                // among created nodes; requirements on hidden or skipped projects are dropped.
                this.SetupNodeConnections(Nodes[i]);
            }

            // Determine node progress tiers
            for (int i = 0; i < Nodes.Count; i++)
            {
                int progressTier = 0;

                if (tierType == ProgressTierType.FromNumOfPredecessors)
                {
                    progressTier = Nodes[i].DetermineProgressTier();
                }
                else if (tierType == ProgressTierType.FromDB)
                {
                    progressTier = Nodes[i].Project.Tier;
                }

                // HighestProgressTier starts at 0, so an empty tree or one where every node is
                // tier 0 leaves it at 0.
                if (progressTier > HighestProgressTier)
                {
                    HighestProgressTier = progressTier;
                }
            }

            // Sort the Nodes List by progress tier
            Nodes = Nodes.OrderBy(node => node.GetProgressTier(tierType)).ToList();
        }

        /// <summary>
        /// Each matched requirement is recorded on both ends, so the graph can be walked both
        /// forward and backward.
        /// </summary>
        public void SetupNodeConnections(ResearchProjectNode node)
        {
            for (int i = 0; i < node.Project.RequiredProjects.Length; ++i)
            {
                ResearchProjectNode requiredNode = FindNodeWithProjectID(node.Project.RequiredProjects[i].ID);

                if (requiredNode != null)
                {
                    node.PreviousNodes.Add(requiredNode);
                    requiredNode.SuccessiveNodes.Add(node);
                }
            }
        }

        private ResearchProjectNode FindNodeWithProjectID(uint id)
        {
            for (int i = 0; i < this.Nodes.Count; i++)
            {
                if (this.Nodes[i].Project.ID == id)
                {
                    return this.Nodes[i];
                }
            }

            return null;
        }
    }

    public class ResearchProjectNode
    {
        public ResearchProject Project;
        public List<ResearchProjectNode> PreviousNodes = new List<ResearchProjectNode>();
        public List<ResearchProjectNode> SuccessiveNodes = new List<ResearchProjectNode>();
        /// <summary>
        /// The tier is -1 until it is computed; after that the cached value is returned whatever
        /// tier type is asked for later.
        /// </summary>
        private int _progressTier;

        public ResearchProjectNode(ResearchProject project)
        {
            this.Project = project;
            this._progressTier = -1;
        }

        public int GetProgressTier(ResearchTreeModel.ProgressTierType tierType)
        {
            if (this._progressTier < 0)
            {
                if (tierType == ResearchTreeModel.ProgressTierType.FromNumOfPredecessors)
                {
                    DetermineProgressTier();
                }
                else if (tierType == ResearchTreeModel.ProgressTierType.FromDB)
                {
                    this._progressTier = Project.Tier;
                }
            }

            return this._progressTier;
        }

        /// <summary>
        /// Memoized recursion: a node without prerequisites is tier 0, and any other node is one
        /// more than its highest prerequisite. Example: A has none and is tier 0, B requires A and
        /// is tier 1, and C requires A and B and is tier 2. Prerequisites are asked for their tier
        /// by predecessor count, regardless of the model's tier type.
        /// </summary>
        public int DetermineProgressTier()
        {
            if (this._progressTier >= 0)
            {
                // We have already computed this node's progress tier, return it.
                return this._progressTier;
            }

            if (PreviousNodes.Count == 0)
            {
                this._progressTier = 0;
                return 0;
            }

            int highestProgressTier = 0;
            
            ResearchTreeModel.ProgressTierType tierType = ResearchTreeModel.ProgressTierType.FromNumOfPredecessors;
            
            for (int i = 0; i < PreviousNodes.Count; i++)
            {
                if (PreviousNodes[i].GetProgressTier(tierType) > highestProgressTier)
                {
                    highestProgressTier = PreviousNodes[i].GetProgressTier(tierType);
                }
            }

            this._progressTier = highestProgressTier + 1;
            return this._progressTier;
        }
    }
}
