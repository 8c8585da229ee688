/*
 * Checks what a hit does to a creature: the floating damage text, sound, knockback, health bar,
 * death with an exploding corpse, burning and the analytics death event. It also checks how the
 * attack animation speed follows the cooldown. Hit is called on the creature that takes the
 * damage, with its attacker first, and Engine.Frames then lets the effects play out.
 */
using System.Linq;
using GameAnalyticsSDK;
using Terraria.Enums;
using UnityEngine;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Particles;
using WELDAZO.Terraria.ServiceLocator;
using Xunit;

namespace Tests
{
    public class HitsTests
    {
        [Fact]
        public void AStrikeShowsItsDamageAndPushesAwayAndALethalOneExplodesTheCorpse()
        {
            IMainInstance game = TestGame.Start();
            for (int x = 0; x < 40; x++)
            {
                TestGame.Build(x, 99, ItemId.Stone);
            }
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(35, 100));
            LivingCreature zombie = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(12, 100));

            // The zombie takes 10 from a push along +x. Fifteen frames later it shows the text
            // "10", plays its sound, has moved right past 12.5, and its bar reads 50 of 60.
            zombie.Hit(player, null, 10, DamageType.Melee, new Vector2(1, 0), 1);
            Engine.Frames(15);
            Assert.Equal("10", game.FloatingTextManager.Texts.Single().Text);
            Assert.True(zombie.EntityGO.GetComponent<AudioSource>().isPlaying);
            Assert.True(zombie.TrPosition.x > 12.5f);
            Assert.Equal(50f / 60, zombie.EntityGO.GetComponentsInChildren<HealthbarViewer>()[0].Fill, 4);

            // An attack is started just before the zombie takes 50 twice; the first hit empties
            // its remaining 50, and exactly one corpse comes from the pool.
            zombie.AttackBehaviour.Attack(zombie, player);
            zombie.Hit(player, null, 50, DamageType.Melee, new Vector2(1, 0), 1);
            zombie.Hit(player, null, 50, DamageType.Melee, new Vector2(1, 0), 1);
            ExplodingCorpseController corpse = game.PoolManager.Corpses.Single();
            // Recorded before the frames: the rightmost piece's starting x, and the arm's
            // rotation, which must not change once the zombie is dead.
            float start = corpse.Pieces[2].x;
            Transform arm = zombie.EntityGO.GetComponentsInChildren<ArmController>(true)[0].transform;
            float armAngle = arm.localRotation.z;
            player.TrPosition = new Vector2(zombie.TrPosition.x, 110);
            Engine.Frames(30);
            Assert.False(zombie.EntityController.MovementController.Enabled);
            Assert.Equal(armAngle, arm.localRotation.z);
            Assert.Equal(2, game.FloatingTextManager.Texts.Count);
            Assert.False(zombie.EntityGO.isActiveAndEnabled);
            Assert.Equal(3, corpse.Pieces.Count);
            // The pieces stay ordered from left to right, and the leftmost ends right of where the
            // rightmost began, so the whole corpse was thrown along +x.
            Assert.True(corpse.Pieces[0].x < corpse.Pieces[1].x && corpse.Pieces[1].x < corpse.Pieces[2].x && start < corpse.Pieces[0].x);
        }

        [Fact]
        public void RayDamageReusesOneTextAndFullResistanceStopsKnockback()
        {
            IMainInstance game = TestGame.Start();
            LivingCreature golem = game.EntityRegistry.Spawn(EntityId.Golem, new Vector2(12, 100));
            // With full knockback resistance, the golem must stay at (12, 100) despite the push.
            golem.Settings.Movement.KnockbackResistance = 1;

            // Two ray hits of 5 in a row share one text that sums to "10"; after 75 frames a new
            // hit starts a fresh text reading "5".
            golem.Hit(null, null, 5, DamageType.Ray, new Vector2(1, 0), 5);
            golem.Hit(null, null, 5, DamageType.Ray, new Vector2(1, 0), 5);
            Assert.Equal("10", game.FloatingTextManager.Texts.Single().Text);
            Assert.Equal(new Vector2(12, 100), golem.TrPosition);

            Engine.Frames(75);
            golem.Hit(null, null, 5, DamageType.Ray, new Vector2(1, 0), 5);
            Assert.Equal("5", game.FloatingTextManager.Texts.Single().Text);
        }

        [Fact]
        public void AFireballSetsThePlayerOnFireUntilTheEffectEndsAndItsLethalShotIsSent()
        {
            IMainInstance game = TestGame.Start();
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(10, 100));
            LivingCreature wizard = game.EntityRegistry.Spawn(EntityId.WizardOfFire, new Vector2(40, 100));

            // Two fireballs of 10 each set the player burning; the burning particles are still
            // shown at 170 frames and are gone by 190.
            player.Hit(wizard, wizard.Ammo, 10, DamageType.Projectile, new Vector2(-1, 0), 0);
            player.Hit(wizard, wizard.Ammo, 10, DamageType.Projectile, new Vector2(-1, 0), 0);
            ParticlesGO particles = player.EntityGO.GetComponentsInChildren<ParticlesGO>(true).Single();
            Engine.Frames(170);
            Assert.True(particles.gameObject.activeSelf);
            Engine.Frames(20);
            Assert.False(particles.gameObject.activeSelf);

            // The lethal 100 must add a death event, naming the projectile type and the wizard, as
            // the last analytics entry.
            player.Hit(wizard, wizard.Ammo, 100, DamageType.Projectile, new Vector2(-1, 0), 0);
            Assert.Equal("Player died : Death reason : Projectile : Attacker WizardOfFire", GameAnalytics.DesignEvents.Last());
        }

        [Fact]
        public void AttackClipPlaysAtTheSpeedItsCooldownAllows()
        {
            IMainInstance game = TestGame.Start();
            LivingCreature zombie = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(12, 100));
            Animator animator = zombie.EntityGO.GetComponent<Animator>();

            // Enable reads the cooldown again each time it runs: a cooldown of 10 must give an
            // AttackSpeed of 2, and 40 must give 1.
            zombie.Settings.Attack.AttackCooldown = 10;
            zombie.EntityController.Enable();
            Assert.Equal(2, animator.GetFloat("AttackSpeed"));
            zombie.Settings.Attack.AttackCooldown = 40;
            zombie.EntityController.Enable();
            Assert.Equal(1, animator.GetFloat("AttackSpeed"));
        }
    }
}
