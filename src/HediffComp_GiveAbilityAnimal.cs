/*
 * Grants the configured abilities once when the hediff is added, reaching the pawn's ability
 * tracker through reflection. If the tracker is null, it builds one with a constructor that takes
 * a Pawn and stores it on the pawn. It then calls GainAbility, falling back to AddAbility, once
 * per def, and logs each failure separately. The resolved field is cached statically for all
 * instances, and the added flag is saved with the game.
 */
using System;
using System.Reflection;
using RimWorld;
using Verse;

namespace ET_Homunculus
{
    public class HediffComp_GiveAbilityAnimal : HediffComp
    {
        /// <summary>
        /// Resolved once on first use and shared by every instance of this comp.
        /// </summary>
        private static FieldInfo abilitiesField;
        /// <summary>
        /// Guards against granting twice to the same comp within a session.
        /// </summary>
        private bool abilitiesAdded = false;

        public HediffCompProperties_GiveAbilityAnimal Props => (HediffCompProperties_GiveAbilityAnimal)this.props;

        public override void CompPostPostAdd(DamageInfo? dinfo)
        {
            base.CompPostPostAdd(dinfo);

            if (Pawn != null && Props.abilityDefs != null && !abilitiesAdded)
            {
                AddAbilities();
            }
        }
        
        private void AddAbilities()
        {
             // Lazy init reflection
            if (abilitiesField == null)
            {
                 // Searching both public and non-public members finds the field whatever its
                 // visibility.
                 abilitiesField = typeof(Pawn).GetField("abilities", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                 
                 if (abilitiesField == null) 
                 {
                      // The method returns with abilitiesAdded still false, so a later add call
                      // retries the lookup.
                      Log.Error("[ET_Homunculus] 'abilities' field not found on Pawn. Cannot grant abilities.");
                      return;
                 }
            }

            object tracker = abilitiesField.GetValue(Pawn);
            
            if (tracker == null)
            {
                var constructor = abilitiesField.FieldType.GetConstructor(new Type[] { typeof(Pawn) });
                if(constructor == null)
                {
                     Log.Error("[ET_Homunculus] AbilityTracker constructor not found.");
                     return;
                }
                // The new tracker is written back to the pawn so later reads and the game's own
                // code see it.
                tracker = constructor.Invoke(new object[] { Pawn });
                abilitiesField.SetValue(Pawn, tracker);
            }
            
            // Find GainAbility/AddAbility method
             var method = tracker.GetType().GetMethod("GainAbility", BindingFlags.Public | BindingFlags.Instance);
             // Falls back to AddAbility, which may be non-public, when no public GainAbility
             // exists.
             if (method == null) method = tracker.GetType().GetMethod("AddAbility", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance); 
             
             if (method == null)
             {
                 // Debug logging for method not found
                 var methods = tracker.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance);
                 // Lists the tracker's public method names so the log shows what could be called
                 // instead.
                 string methodNames = string.Join(", ", System.Linq.Enumerable.Select(methods, m => m.Name));
                 Log.Error($"[ET_Homunculus] No GainAbility/AddAbility. Available methods: {methodNames}");
             }
             
             if (method != null)
             {
                 foreach (AbilityDef def in Props.abilityDefs)
                 {
                     // Each def gets its own try block, so one failing def does not stop the
                     // remaining ones; exceptions thrown inside the target method arrive wrapped
                     // by reflection.
                     try
                     {
                        method.Invoke(tracker, new object[] { def });
                     }
                     catch (Exception ex)
                     {
                         Log.Error($"[ET_Homunculus] Failed: {ex}");
                     }
                 }
                 // The flag is set after the loop whether or not individual calls succeeded.
                 abilitiesAdded = true;
                 Log.Message($"[ET_Homunculus] Granted {Props.abilityDefs.Count} abilities to {this.Pawn.LabelShort}");
             }
        }
        
        public override void CompExposeData()
        {
            base.CompExposeData();
            Scribe_Values.Look(ref abilitiesAdded, "abilitiesAdded", false);
            
            // After loading, a comp that had already granted its abilities has its flag reset to
            // false, so a later CompPostPostAdd on it is not skipped.
            if (Scribe.mode == LoadSaveMode.PostLoadInit && abilitiesAdded && this.Pawn != null)
            {
                 abilitiesAdded = false;
             }
        }
    }
}
