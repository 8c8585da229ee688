/*
 * Drives the visible side of a creature in Unity. On Awake it gives the creature's sprite meshes
 * one private material copy, shifts their sorting orders past earlier creatures through a static
 * counter, and attaches a healthbar. Controller code calls the Play methods, which set Animator
 * parameters, and registers attack callbacks that animation events later fire through LaunchAttack
 * and FinishAttack. Facing is kept as a sign in _faceDirection and mirrored into the sprite root's
 * x scale. Buffs map to pooled particle objects parented to the creature, and hits play a sound
 * and start a coroutine.
 */
using WELDAZO.Terraria.Attributes;
using WELDAZO.Terraria.Client;
using Terraria.Entities;
using Terraria.Enums;
using WELDAZO.Terraria.Helpers;
using WELDAZO.Terraria.Particles;
using WELDAZO.Terraria.ServiceLocator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Client.Particles;
using WELDAZO.Terraria.Entities;
using UnityEngine;
using Utilities;

namespace Terraria.Entities
{
 /// <summary>
 /// Awake also runs in the editor because of this attribute; its Application.isPlaying check keeps
 /// material copies, sorting shifts and healthbars out of edit mode.
 /// </summary>
 [ExecuteInEditMode]
 [RequireComponent(typeof(AudioSource))]
 public class EntityGO : MonoBehaviour
 {
  [SerializeField]
  protected Animator ModelAnimator;


  [SerializeField]
  private GameObject _spriteRenderer;

  [SerializeField]
  private HealthbarViewer _healthbarViewerPrefab;

  [SerializeField]
  private Transform _healthbarViewerContainer;

  [SerializeField]
  private GameObject _container;

  [SerializeField]
  private ArmController _rightArmController;

  [SerializeField]
  private ArmController _leftArmController;

  private HealthbarViewer _healthbarViewer;

  public event Action AttackStartCallback;
  public event Action AttackFinishCallback;

  protected AudioSource AudioSource;

  protected bool IsWalking;
  protected bool IgnoreFlipping;

  private const float DISPLAYED_POSITION_OFFSET = 0.5f;

  /// <summary>
  /// Filled in Awake with every child sprite mesh, inactive ones included, and handed to the
  /// exploding corpse on death.
  /// </summary>
  private List<Anima2D.SpriteMeshInstance> _spriteMeshes = new List<Anima2D.SpriteMeshInstance>(0);

  private Dictionary<BuffId, ParticlesGO> _buffs = new Dictionary<BuffId, ParticlesGO>();

  /// <summary>
  /// Shared by every EntityGO. Each play-mode Awake adds its mesh count, plus one more for a
  /// healthbar, so later creatures draw above earlier ones. Example: a first creature with 5 meshes
  /// and a healthbar keeps its mesh orders, moves the counter to 5 and then 6, and its canvas gets
  /// 6; the next creature's meshes are shifted by 6.
  /// </summary>
  private static int _currentOrder = 0;

  /// <summary>
  /// Only its sign is read as facing; it starts at 1 and takes each value that changes the facing
  /// in SetFaceDirection.
  /// </summary>
  private float _faceDirection = 1;

  protected virtual void Awake()
  {
   AudioSource = GetComponent<AudioSource>();

   _spriteMeshes = GetComponentsInChildren<Anima2D.SpriteMeshInstance>(true).ToList();
   if (Application.isPlaying)
   {
    MakeMaterialsUnique();

    foreach (Anima2D.SpriteMeshInstance spriteMesh in _spriteMeshes)
    {
     spriteMesh.sortingOrder += _currentOrder;
    }

    _currentOrder += _spriteMeshes.Count;

    if(_healthbarViewerPrefab != null)
    {
     // When a prefab is assigned, _healthbarViewerContainer needs a Canvas component, because its
     // sorting order is set below.
     _healthbarViewer = Instantiate(_healthbarViewerPrefab);
    }

    if (_healthbarViewer != null)
    {
     // Passing false keeps the viewer's local transform values instead of preserving its world
     // position; scale is then forced to one.
     _healthbarViewer.transform.SetParent(_healthbarViewerContainer, false);
     _healthbarViewer.transform.localScale = Vector3.one;

    _currentOrder++;
    _healthbarViewerContainer.GetComponent<Canvas>().sortingOrder = _currentOrder;
    }
   }
  }

  /// <summary>
  /// Clearing the flag makes the next PlayWalk send IsWalking to the animator again, since PlayWalk
  /// only does so when the flag is false.
  /// </summary>
  void OnDisable()
  {
   IsWalking = false;
  }

  /// <summary>
  /// The material copied in Awake belongs to this creature alone, so it goes with it.
  /// </summary>
  void OnDestroy()
  {
   if (Application.isPlaying && _spriteMeshes.Count > 0)
   {
    // Only the first mesh's material is destroyed because MakeMaterialsUnique gave every mesh that
    // had a material this same copy.
    Destroy(_spriteMeshes[0].sharedMaterial);
   }
  }

