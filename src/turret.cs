/*
 * Runs two coroutine states. Patrol slowly turns the neck and searches for targets, first within
 * 20 units, then within 60. Fire turns the neck toward the target and shoots whatever the muzzle
 * ray hits. Each state starts the other and then ends, so one loop runs at a time. Die sets
 * m_bDead, which stops the running loop at its next pass, and turns the turret's rigidbodies
 * loose.
 */
using UnityEngine;
using System.Collections;

public class Turret : MonoBehaviour {
  public Transform TurretNeck;
  public Transform Muzzle;
  public float FiringRate = 4f;
  public bool RotateDuringPatrol = true;
  public ParticleSystem FiringEffect;
  public AudioSource DeathSound;
  public AudioSource ShootSound;
  public AudioSource PatrolSound;

  Transform m_transform;
  public Transform m_target;
  Quaternion m_targetLook;
  public float m_fireTimer;
  bool m_bDead;
  Transform m_thePlayer;
  public Collider LastFiredAt;
  LineRenderer m_sightLine;

  // Use this for initialization
  void Start() {
    m_transform = transform;
    m_sightLine = GetComponent<LineRenderer>();
    m_thePlayer = GameObject.FindWithTag("Player").transform;
    StartCoroutine(StatePatrol());
  }

  // Update is called once per frame
  void Update() {
    if (m_sightLine) {
      Vector3 dir = TurretNeck.TransformDirection(Vector3.forward);
      m_sightLine.SetPosition(0, TurretNeck.position);
      m_sightLine.SetPosition(1, TurretNeck.position + dir * 60f);
    }
  }

  bool CanSee(Transform target) {
    Vector3 dirToTarget = (target.position - TurretNeck.position).normalized;
    Vector3 sightDir = TurretNeck.TransformDirection(Vector3.forward);
    float dot = Vector3.Dot(sightDir, dirToTarget);
    // A dot product of 0.5 is cos 60 degrees, so targets must lie within 60 degrees of forward.
    if (dot < 0.5f) { // ~120 deg
      return false;
    }
    RaycastHit hit;
    if (Physics.Raycast(TurretNeck.position, dirToTarget, out hit)) {
      // The target counts as visible only when it is the first thing the ray reaches.
      return hit.transform == target;
    }
    return false;
  }

  /// <summary>
  /// Only layer 8 is searched. A visible Player wins at once; otherwise the nearest visible Bullet
  /// is kept. The method only ever replaces m_target, and patrol calls it with m_target null
  /// because the fire state hands back only after clearing it.
  /// </summary>
  void AcquireTarget(float radius) {
    int layermask = 1 << 8;
    Collider[] targets = Physics.OverlapSphere(TurretNeck.position, radius, layermask);
    foreach (Collider col in targets) {
      bool isBullet = col.tag == "Bullet";
      bool isPlayer = col.tag == "Player";
      Transform t = col.transform;
      if (isBullet || isPlayer) {
        if (CanSee(t)) {
          if (isPlayer) {
            m_target = t;
            return;
          } else if (isBullet) {
            if (m_target == null) {
              m_target = t;
            } else if (Vector3.Distance(TurretNeck.position, t.position) < Vector3.Distance(TurretNeck.position, m_target.position)) {
              m_target = t;
            }
          }
        }
      }
    }
  }

  IEnumerator StatePatrol() {
    while (!m_bDead) {
      if (Vector3.Distance(m_transform.position, m_thePlayer.position) < 20) {
        if (!PatrolSound.isPlaying) {
          PatrolSound.Play();
        }
      } else {
        PatrolSound.Stop();
      }
      if (RotateDuringPatrol) {
        Vector3 rotateTowards = TurretNeck.eulerAngles;
        rotateTowards.x = 0;
        // Each frame the yaw target moves 20 degrees per second, pitch and roll go toward zero,
        // and the neck turns at most 1 degree per frame.
        rotateTowards.y += 20 * Time.deltaTime;
        rotateTowards.z = 0;
        TurretNeck.rotation = Quaternion.RotateTowards(TurretNeck.rotation, Quaternion.Euler(rotateTowards), 1f);
      }
      // The near search runs first, so a visible bullet 10 units away is chosen over a player 40
      // units away.
      AcquireTarget(20);
      if (m_target) {
        PatrolSound.Stop();
        StartCoroutine(StateFire());
        yield break;
      } else {
        AcquireTarget(60);
        if (m_target) {
          PatrolSound.Stop();
          StartCoroutine(StateFire());
          yield break;
        }
      }
      yield return null;
    }
  }

