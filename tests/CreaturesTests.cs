/*
 * Checks what spawning sets up on a creature and how its movement controller moves it: falling and
 * landing, walls, walking speed and facing, swimming and tearing cobwebs. Build places tiles
 * through the world before anything spawns. Most tests then either advance Engine.Frames or call
 * EntityController.Move once and read the position straight after. Events on the movement and
 * entity controllers are subscribed before the frames run, so every change is recorded.
 */
using System.Collections.Generic;
using Anima2D;
using Terraria.Enums;
using UnityEngine;
using Utilities;
using WELDAZO.Terraria;
using WELDAZO.Terraria.Behaviours.Attack;
using WELDAZO.Terraria.Effects;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Entities.Actions;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.Entities.Strategies;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using Xunit;

namespace Tests
{
    public class CreaturesTests
    {
        [Fact]
        public void SpawnedCreaturesGetTheirKindsSetUpAndABody()
        {
            IMainInstance game = TestGame.Start();
            LivingCreature skeleton = game.EntityRegistry.Spawn(EntityId.Skeleton, new Vector2(10, 100));
            LivingCreature wizard = game.EntityRegistry.Spawn(EntityId.WizardOfCold, new Vector2(12, 100));

            // Each kind gets its own ammunition, weapon, attack behaviour and strategy type;
            // WizardOfCold must spawn as the Wizard subclass with cold ammunition.
            Assert.Equal(ItemId.WoodenArrow, skeleton.Ammo.ItemId);
            Assert.Equal(ItemId.CopperBow, skeleton.ItemInHand.ItemId);
            Assert.IsType<RangedAttackBehaviour>(skeleton.AttackBehaviour);
            Assert.IsType<HostileWalkingStrategy<ChaseRangedCreatureAction>>(skeleton.Strategy);
            Assert.Equal(ItemId.Cold, Assert.IsType<Wizard>(wizard).Ammo.ItemId);
            // The body's transform sits at the spawn point with z = 0, and its health bar starts
            // full at 1.
            Assert.Equal(new Vector3(10, 100), skeleton.EntityGO.transform.position);
            Assert.Equal(1, skeleton.EntityGO.GetComponentsInChildren<HealthbarViewer>()[0].Fill);
        }

        [Fact]
        public void WalkerFallsOntoStoneAndAWallStopsIt()
        {
            IMainInstance game = TestGame.Start();
            Build(game, ItemId.Stone);
            Build(game, ItemId.Stone, new Vector2i(14, 100), new Vector2i(14, 101));
            // The player is spawned ten tiles above the floor, and walls stand at x = 14 for y 100
            // and 101.
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(10, 110));
            var grounded = new List<bool>();
            var fallDamages = new List<float>();
            Vector2i? hit = null;
            player.EntityController.MovementController.GroundStateChanged += grounded.Add;
            player.EntityController.MovementController.FallingStateChanged += (isFalling, damage) => fallDamages.Add(damage);
            player.EntityController.Collided += position => hit = position;

            // After 60 frames the player stands on the floor at y = 100. The ground event has
            // fired once, with true, and the falling event has fired twice, with 0 damage and then
            // 50 on landing. No collision has been reported.
            Engine.Frames(60);
            Assert.Equal(new Vector2(10, 100), player.TrPosition);
            Assert.Equal(new[] { true }, grounded);
            Assert.Equal(new[] { 0f, 50f }, fallDamages);
            Assert.Null(hit);

            // Walking right, the player is stopped at 13 by the wall at x = 14, and Collided
            // reports that wall tile.
            player.Input = new MovementUpdateData { HorizontalInput = 1 };
            Engine.Frames(60);
            Assert.Equal(new Vector2(13, 100), player.TrPosition);
            Assert.Equal(new Vector2i(14, 100), hit);
        }

