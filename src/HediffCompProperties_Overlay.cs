/*
 * Configures the overlay texture path prefix and its square draw size, which defaults to 1.2, for
 * HediffComp_Overlay.
 */
using RimWorld;
using Verse;

namespace ET_Homunculus
{
    public class HediffCompProperties_Overlay : HediffCompProperties
    {
        public string texPath;
        public float drawSize = 1.2f;

        public HediffCompProperties_Overlay()
        {
            compClass = typeof(HediffComp_Overlay);
        }
    }
}
