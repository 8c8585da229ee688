/*
 * Links a creature's game-side state to its EntityGO view. The constructor builds a
 * SurroundingController, a BoundsController and a MovementController, and subscribes to movement
 * events so each new position is written back to the entity and its nearby tiles are refreshed.
 * Enable and Disable turn movement and the world's tile-change subscriptions on and off in pairs.
 * Hits show combat text and may start a knockback coroutine that suspends normal movement. Attacks
 * can start a coroutine that aims the arms at the target until the animation's launch event fires;
 * Death stops that coroutine and resets movement.
 */
using Terraria;
using Terraria.Entities;
using WELDAZO.Terraria.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Effects;
using Terraria.Enums;
using WELDAZO.Terraria.Entities.Movement;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;
using WELDAZO.Terraria.WorldDatas;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Entities
{
 public class EntityController
 {
  protected IMainInstance MainInstance;

  private EntityGO _entityGo;


  private const float COLLISION_DISTANCE = 0.1f;

  protected bool FallAfterSpawn;

  /// <summary>
  /// True while the view carries a nonzero rotation, so RotateGO writes a zero rotation once to
  /// reset it and skips later zero calls.
  /// </summary>
  private bool _isRotationChanged;

  /// <summary>
  /// The last speed ratio sent to the animator. Disable sets it to 0, so the next walking Move
  /// resends the speed unless the new ratio is also 0.
  /// </summary>
  protected float WalkAnimationSpeedFactor;

  private Task _knockbackTask;
  private Task _attackTask;

  /// <summary>
  /// Ray damage reuses this text so a continuous ray updates one number; it is cleared when the
  /// text reports its disposal.
  /// </summary>
  private FloatingCombatText _hitText;
  private ILivingCreature _livingCreature;

  public EntityController(IEntity entity, IMainInstance mainInstance, EntityGO entityGo)
  {
   Entity = entity;
   // Null when the entity is not an ILivingCreature; Enable checks for that before using it.
   _livingCreature = entity as ILivingCreature;
   _entityGo = entityGo;

   MainInstance = mainInstance;

   // The surrounding controller is built first because the bounds and movement controllers both
   // take it.
   SurroundingController = new SurroundingController(entity, mainInstance);

   BoundsController = new BoundsController(SurroundingController, COLLISION_DISTANCE, entity.Bounds);

   MovementController = new MovementController(MainInstance, Entity, SurroundingController, BoundsController, entity.MovementBaseData);
   MovementController.PositionChanged += OnPositionChanged;
   MovementController.FallingStateChanged += OnFallingStateChanged;
   MovementController.GroundStateChanged += OnGroundStateChanged;
  }

  public MovementController MovementController { get; }
  public SurroundingController SurroundingController { get; }
  public BoundsController BoundsController { get; }
  public IEntity Entity { get; }

  /// <summary>
  /// Starts with an empty handler so it can be raised without a null check.
  /// </summary>
  public event Action<Vector2i> Collided = position => { };

  public Vector3 EntityGoPosition => _entityGo.transform.position;

  public virtual void Enable()
  {
   if (_livingCreature != null && _entityGo != null)
   {
    // The cooldown is divided by ticks per second to give seconds, e.g. 30 ticks at 60 per second
    // is 0.5 s. The float cast makes this a float division.
    _entityGo.AdjustAttackSpeed(_livingCreature.AttackSettings.AttackCooldown / ((float)MainInstance.UnityEvents.TicksInSecond));
   }

   MovementController.Enabled = true;
   MainInstance.World.TileChanged += OnTileChanged;
   MainInstance.World.LiquidTileChanged += OnTileChanged;
  }

  public virtual void Disable()
  {
   // A running knockback would turn movement back on when it ends.
   _knockbackTask?.Stop();
   MovementController.Enabled = false;
   WalkAnimationSpeedFactor = 0;
   // These removals mirror Enable; calling Enable twice without a Disable would subscribe the
   // handler twice.
   MainInstance.World.TileChanged -= OnTileChanged;
   MainInstance.World.LiquidTileChanged -= OnTileChanged;
  }

  private void OnTileChanged(IChunk chunk, List<Vector2i> worldPositions, List<TileData> oldDatas, List<TileData> newDatas, List<ChunkletLayer> layers)
  {
   foreach (Vector2i worldPosition in worldPositions)
   {
    // Stops as soon as the creature is dead, even partway through the list; liquid changes arrive
    // through the same handler.
    if (!_livingCreature.StatsController.IsAlive)
    {
     return;
    }
    SurroundingController.UpdateTile(worldPosition);
   }
  }

  protected virtual void OnGroundStateChanged(bool isGrounded)
  {
  }

  protected virtual void OnFallingStateChanged(bool isFalling, float fallingDamage)
  {
  }

  protected virtual void OnPositionChanged(Vector2 position, bool collided, Vector2i collisionPos)
  {

   if (SurroundingController.IsInCobweb)
   {
    // The old TrPosition is compared before it is overwritten, so a cobweb move is reported for
    // the previous tile and only when it exceeds 0.01 units, whose square is 0.0001.
    if (Vector2.SqrMagnitude(Entity.TrPosition - position) > 0.0001f)
    {
     MainInstance.CobwebManager.MovementInCobweb(Entity.TrPosition.ToV2i());
    }
   }
   Entity.TrPosition = position;
   // Runs after the assignment so the surrounding blocks are looked up at the new position.
   SurroundingController.UpdateBlocks(Entity.TrPosition);

   if (collided)
   {
    Collided(collisionPos);
   }
  }

  public void Move(MovementUpdateData movementData)
  {
   // Horizontal input under 0.05 in size with no vertical input counts as idle.
   if (Math.Abs(movementData.HorizontalInput) < 0.05 && movementData.VerticalInput == 0)
   {
    _entityGo.PlayIdle();
   }
   else
   {
    float walkSpeed = Entity.MovementBaseData.IsFlying
     ? Entity.MovementBaseData.HorizontalFlySpeed
     : Entity.MovementBaseData.WalkSpeed;
    // Ratio of boosted to base speed. Walk speed 4 with a bonus of 1 gives 1.25, and a
    // WalkAnimationSpeed of 0.8 then sends 1.0 to the animator. Flying creatures use their
    // horizontal fly speed as the base.
    float newSpeedFactor = (walkSpeed + _livingCreature.EffectManager.MoveSpeedBonus) / walkSpeed;
    if (newSpeedFactor != WalkAnimationSpeedFactor)
    {
     WalkAnimationSpeedFactor = newSpeedFactor;
     float animSpeedForUpdate = _livingCreature.WalkAnimationSpeed * WalkAnimationSpeedFactor;
     // A zero speed would freeze the walk animation, so it is logged and replaced by 1.
     if (animSpeedForUpdate == 0)
     {
      Debug.LogError($"{Entity.EntityId}: walk animation speed equals 0!");
      animSpeedForUpdate = 1;
     }
     _entityGo.SetWalkAnimationSpeed(animSpeedForUpdate);
    }

    _entityGo.PlayWalk(movementData.HorizontalInput);
   }

   // Movement is forwarded even when the view plays idle.
   MovementController.Move(movementData);
  }

  public void RotateGO(Vector3 rotation)
  {
   if (_isRotationChanged || rotation != Vector3.zero)
   {
    _entityGo.transform.rotation = Quaternion.Euler(rotation);
    _isRotationChanged = rotation != Vector3.zero;
   }
  }

  private void HandleTextDisposed(FloatingCombatText text)
  {
   _hitText.Disposed -= HandleTextDisposed;
   _hitText = null;
  }

  public void VisualizeHit(ILivingCreature attacker, Vector2 hitDirection, float force, float damage, Vector3 position, Color color, DamageType type)
  {
   if (_entityGo != null)
   {
    _entityGo.VisualizeHit(MainInstance.PrefsManager.SoundComponent.Get());
   }

   if (type == DamageType.Ray)
   {
    if (_hitText == null)
    {
     // The int cast truncates, so 7.9 damage shows as 7.
     _hitText = MainInstance.FloatingTextManager.ShowFloatingCombatText(((int)damage).ToString(), position, color);
     _hitText.Disposed += HandleTextDisposed;
    }
    else
    {
     _hitText.UpdateDamageValue((int)damage);
    }
   }
   else
   {
    MainInstance.FloatingTextManager.ShowFloatingCombatText(((int)damage).ToString(), position, color);
   }


   // At a resistance of 1 or more, KnockbackCor would scale the force to zero or below, so no
   // knockback starts.
   if (Entity.MovementBaseData.KnockbackResistance < 1)
   {
    KnockBack(hitDirection, force);
   }
  }

  public void HandleEffectActivation(Consumable effect)
  {
   if (_entityGo != null)
   {
    // Only buff ids that EntityGO maps to particles show anything.
    _entityGo.AddBuff(effect.Properties.BuffId);
   }
  }

  public void HandleEffectDeactivation(Consumable effect)
  {
   if (_entityGo != null)
   {
    _entityGo.RemoveBuff(effect.Properties.BuffId);
   }
  }

  public virtual void Death(Vector2 hitDirection)
  {
   if (_entityGo != null)
   {
    _entityGo.PlayDeath(hitDirection);
   }
   // The launch event that stops the arms' tracking never comes on a dead creature.
   _attackTask?.Stop();
   // The spawn fall flag is cleared and movement state reset so a later Resurrect starts fresh.
   FallAfterSpawn = false;
   MovementController.Reset();
  }

  public virtual void Resurrect()
  {
  }

  public void Attack(ILivingCreature target, Action startAttackCallback = null, Action finishAttackCallBack = null)
  {
   // With a start callback, a coroutine re-aims facing and arms every frame until the launch event
   // runs the callback and stops it. Without one, facing is set once and the arms are left alone.
   // The finish callback runs from the finish event in either case.
   if (startAttackCallback != null)
   {
    _attackTask?.Stop();
    _attackTask = new Task(AttackMoves(target));
   }
   else
   {
    _entityGo.SetFaceDirection(target.Bounds.center.x > Entity.Bounds.center.x ? 1 : -1);
   }

   _entityGo.PlayAttack(() =>
   {
    if (startAttackCallback != null)
    {
     startAttackCallback();
     // Stopping here freezes the arms at the last angle the coroutine set.
     _attackTask.Stop();
    }
   }, () =>
   {
    if (finishAttackCallBack != null)
    {
     finishAttackCallBack();
    }
   });

  }

  private IEnumerator AttackMoves(ILivingCreature target)
  {
   while (true)
   {
    _entityGo.SetFaceDirection(target.Bounds.center.x > Entity.Bounds.center.x ? 1 : -1);

    Vector2 direction = target.TrPosition - Entity.TrPosition;

    float angle;
    if (direction.x == 0)
    {
     angle = 90 * Mathf.Sign(direction.y);
    }
    else
    {
     // Multiplying by the sign of dx turns Atan into elevation above the horizontal on either
     // side. A target at (-1, 1) gives -45 times -1, which is 45. A target straight above or below
     // gives plus or minus 90.
     angle = Mathf.Atan(direction.y / direction.x) * Mathf.Rad2Deg * Mathf.Sign(direction.x);
    }

    float rAngle = angle;
    // Raised aims pass unchanged because the factor is capped at 1. Lowered aims are damped for
    // the right arm only: -45 gives factor 0.55 and -24.75, and -90 gives -9, while the left arm
    // gets the raw angle.
    float factor = 1 + angle / 100;
    if (factor > 1)
    {
     factor = 1;
    }
    rAngle *= factor;

    _entityGo.SetArmsRotations(rAngle, angle);
    // Yields once per frame until the task is stopped.
    yield return null;
   }
  }

  public void Ult(ILivingCreature target, Action callback)
  {
   _entityGo.SetFaceDirection(target.Bounds.center.x > Entity.Bounds.center.x ? 1 : -1);
   // Facing is set once here; the callback runs when the ult animation fires its launch event.
   _entityGo.PlayUltAttack(() => callback());
  }

  public void ChangeAttackSpeed(float factor)
  {
   _entityGo.ChangeAttackSpeed(factor);
  }

  public virtual void UpdateStaticLight(Vector4 blockLight)
  {
   _entityGo.SetBlockLight(blockLight);
  }

  private void KnockBack(Vector2 direction, float force)
  {
   // Zero or negative force is ignored, and a new knockback replaces one that is running.
   if (force > 0)
   {
    _knockbackTask?.Stop();
    _knockbackTask = new Task(KnockbackCor(direction, force));
   }
  }

  private IEnumerator KnockbackCor(Vector2 direction, float force)
  {
   direction.Normalize();
   //scale force
   force -= force * Entity.MovementBaseData.KnockbackResistance;
   float t = 0.5f;
   float v0 = 2 * force / t;
   float acceleration = 2 * force / (t * t);

   // Normal movement is suspended so player or AI input cannot fight the push; it is turned back
   // on at the end.
   MovementController.Enabled = false;
   t = 0.5f;
   // The loop ends after half a second or 15 frames, whichever comes first, so above 30 frames per
   // second the frame cap ends it early: at 60 it lasts 0.25 s.
   int framesLeft = 15;
   IEffectManager effectManager = _livingCreature.EffectManager;
   bool isUmbrella = effectManager != null && effectManager.IsUmbrella;
   while (t > 0 && framesLeft > 0)
   {
    Vector2 propulsion = Vector2.zero;

    if (Entity.MovementBaseData.IsFlying || Entity.MovementBaseData.IsSwimming)
    {
     propulsion = new Vector2(direction.x * v0, direction.y * v0);
    }
    else
    {
     // Creatures that neither fly nor swim get a horizontal push by the direction's sign only,
     // plus an upward v0, whatever the hit's vertical part.
     propulsion = new Vector2(Mathf.Sign(direction.x) * v0, v0);
    }

    MovementController.Move(Entity.TrPosition, propulsion, Entity.MovementBaseData.IsFlying, false, false, true, isUmbrella);
    yield return null;
    v0 -= Time.deltaTime * acceleration;
    t -= Time.deltaTime;
    framesLeft--;
   }

   MovementController.Enabled = true;
   _knockbackTask = null;
  }

  public bool CanReachTarget(Bounds target)
  {
   // Starts from the view's world position, not from the entity's TrPosition.
   Vector3 goPos = EntityGoPosition;

   // Steps one unit at a time along the line. This returns false at the first collider tile and
   // true once a step lands inside the target or comes within one unit of its center.
   Vector3 dir = (target.center - goPos).normalized;
   float distance = (target.center - goPos).magnitude;
   // Example: a target centre 3.5 units away with no overlap tests tiles at steps 1, 2 and 3, then
   // 0.5 remains and it returns true. A start already within one unit returns true without
   // checking any tile.
   while (!target.Contains(goPos) && distance >= 1)
   {
    goPos += dir;
    distance -= 1;
    if (MainInstance.World.GetTileData(goPos.ToV2i()).TileSettings(ChunkletLayer.Main).IsCollider)
    {
     return false;
    }
   }

   return true;
  }
 }
}
