/*
 * Injects the overlay node into a pawn's render tree. It finds the first HediffComp_Overlay among
 * the pawn's hediffs, takes that comp's cached graphic, and attaches a
 * PawnRenderNode_HomunculusOverlay under the body node one layer above it. Pawns with no such
 * comp, no graphic or no body-tagged node get nothing. HumanlikeOnly being false lets the setup
 * run for non-humanlike pawns as well.
 */
using System.Collections.Generic;
using RimWorld;
using Verse;

namespace ET_Homunculus
{
    public class DynamicPawnRenderNodeSetup_HomunculusOverlay : DynamicPawnRenderNodeSetup
    {
        public override bool HumanlikeOnly => false;

        public override IEnumerable<(PawnRenderNode node, PawnRenderNode parent)>
            GetDynamicNodes(Pawn pawn, PawnRenderTree tree)
        {
            // Find our overlay comp — if hediff isn't installed, pawn returns nothing
            var comp = FindOverlayComp(pawn);
            if (comp == null)
                yield break;

            Graphic graphic = comp.GetGraphic();
            if (graphic == null)
                yield break;

            // Parent under Body node — same level as head, hair, apparel
            if (tree.TryGetNodeByTag(PawnRenderNodeTagDefOf.Body, out PawnRenderNode bodyNode))
            {
                var props = new PawnRenderNodeProperties
                {
                    pawnType = PawnRenderNodeProperties.RenderNodePawnType.Any,
                    debugLabel = "HO_Overlay",
                    workerClass = typeof(PawnRenderNodeWorker_Body),
                    // Draw 1 layer above body so we paint over it
                    baseLayer = bodyNode.Props.baseLayer + 1
                };
                // The body's drawData object is shared rather than copied, so offsets and facing
                // rules match the body exactly.
                props.drawData = bodyNode.Props.drawData;

                var node = new PawnRenderNode_HomunculusOverlay(graphic, pawn, props, tree);
                yield return (node, bodyNode);
            }
        }

        /// <summary>
        /// Only the first overlay comp found is used; any later overlay hediffs are ignored by this
        /// setup.
        /// </summary>
        private static HediffComp_Overlay FindOverlayComp(Pawn pawn)
        {
            if (pawn?.health?.hediffSet?.hediffs == null)
                return null;
            foreach (Hediff h in pawn.health.hediffSet.hediffs)
            {
                // Only hediffs that carry comps can hold an overlay comp.
                if (!(h is HediffWithComps hwc))
                     continue;
                foreach (HediffComp comp in hwc.comps)
                {
                    if (comp is HediffComp_Overlay oc)
                        return oc;
                }
            }
            return null;
        }

    }
}
