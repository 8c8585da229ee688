/*
 * Runs creature AI on a stone arena through whole frames and checks which action each creature
 * holds and what it does to the player. Arena builds the floor and any walls before anything
 * spawns. The tests then spawn the player and a creature and advance Engine.Frames, so every
 * assertion depends on the frame counts given. Some tests call Hit, Attack or ApplyStrategy
 * directly to put the game into a state between frames.
 */
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using Xunit;

namespace Tests
{
    public class BehaviourTests
    {
        [Fact]
        public void SkeletonInSightShootsAndItsArrowHurtsThePlayer()
        {
            IMainInstance game = Arena();
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(20, 100));
            game.EntityRegistry.Spawn(EntityId.Skeleton, new Vector2(28, 100));

            // The skeleton 8 tiles away must have exactly one wooden arrow in flight after 45
            // frames; 45 frames later that arrow has landed and the player's health reads 95.
            Engine.Frames(45);
            Assert.Equal(ItemId.WoodenArrow, Assert.Single(game.EntityRegistry.Projectiles.InFlight).Ammo.ItemId);
            Engine.Frames(45);
            Assert.Empty(game.EntityRegistry.Projectiles.InFlight);
            Assert.Equal(95, player.StatsController.Health);
        }

        [Fact]
        public void NoTargetBehindAWallOrBeyondTheRadius()
        {
            // A two-tile-high wall at x = 15 stands between the player at 20 and the zombie at 10.
            // The zombie at 38 is 18 tiles away, past the search radius, while the one at 25 sees
            // the player from 5 tiles.
            IMainInstance game = Arena(new Vector2i(15, 100), new Vector2i(15, 101));
            game.EntityRegistry.Spawn(EntityId.Player, new Vector2(20, 100));
            LivingCreature behindWall = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(10, 100));
            LivingCreature far = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(38, 100));
            LivingCreature inSight = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(25, 100));

            Engine.Frames(3);
            Assert.IsType<RoamCreatureAction>(behindWall.ActiveAction);
            Assert.IsType<RoamCreatureAction>(far.ActiveAction);
            Assert.IsType<ChaseMeleeCreatureAction>(inSight.ActiveAction);

            // A target narrower than one step, in the open: the steps pass it by.
            Bounds narrow = new Bounds(inSight.EntityController.EntityGoPosition + new Vector3(3.5f, 0), new Vector3(0.5f, 0.5f));
            Assert.True(inSight.EntityController.CanReachTarget(narrow));
        }

        [Fact]
        public void DeadTargetIsLostAndRoamingResumes()
        {
            IMainInstance game = Arena();
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(20, 100));
            LivingCreature zombie = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(25, 100));
            Engine.Frames(3);

            // The player takes 1000 damage and dies; within three frames the zombie must drop its
            // target and go back to roaming.
            player.Hit(zombie, null, 1000, DamageType.Melee, Vector2.zero, 0);
            Engine.Frames(3);
            Assert.Null(((CreatureActionStrategy)zombie.Strategy).Target);
            Assert.IsType<RoamCreatureAction>(zombie.ActiveAction);
        }

        [Fact]
        public void FlyingShooterKeepsItsChaseAndItsMoveFromLavaAndADeadOneDropsItsAction()
        {
            IMainInstance game = Arena();
            // Lava one tile left of the demon at x = 10 makes it flee first. After 45 frames it
            // must still hold the same GoFromHazardAction instance, not a restarted one, and be
            // past x = 11.
            game.World.UpdateBlock(new Vector2i(9, 100), TileSet.GetEmptyLiquidSource(LiquidType.Lava), ChunkletLayer.Liquid, false, true, true);
            LivingCreature player = game.EntityRegistry.Spawn(EntityId.Player, new Vector2(20, 100));
            LivingCreature demon = game.EntityRegistry.Spawn(EntityId.Demon, new Vector2(10, 100));

            Engine.Frames(3);
            CreatureAction fromLava = Assert.IsType<GoFromHazardAction>(demon.ActiveAction);
            Engine.Frames(45);
            Assert.Same(fromLava, demon.ActiveAction);
            Assert.True(demon.TrPosition.x > 11);
            Engine.Frames(60);
            // Once it has escaped it switches to chasing, and the same chase instance must survive
            // 30 more frames.
            CreatureAction chase = Assert.IsType<ChaseRangedFlyingCreatureAction>(demon.ActiveAction);
            Engine.Frames(30);
            Assert.Same(chase, demon.ActiveAction);

            // Killing the demon and applying its strategy once by hand, with no frame in between,
            // must clear its active action.
            demon.Hit(player, null, 1000, DamageType.Melee, Vector2.zero, 0);
            demon.Strategy.ApplyStrategy(game.UnityEvents.Time);
            Assert.Null(demon.ActiveAction);
        }

        [Fact]
        public void RoamingTurnsAtAWall()
        {
            // The wall is at x = 12 and the cow at 8: within 90 frames it walks right past 9.5,
            // and within 90 more it has turned and gone back below 9.
            IMainInstance game = Arena(new Vector2i(12, 100));
            LivingCreature cow = game.EntityRegistry.Spawn(EntityId.Cow, new Vector2(8, 100));

            Engine.Frames(90);
            Assert.True(cow.TrPosition.x > 9.5f);
            Engine.Frames(90);
            Assert.True(cow.TrPosition.x < 9);
        }

        [Fact]
        public void MeleeStrikesOnlyInReach()
        {
            IMainInstance game = Arena();
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(20, 100));
            LivingCreature zombie = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(19, 100));

            // The zombie one tile away lands one strike in 40 frames, taking the player to 90. The
            // attack started by hand is then followed by moving the player ten tiles away, and
            // health must stay at 90.
            Engine.Frames(40);
            Assert.Equal(90, player.StatsController.Health);
            zombie.AttackBehaviour.Attack(zombie, player);
            player.TrPosition = new Vector2(30, 100);
            Engine.Frames(40);
            Assert.Equal(90, player.StatsController.Health);
        }

        /// <summary>
        /// A stone floor whose top is at y = 100 and the given stone tiles.
        /// </summary>
        private static IMainInstance Arena(params Vector2i[] walls)
        {
            IMainInstance game = TestGame.Start();
            // TestGame.Build at y = 99 puts the top of the floor at y = 100, where the tests spawn
            // creatures.
            for (int x = 0; x < 40; x++)
            {
                TestGame.Build(x, 99, ItemId.Stone);
            }
            foreach (Vector2i wall in walls)
            {
                game.World.UpdateBlock(wall, new TileData(ItemId.Stone), ChunkletLayer.Main, true, false, true);
            }
            return game;
        }
    }
}
