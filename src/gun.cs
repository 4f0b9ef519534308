/*
 * Runs the player's gun. While armed, holding Fire1 launches a bullet rigidbody from the tip,
 * waits 1/RateOfFire seconds before the next shot, and kicks the gun back briefly. Fire2 swaps
 * between the armed and holstered poses over half a second. Start takes the editor pose as the
 * armed pose and derives the other poses from it; Update plays the blends and LateUpdate reads
 * input.
 */
using UnityEngine;

public class Gun : MonoBehaviour {
  public Transform Eyeball;
  public Transform GunTip;
  public Rigidbody BulletPrefab;
  public Texture2D ReticuleTexture;
  public float RateOfFire = 0.5f;
  public ContrastEnhance ShieldEffect;
  public ParticleSystem MuzzleFlash;

  private Transform m_transform;
  private float m_fireTimer;
  private bool m_bArmed;
  private Vector3 m_armedPos;
  private Quaternion m_armedRotation;
  private Vector3 m_unarmedPos;
  private Quaternion m_unarmedRotation;

  private Lerper m_armedLerp = new Lerper();
  private Lerper m_fireLerp = new Lerper(EasingType.ExpoEaseOut);
  private Vector3 m_recoilPosition;

  public bool armed { get { return m_bArmed; } }

  void Start() {
    m_transform = transform;
    m_armedPos = m_transform.localPosition;
    m_armedRotation = m_transform.localRotation;
    // The holstered pose sits 0.5 units back along the parent's z axis and is tipped 90 degrees
    // about local x; the recoil pose sits 0.35 units back.
    m_unarmedPos = m_armedPos - Vector3.forward * 0.5f;
    m_unarmedRotation = m_armedRotation * Quaternion.AngleAxis(90, Vector3.right);
    m_recoilPosition = m_armedPos - Vector3.forward * 0.35f;
    m_bArmed = true;
  }

  void OnGUI() {
    if (m_bArmed && m_armedLerp.done) {
      Vector2 pos = new Vector2(Screen.width / 2, Screen.height / 2);
      int size = 40;
      // Integer halving centres the 40-pixel square: at 1920x1080 the rect is (940, 520, 40, 40).
      GUI.DrawTexture(new Rect(pos.x - size / 2, pos.y - size / 2, size, size), ReticuleTexture, ScaleMode.ScaleToFit);
    }
  }

  void Update() {
    if (!m_fireLerp.done) {
      m_fireLerp.Update();
      m_transform.localPosition = Extensions.Lerp(m_recoilPosition, m_armedPos, m_fireLerp.value);
    }
    if (!m_armedLerp.done) {
      m_armedLerp.Update();
      // This runs after the recoil blend, so during a swap its position wins. The shield threshold
      // is value minus one, going from -1 to 0.
      m_transform.localPosition = Extensions.Lerp(m_unarmedPos, m_armedPos, m_armedLerp.value);
      m_transform.localRotation = Quaternion.Lerp(m_unarmedRotation, m_armedRotation, m_armedLerp.value);
      ShieldEffect.threshhold = m_armedLerp.value - 1;
    }
  }

  void LateUpdate() {
    if (m_fireTimer > 0) {
      m_fireTimer -= Time.deltaTime;
    }
    if (m_bArmed && Input.GetButton("Fire1") && m_fireTimer <= 0) {
      Rigidbody bullet = (Rigidbody)Instantiate(BulletPrefab, GunTip.position, GunTip.rotation);
      bullet.solverIterationCount = 50;
      const float force = 20;
      RaycastHit hit;
      // Aims from the tip at the first non-trigger point on the eye's line, so the shot converges
      // where the reticule points. With no such hit, it aims 5 units ahead of the eye.
      if (Physics.Raycast(Eyeball.position, Eyeball.TransformDirection(Vector3.forward), out hit)
        && !hit.collider.isTrigger) {
        bullet.AddForce((hit.point - GunTip.position).normalized * force, ForceMode.Impulse);
      } else {
        bullet.AddForce((Eyeball.TransformPoint(Vector3.forward * 5) - GunTip.position).normalized * force, ForceMode.Impulse);
      }
      m_fireTimer = 1f / RateOfFire;
      m_fireLerp.Begin(0, 1, 0.25f);
      MuzzleFlash.Play();
      audio.Play();
    }
    // Waiting for the swap to finish keeps a second press from reversing it midway.
    if (m_armedLerp.done && Input.GetButtonDown("Fire2")) {
      m_bArmed = !m_bArmed;
      if (m_bArmed) {
        m_armedLerp.Begin(0, 1, 0.5f);
      } else {
        m_armedLerp.Begin(1, 0, 0.5f);
      }
    }
  }
}
