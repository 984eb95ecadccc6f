/*
 * Supplies the overlay Graphic for its pawn, built once per texture path and pawn def and kept in
 * a static cache shared by all comps. It marks the pawn's graphics dirty when the hediff is added
 * or removed, so the render tree is rebuilt with or without the overlay.
 */
using System.Collections.Generic;
using Verse;
using RimWorld;

namespace ET_Homunculus
{
    public class HediffComp_Overlay : HediffComp
    {
        // Graphic per pawn def, cached by texture path and def name
        private Graphic graphic;
        /// <summary>
        /// Static, so every pawn of the same def with the same texPath reuses one Graphic.
        /// </summary>
        private static Dictionary<string, Graphic> graphicCache = new Dictionary<string, Graphic>();

        public HediffCompProperties_Overlay OProps
            => (HediffCompProperties_Overlay)props;

        public Graphic GetGraphic()
        {
            if (OProps.texPath == null || Pawn == null)
                return null;

            // A texPath of A on a pawn whose def name is B gives the key A_B, which is also the
            // texture path, so each race needs its own texture set.
            string key = OProps.texPath + "_" + Pawn.def.defName;
            // TryGetValue writes straight into the instance field, so a cache hit fills graphic
            // without a separate assignment.
            if (!graphicCache.TryGetValue(key, out graphic))
            {
                var graphicData = new GraphicData
                {
                    texPath = key,
                    graphicClass = typeof(Graphic_Multi),
                    drawSize = new UnityEngine.Vector2(OProps.drawSize, OProps.drawSize),
                    shaderType = ShaderTypeDefOf.CutoutComplex
                };
                // Graphic_Multi loads the directional textures (_north, _east, _south, _west)
                // under that path.
                graphic = graphicData.Graphic;
                graphicCache[key] = graphic;
            }
            return graphic;
        }

        public override void CompPostPostAdd(DamageInfo? dinfo)
        {
            base.CompPostPostAdd(dinfo);
            Pawn?.Drawer?.renderer?.SetAllGraphicsDirty();
        }

        public override void CompPostPostRemoved()
        {
            // The graphics are marked dirty before the base removal runs.
            Pawn?.Drawer?.renderer?.SetAllGraphicsDirty();
            base.CompPostPostRemoved();
        }
    }
}