        [Fact]
        public void WalkAnimationFollowsTheSpeedBonusAndTheSpriteFacesTheWay()
        {
            IMainInstance game = TestGame.Start();
            Build(game, ItemId.Stone);
            LivingCreature zombie = game.EntityRegistry.Spawn(EntityId.Zombie, new Vector2(20, 100));
            // The sprite's localScale.x tells its facing: -1 for left and 1 for right.
            Transform sprite = zombie.EntityGO.GetComponentsInChildren<SpriteMeshInstance>()[0].transform;
            ((EffectManager)zombie.EffectManager).MoveSpeedBonus = 2;

            // With a move speed bonus of 2, a single Move call must set WalkSpeed to 2 and shift
            // the zombie 0.2 to the left.
            zombie.EntityController.Move(new MovementUpdateData { HorizontalInput = -1 });
            Assert.Equal(2, zombie.EntityGO.GetComponent<Animator>().GetFloat("WalkSpeed"));
            Assert.Equal(19.8f, zombie.TrPosition.x, 4);
            Assert.Equal(-1, sprite.localScale.x);

            zombie.EntityController.Move(new MovementUpdateData { HorizontalInput = 1 });
            Assert.Equal(1, sprite.localScale.x);
        }

        [Fact]
        public void SwimmerSwimsUpInWaterAndSinksOutOfIt()
        {
            IMainInstance game = TestGame.Start();
            // No floor is built here. The piranha in the water source at (20, 100) rises 0.2 on
            // one upward Move, while the one at 30 is out of water and sinks below its spawn
            // height instead.
            game.World.UpdateBlock(new Vector2i(20, 100), TileSet.GetEmptyLiquidSource(LiquidType.Water), ChunkletLayer.Liquid, false, true, true);
            LivingCreature inWater = game.EntityRegistry.Spawn(EntityId.Piranha, new Vector2(20, 100));
            LivingCreature onLand = game.EntityRegistry.Spawn(EntityId.Piranha, new Vector2(30, 100));

            inWater.EntityController.Move(new MovementUpdateData { VerticalInput = 1 });
            onLand.EntityController.Move(new MovementUpdateData { VerticalInput = 1 });

            Assert.Equal(100.2f, inWater.TrPosition.y, 4);
            Assert.True(onLand.TrPosition.y < 100);
        }

        [Fact]
        public void MovingInACobwebTearsItAfterTheSetNumberOfMoves()
        {
            IMainInstance game = TestGame.Start();
            var web = new Vector2i(20, 100);
            Build(game, ItemId.Stone);
            Build(game, ItemId.Cobweb, web);
            Player player = (Player)game.EntityRegistry.Spawn(EntityId.Player, new Vector2(20, 100));
            // The input stays held, so the player moves in the web on every tick.
            player.Input = new MovementUpdateData { HorizontalInput = 1 };

            // A tick every three frames.
            Engine.Frames(3 * (CobwebManager.MovementsToTear - 1));
            // With N = MovementsToTear, N - 1 ticks of moving leave the cobweb in place, and the
            // Nth tick turns it into air.
            Assert.Equal(ItemId.Cobweb, game.World.GetTileData(web).TileId);
            Engine.Frames(3);
            Assert.Equal(ItemId.Air, game.World.GetTileData(web).TileId);
        }

        /// <summary>
        /// Builds the tiles; with none given, a floor whose top is at y = 100.
        /// </summary>
        private static void Build(IMainInstance game, ItemId tile, params Vector2i[] positions)
        {
            // With no positions given, it fills the 40 tiles at y = 99 for x from 0 to 39.
            if (positions.Length == 0)
            {
                positions = new Vector2i[40];
                for (int x = 0; x < 40; x++)
                {
                    positions[x] = new Vector2i(x, 99);
                }
            }
            foreach (Vector2i position in positions)
            {
                game.World.UpdateBlock(position, new TileData(tile), ChunkletLayer.Main, true, false, true);
            }
        }
    }
}
