/*
 * A render node that always draws the one Graphic handed in at construction, whatever pawn it is
 * asked about. It uses the humanlike body mesh set so that the overlay lines up with the body,
 * head and hair.
 */
using System.Collections.Generic;
using Verse;

namespace ET_Homunculus
{
    public class PawnRenderNode_HomunculusOverlay : PawnRenderNode
    {
        private Graphic overrideGraphic;

        public PawnRenderNode_HomunculusOverlay(
            Graphic graphic,
            Pawn pawn,
            PawnRenderNodeProperties props,
            PawnRenderTree tree)
            : base(pawn, props, tree)
        {
            // Kept for the node's lifetime; a different graphic requires a new node, which the
            // dynamic setup builds when the tree is rebuilt.
            overrideGraphic = graphic;
        }

        // Return overridden graphic — used for meshes and tint lookups
        public override Graphic GraphicFor(Pawn pawn) => overrideGraphic;

        protected override IEnumerable<Graphic> GraphicsFor(Pawn pawn)
        {
            // Only the override graphic is drawn by this node
            yield return overrideGraphic;
        }

        // Use the same humanlike mesh set as the body node
        // so our overlay aligns perfectly with body/head/hair
        public override GraphicMeshSet MeshSetFor(Pawn pawn)
        {
            // Scale factors of 1 keep the mesh at the body's own size.
            return HumanlikeMeshPoolUtility.GetHumanlikeBodySetForPawn(pawn, 1f, 1f);
        }
    }
}
