/*
 * Heals a hero attacker after each registered blow that leaves an enemy, non-mount victim at zero
 * or less health, acting as a Harmony postfix on Mission.RegisterBlow.
 */
using TaleWorlds.Engine;
using TaleWorlds.MountAndBlade;
using HarmonyLib;


namespace HealthOnKillFix
{

    [HarmonyPatch(typeof(Mission), "RegisterBlow")]
    internal class HealthOnKillPatch
    {
		static bool blowWillDoDamageToVictim(Agent attacker, Agent victim, Blow b, ref AttackCollisionData collisionData)
        {
				    return !collisionData.AttackBlockedWithShield && b.SelfInflictedDamage < 0
                && attacker.IsEnemyOf(victim) && !victim.IsMount;
        }

        /// <summary>
        /// Harmony binds these parameters by name to RegisterBlow's own, so they must keep those
        /// names.
        /// </summary>
        static void Postfix(Agent attacker, Agent victim, GameEntity realHitEntity, Blow b, ref AttackCollisionData collisionData)
        {
            if (attacker == null || victim == null)
                return;
            if (!blowWillDoDamageToVictim(attacker, victim, b, ref collisionData))
                return;
            if (victim.Health > 0)
                return;
            if (attacker.IsHero)
            {
                // Capped at HealthLimit: with 95 of 100 health and a heal of 8, 103 is not below
                // 100, so health becomes 100.
                attacker.Health = attacker.Health + HealOnKillConfiguration.healAmount < attacker.HealthLimit
                ? attacker.Health + HealOnKillConfiguration.healAmount
                : attacker.HealthLimit;
            }
        }
    }
}