  public void InitHealthbar(ILivingCreatureStatsController statsController)
  {
   if (_healthbarViewer != null)
   {
    _healthbarViewer.Init(statsController);
   }
  }

  /// <summary>
  /// The animator is touched only on a change from walking, so calling this every frame repeats no
  /// work.
  /// </summary>
  public virtual void PlayIdle()
  {
   if (IsWalking)
   {
    IsWalking = false;
    if (ModelAnimator != null)
    {
     ModelAnimator.SetBool("IsWalking", false);
    }
   }
  }

  public virtual void PlayWalk(float direction)
  {
   if (!IsWalking)
   {
    IsWalking = true;
    if (ModelAnimator != null)
    {
     ModelAnimator.SetBool("IsWalking", true);
    }
   }

   if (IgnoreFlipping)
   {
    return;
   }

   SetFaceDirection(direction);
  }

  public void SetFaceDirection(float xValue = 0)
  {
   // Mathf.Sign returns 1 for zero, so 0 counts as facing right. With _faceDirection 1, a 0
   // returns here; with _faceDirection -3 it falls through, xValue becomes -3, and the branch
   // below only ensures the x scale is negative.
   if (Mathf.Sign(xValue) == Mathf.Sign(_faceDirection))
   {
    return;
   }

   if (xValue == 0)
   {
    xValue = _faceDirection;
   }

   // The x scale is negated only when its sign disagrees with the wanted facing, and the z scale
   // is written as 1.
   if (xValue > 0)
   {
    _faceDirection = xValue;
    if (_spriteRenderer.transform.localScale.x < 0)
    {
     _spriteRenderer.transform.localScale = new Vector3(_spriteRenderer.transform.localScale.x * -1, _spriteRenderer.transform.localScale.y, 1);
    }
   }
   else if (xValue < 0)
   {
    _faceDirection = xValue;
    if (_spriteRenderer.transform.localScale.x > 0)
    {
     _spriteRenderer.transform.localScale = new Vector3(_spriteRenderer.transform.localScale.x * -1, _spriteRenderer.transform.localScale.y, 1);
    }
   }
  }

  /// <summary>
  /// The sprite meshes go to a pooled exploding-corpse controller, which gets the hit direction.
  /// </summary>
  public virtual void PlayDeath(Vector2 hitDirection)
  {
   Main.Instance.PoolManager.GetExplodingCorpseController().StartExploding(hitDirection, _spriteMeshes);
  }


  /// <summary>
  /// The callbacks replace any earlier pair and are stored only when an Animator exists, so without
  /// one neither callback ever fires.
  /// </summary>
  public virtual void PlayAttack(Action startAttackCallback = null, Action finishAttackCallback = null)
  {
   if (ModelAnimator != null)
   {
    ModelAnimator.SetTrigger("Attack");
    ModelAnimator.SetBool("IsWalking", false);
    AttackStartCallback = startAttackCallback;
    AttackFinishCallback = finishAttackCallback;
   }
  }

  /// <summary>
  /// The ult callback goes into the start slot, so the animation event that calls LaunchAttack
  /// fires it. The (0, 0) call levels both arms.
  /// </summary>
  public void PlayUltAttack(Action callback = null)
  {
   if (ModelAnimator != null)
   {
    ModelAnimator.SetTrigger("Ult");
    AttackStartCallback = callback;
    SetArmsRotations(0,0);
   }
  }

  /// <summary>
  /// Speeds up the clip named attack, in any letter case, so it fits the cooldown in seconds, and
  /// never slows it. A 1.2 s clip with a 0.6 s cooldown gives factor 2; with a 2 s cooldown the
  /// factor stays 1. ModelAnimator must be set.
  /// </summary>
  public void AdjustAttackSpeed(float cooldown)
  {
   for (int i = 0; i < ModelAnimator.runtimeAnimatorController.animationClips.Length; i++)
   {
    if (ModelAnimator.runtimeAnimatorController.animationClips[i].name.Equals("attack",StringComparison.OrdinalIgnoreCase))
    {
     float factor = Mathf.Max(1, ModelAnimator.runtimeAnimatorController.animationClips[i].length / cooldown);
     ModelAnimator.SetFloat("AttackSpeed",factor);
    }
   }
  }

  public void ChangeAttackSpeed(float factor)
  {
   ModelAnimator.SetFloat("AttackSpeed", factor);
  }

  [AnimationEventCall("Attack")]
  public void LaunchAttack()
  {
   if (AttackStartCallback != null)
   {
    AttackStartCallback();
   }
   // The slot is cleared after firing so a second event in the same animation does not run the
   // callback again.
   AttackStartCallback = null;
  }

