/*
 * Stand-in for the game's pawn rendering (Verse), which no registry serves: graphics made from
 * their data and a render tree rebuilt from base nodes and every dynamic node setup. No textures
 * are loaded and nothing is drawn; the renderer is the game's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RimWorld;
using UnityEngine;

namespace Verse
{
    public class ShaderTypeDef : Def
    {
    }

    public class Graphic
    {
        public string path;
        public Vector2 drawSize;
        public ShaderTypeDef shaderType;

        public override string ToString() => $"{GetType().Name} at {path}, size {drawSize}, shader {shaderType}";
    }

    /// <summary>A graphic with one texture per facing under its path.</summary>
    public class Graphic_Multi : Graphic
    {
    }

    public class GraphicData
    {
        public string texPath;
        public Type graphicClass = typeof(Graphic);
        public Vector2 drawSize = new Vector2(1f, 1f);
        public ShaderTypeDef shaderType;

        public Graphic Graphic
        {
            get
            {
                // Makes a new Graphic on every read; the game's GraphicData builds its graphic
                // once and returns the cached one.
                var graphic = (Graphic)Activator.CreateInstance(graphicClass);
                graphic.path = texPath;
                graphic.drawSize = drawSize;
                graphic.shaderType = shaderType;
                return graphic;
            }
        }
    }

    public class GraphicMeshSet
    {
        public readonly string name;
        public readonly Vector2 size;

        public GraphicMeshSet(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }

        public override string ToString() => $"{name} mesh {size}";
    }

    public static class HumanlikeMeshPoolUtility
    {
        /// <summary>The humanlike body mesh, 1.5 cells square, scaled by the factors.</summary>
        public static GraphicMeshSet GetHumanlikeBodySetForPawn(Pawn pawn, float wFactor = 1f, float hFactor = 1f)
        {
            return new GraphicMeshSet("humanlike body", new Vector2(1.5f * wFactor, 1.5f * hFactor));
        }
    }

    public class PawnRenderNodeTagDef : Def
    {
    }

    /// <summary>Offsets and facing rules of a node; nodes may share one.</summary>
    public class DrawData
    {
    }

    public class PawnRenderNodeWorker
    {
    }

    public class PawnRenderNodeWorker_Body : PawnRenderNodeWorker
    {
    }

    public class PawnRenderNodeProperties
    {
        public enum RenderNodePawnType
        {
            Any
        }

        public RenderNodePawnType pawnType;
        public string debugLabel;
        public Type workerClass = typeof(PawnRenderNodeWorker);
        public float baseLayer;
        public DrawData drawData;
        public PawnRenderNodeTagDef tagDef;
    }

    public class PawnRenderNode
    {
        public PawnRenderNode parent;
        public readonly List<PawnRenderNode> children = new List<PawnRenderNode>();
        public List<Graphic> graphics;
        public GraphicMeshSet meshSet;
        protected readonly Pawn pawn;

        public PawnRenderNode(Pawn pawn, PawnRenderNodeProperties props, PawnRenderTree tree)
        {
            this.pawn = pawn;
            Props = props;
        }

        public PawnRenderNodeProperties Props { get; }

        public virtual Graphic GraphicFor(Pawn pawn) => null;

        protected virtual IEnumerable<Graphic> GraphicsFor(Pawn pawn)
        {
            Graphic graphic = GraphicFor(pawn);
            if (graphic != null)
                yield return graphic;
        }

        public virtual GraphicMeshSet MeshSetFor(Pawn pawn) => null;

        internal void EnsureInitialized()
        {
            graphics = GraphicsFor(pawn).ToList();
            meshSet = MeshSetFor(pawn);
        }
    }

    public abstract class DynamicPawnRenderNodeSetup
    {
        public abstract bool HumanlikeOnly { get; }

        public abstract IEnumerable<(PawnRenderNode node, PawnRenderNode parent)> GetDynamicNodes(Pawn pawn, PawnRenderTree tree);
    }

    public class PawnRenderTree
    {
        public readonly Pawn pawn;
        public readonly PawnRenderNode rootNode;
        private readonly List<PawnRenderNode> nodes = new List<PawnRenderNode>();

        /// <summary>Base nodes (a root and a Body-tagged node), then the nodes of every dynamic setup.</summary>
        public PawnRenderTree(Pawn pawn)
        {
            this.pawn = pawn;
            rootNode = new PawnRenderNode(pawn, new PawnRenderNodeProperties { debugLabel = "Root" }, this);
            nodes.Add(rootNode);
            Attach(new PawnRenderNode(pawn, new PawnRenderNodeProperties
            {
                debugLabel = "Body",
                tagDef = PawnRenderNodeTagDefOf.Body,
                workerClass = typeof(PawnRenderNodeWorker_Body),
                drawData = new DrawData()
            }, this), rootNode);

            string standIn = typeof(DynamicPawnRenderNodeSetup).Assembly.GetName().Name;
            IEnumerable<Type> setupTypes = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == standIn))
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsSubclassOf(typeof(DynamicPawnRenderNodeSetup)) && !t.IsAbstract);
            foreach (Type type in setupTypes)
            {
                var setup = (DynamicPawnRenderNodeSetup)Activator.CreateInstance(type);
                if (setup.HumanlikeOnly && !pawn.def.humanlike)
                    continue;
                foreach ((PawnRenderNode node, PawnRenderNode parent) in setup.GetDynamicNodes(pawn, this).ToList())
                {
                    Attach(node, parent);
                }
            }
            foreach (PawnRenderNode node in nodes)
            {
                node.EnsureInitialized();
            }
        }

        public IEnumerable<PawnRenderNode> AllNodes => nodes;

        public bool TryGetNodeByTag(PawnRenderNodeTagDef tag, out PawnRenderNode node)
        {
            node = nodes.FirstOrDefault(n => n.Props.tagDef == tag);
            return node != null;
        }

        private void Attach(PawnRenderNode node, PawnRenderNode parent)
        {
            node.parent = parent;
            parent.children.Add(node);
            nodes.Add(node);
        }
    }

    public class PawnRenderer
    {
        private readonly Pawn pawn;
        private PawnRenderTree renderTree;

        public PawnRenderer(Pawn pawn)
        {
            this.pawn = pawn;
        }

        public PawnRenderTree RenderTree => renderTree ?? (renderTree = new PawnRenderTree(pawn));

        /// <summary>Rebuilds the pawn's render tree.</summary>
        public void SetAllGraphicsDirty()
        {
            renderTree = new PawnRenderTree(pawn);
        }
    }

    public class Pawn_DrawTracker
    {
        public PawnRenderer renderer;

        public Pawn_DrawTracker(Pawn pawn)
        {
            renderer = new PawnRenderer(pawn);
        }
    }
}