  IEnumerator StateFire() {
    while (!m_bDead) {
      if (m_fireTimer > 0)
        m_fireTimer -= Time.deltaTime;

      // A target whose collider has been disabled, such as a turned-off trigger or dead turret
      // part, is dropped.
      if (m_target && !m_target.collider.enabled) {
        m_target = null;
      }
      if (m_target == null) {
        StartCoroutine(StatePatrol());
        yield break;
      }

      // Aims 0.8 units up the target's local y axis and turns at most 10 degrees per frame. Shots
      // follow the muzzle's own forward, so the turret may not yet be aimed at the target.
      m_targetLook = Quaternion.LookRotation(m_target.TransformPoint(Vector3.up * 0.8f) - TurretNeck.position);
      TurretNeck.rotation = Quaternion.RotateTowards(TurretNeck.rotation, m_targetLook, 10f);

      // With FiringRate 4, shots come every 0.25 seconds. The cooldown only counts down while this
      // state runs.
      if (m_fireTimer <= 0) {
        RaycastHit hit;
        Vector3 dir = Muzzle.TransformDirection(Vector3.forward);
        if (Physics.Raycast(Muzzle.position, dir, out hit)) {
          if (hit.collider.tag == "Player") {
            FiringEffect.Play();
            ShootSound.Play();
            PlayerHealth ph = hit.collider.GetComponent<PlayerHealth>();
            // The hit collider's object must carry PlayerHealth and CharacterImpactReceiver: each
            // shot deals 20 damage and pushes the player along the ray with strength 10.
            ph.TakeDamage(20);
            m_fireTimer = 1f / FiringRate;
            CharacterImpactReceiver cir = hit.collider.GetComponent<CharacterImpactReceiver>();
            cir.AddImpact(dir, 10);
          } else if (hit.collider.tag == "Bullet") {
            FiringEffect.Play();
            ShootSound.Play();
            hit.collider.SendMessage("Explode");
            m_fireTimer = 1f / FiringRate;
            if (hit.transform == m_target) {
              m_target = null;
            }
          } else if (hit.rigidbody) {
            FiringEffect.Play();
            ShootSound.Play();
            // The ray direction is unit length, so this applies an impulse of magnitude 1 at the
            // hit point.
            hit.rigidbody.AddForceAtPosition(dir, hit.point, ForceMode.Impulse);
            m_fireTimer = 1f / FiringRate;
          } else {
            // Any other hit, such as a wall between muzzle and target, drops the target, and
            // patrol resumes on the next pass.
            m_target = null;
          }
        }
        // This records the collider the ray hit on this attempt.
        LastFiredAt = hit.collider;
      }
      yield return null;
    }
  }

  /// <summary>
  /// Makes each child rigidbody physical with an enabled collider. It applies the caller's
  /// explosion with an upward modifier of 20, then a fixed push of 200 from the turret's centre
  /// within radius 10.
  /// </summary>
  public void Die(float power, Vector3 explodePos, float radius) {
    Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
    foreach (var rigbod in rigidbodies) {
      rigbod.collider.enabled = true;
      rigbod.isKinematic = false;
      rigbod.AddExplosionForce(power, explodePos, radius, 20f);
      rigbod.AddExplosionForce(200, m_transform.position, 10, 200);
    }
    collider.enabled = false;
    m_bDead = true;
    audio.Stop();
    DeathSound.Play();
  }
}