  [AnimationEventCall("Attack")]
  public void FinishAttack()
  {
   if (AttackFinishCallback != null)
   {
    AttackFinishCallback();
   }
   AttackFinishCallback = null;
  }

  /// <summary>
  /// Only OnFire has particles; other ids return without being stored. Adding an id that is already
  /// present throws from Dictionary.Add.
  /// </summary>
  public void AddBuff(BuffId buffId)
  {
   ParticlesGO particles = null;
   switch (buffId)
   {
    case BuffId.OnFire:
     particles = Main.Instance.PoolManager.GetParticles(ParticleType.OnFire);
     break;
   }
   if (particles == null)
   {
    return;
   }
   _buffs.Add(buffId, particles);
   // The particles are parented to the creature and placed at its origin so they move with it
   // until RemoveBuff disposes them.
   particles.transform.SetParent(transform, false);
   particles.transform.localPosition = Vector3.zero;
   particles.SetActive(true);
  }

  /// <summary>
  /// Ids with no stored particles are ignored.
  /// </summary>
  public void RemoveBuff(BuffId id)
  {
   ParticlesGO particles = null;
   if (_buffs.TryGetValue(id, out particles))
   {
    particles.Dispose();
    _buffs.Remove(id);
   }
  }


  /// <summary>
  /// The left arm changes only when the right angle is zero or the left angle is nonzero. A call
  /// with just a right angle leaves the left arm as it was, while (0, 0) resets both arms.
  /// </summary>
  public virtual void SetArmsRotations(float angleRight, float angleLeft = 0)
  {
   _rightArmController.SetAngle(angleRight);
   if (angleRight == 0 || angleLeft != 0)
   {
    _leftArmController.SetAngle(angleLeft);
   }
  }

  public void VisualizeHit(float soundVal)
  {
   // An object that is inactive in the hierarchy plays neither the sound nor the coroutine.
   if (!this.gameObject.activeInHierarchy)
   {
    return;
   }

   PlayHurtSound(soundVal);
   new Task(HitCor());
  }

  protected virtual void PlayHurtSound(float soundVal)
  {
   // A sound that is already playing is not restarted. soundVal doubles as the volume, so 0 skips
   // playback.
   if (AudioSource.clip != null && !AudioSource.isPlaying && soundVal > 0)
   {
    AudioSource.volume = soundVal;
    AudioSource.Play();
   }
  }

  /// <summary>
  /// The base version only waits half a second.
  /// </summary>
  protected virtual IEnumerator HitCor()
  {
   yield return new WaitForSeconds(0.5f);
  }

  /// <summary>
  /// Copies the first mesh's material once and gives that single copy to every mesh that already
  /// has a material. Per-creature changes such as SetBlockLight then stay off the shared asset.
  /// Meshes without a material stay without one.
  /// </summary>
  private void MakeMaterialsUnique()
  {
   Material sharedMaterial = null;

   //initialize sharedMaterial with any existing material from mesh
   if (_spriteMeshes.Count > 0)
   {
    sharedMaterial = new Material(_spriteMeshes[0].sharedMaterial);
   }

   //update all spritemeshes to use one same shared material
   foreach (Anima2D.SpriteMeshInstance spriteMesh in _spriteMeshes)
   {
    if (spriteMesh != null)
    {
     if (spriteMesh.sharedMaterial != null)
     {
      spriteMesh.sharedMaterial = sharedMaterial;
     }
    }
   }
  }

  public virtual void SetBlockLight(Vector4 blockLight)
  {
   // All meshes hold the same copied material, so every iteration writes to that one copy.
   foreach (Anima2D.SpriteMeshInstance spriteMesh in _spriteMeshes)
   {
    if (spriteMesh != null)
    {
     spriteMesh.sharedMaterial.SetVector("_BlockLight", blockLight);
    }
   }
  }

  public void UpdateContainerPosition(Bounds bounds)
  {
   // Places the container at the bounds' half-size less 0.5 on each axis: bounds 2 by 3 give (0.5,
   // 1.0, 0).
   _container.transform.localPosition = new Vector3(bounds.size.x / 2f - DISPLAYED_POSITION_OFFSET, bounds.size.y / 2f - DISPLAYED_POSITION_OFFSET, 0);
  }

  public void UpdateModelSize(Vector2 size)
  {
   // The current x-scale sign is kept so resizing does not undo the facing set by
   // SetFaceDirection. The two-argument Vector3 leaves the z scale at 0.
   float scalefactor = Mathf.Sign(_spriteRenderer.transform.localScale.x);
   _spriteRenderer.transform.localScale = new Vector3(size.x * scalefactor, size.y);
  }

  /// <summary>
  /// EntityController.Move replaces a computed 0 with 1 before calling this.
  /// </summary>
  public virtual void SetWalkAnimationSpeed(float speed)
  {
   ModelAnimator.SetFloat("WalkSpeed", speed);
  }
 }
}
