/*
 * When the pawn carrying this hediff is killed, it resurrects the pawn as long as a brain part
 * still exists. It then adds the RegenerationComa hediff when that def is loaded.
 */
using RimWorld;
using Verse;

namespace ET_Homunculus
{
    public class HediffComp_Deathless : HediffComp
    {
        public override void Notify_PawnKilled()
        {
            Pawn pawn = this.Pawn;
            // Returns early if the pawn has not actually ended up dead.
            if (pawn == null || !pawn.Dead) return;
            
            var brain = pawn.health?.hediffSet?.GetBrain();
            // If brain is missing, we can't resurrect.
            if (brain == null) return;

            // Resurrect
            ResurrectionUtility.TryResurrect(pawn);

            // Put the revived pawn into a recovery coma, if that hediff exists
            HediffDef comaDef = DefDatabase<HediffDef>.GetNamedSilentFail("RegenerationComa");
            // GetNamedSilentFail returns null without logging, so a missing coma def only skips
            // this step.
            if (comaDef != null)
                pawn.health.AddHediff(comaDef);
        }
    }
}
