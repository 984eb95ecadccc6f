/*
 * Gates and performs installation of an upgrade hediff from a used item. CanBeUsedBy checks, in
 * order, for a missing def or health tracker, the same hediff already present, a race outside the
 * whitelist, and any blocking higher-tier hediff. Each failed check returns its own translated
 * refusal before the base checks run. DoEffect first strips each listed lower-tier hediff and then
 * adds the configured one.
 */
using RimWorld;
using Verse;

namespace ET_Homunculus
{
    public class CompUseEffect_AddHediff : CompUseEffect
    {
        private CompProperties_UseEffectAddHediff Props => (CompProperties_UseEffectAddHediff)props;

        public override void DoEffect(Pawn usedBy)
        {
            base.DoEffect(usedBy);
            if (Props.hediffDef == null || usedBy?.health == null) return;

            // Remove lower-tier hediffs before adding new one
            if (Props.replacesHediffs != null)
            {
                foreach (HediffDef replaced in Props.replacesHediffs)
                {
                    // Only the first instance of each listed def is looked up and removed.
                    Hediff existing = usedBy.health.hediffSet.GetFirstHediffOfDef(replaced);
                    if (existing != null)
                        usedBy.health.RemoveHediff(existing);
                }
            }

            // No body part is given, so the hediff is added to the whole body.
            usedBy.health.AddHediff(Props.hediffDef);
        }

        public override AcceptanceReport CanBeUsedBy(Pawn p)
        {
            if (Props.hediffDef == null)
                return new AcceptanceReport("ET_NoHediffDefined".Translate());
            if (p?.health == null)
                return new AcceptanceReport("ET_NoHealthTracker".Translate());

            // Already has this exact hediff
            if (p.health.hediffSet.HasHediff(Props.hediffDef))
                return new AcceptanceReport("ET_AlreadyInstalled".Translate());

            // Race check
            if (Props.allowedRaces != null && Props.allowedRaces.Count > 0)
            {
                // A pawn with no def counts as an incompatible race.
                if (p.def == null || !Props.allowedRaces.Contains(p.def.defName))
                    return new AcceptanceReport("ET_IncompatibleRace".Translate());
            }

            // Blocked by higher-tier hediff
            if (Props.blockedByHediffs != null)
            {
                foreach (HediffDef blocking in Props.blockedByHediffs)
                {
                    if (p.health.hediffSet.HasHediff(blocking))
                        return new AcceptanceReport("ET_HigherTierInstalled".Translate());
                }
            }

            // Custom refusals come first, so a pawn holding tier 2 that tries a tier 1 item sees
            // the higher-tier message rather than a generic one.
            return base.CanBeUsedBy(p);
        }
    }
}
