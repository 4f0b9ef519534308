/*
 * A projectile that swells over time and bursts when it reaches full size or strikes a player,
 * turret, door block or explode-tagged object. Update grows it, raises its hum's volume and pitch,
 * tints it toward red and runs the post-explosion countdown. Any other collision only plays a
 * rate-limited bounce sound. Explode pushes and damages players, destroys turrets and door blocks,
 * and shoves other rigidbodies within a radius tied to the bullet's current size. It then hides
 * the bullet and plays its effects, and the object is destroyed five seconds later.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public AudioSource BounceSound;
    public AudioSource ExplodeSound;

    private const int EXPLODE_SCALE = 10;

    private Transform m_transform;
    private Rigidbody m_body;
    /// <summary>
    /// Growth factor applied to the starting scale; from 0.5 it climbs by 2 per second, so an
    /// untouched bullet reaches EXPLODE_SCALE after 4.75 seconds.
    /// </summary>
    private float m_scale = 0.5f;
    private Vector3 m_startingScale;
    private ParticleSystem m_vfx;
    /// <summary>
    /// Zero while the bullet is live; Explode sets it to 5, which stops growth and starts the
    /// countdown to destruction.
    /// </summary>
    private float m_deathTimer;
    private float m_bounceTimer;
    private Renderer m_renderer;
    private AudioSource m_audio;

	// Use this for initialization
	void Start()
    {
        m_transform = transform;
        m_body = rigidbody;
        m_startingScale = m_transform.localScale;
        m_transform.localScale = m_startingScale * m_scale;
        m_vfx = GetComponentInChildren<ParticleSystem>();
        m_renderer = renderer;
        m_audio = audio;
        m_audio.volume = 0.0f;
	}
	
	// Update is called once per frame
	void Update()
    {
        if (m_deathTimer == 0.0f)
        {
            m_scale += Time.deltaTime*2.0f;
            m_transform.localScale = m_startingScale * m_scale;

            float startPercent = m_scale / EXPLODE_SCALE;
            // At scale 0.5 the ratio is 0.05, giving volume 0.24 and pitch 0.55; at full size they
            // rise to 1.0 and 1.5.
            m_audio.volume = 0.2f + 0.8f * startPercent;
            m_audio.pitch = 0.5f + startPercent;

            if (m_scale >= EXPLODE_SCALE)
            {
                Explode();
            }
        }

        m_renderer.material.color = Color.Lerp(Color.white, Color.red, m_scale / EXPLODE_SCALE);

        if (m_deathTimer > 0)
        {
            m_deathTimer -= Time.deltaTime;
            if (m_deathTimer <= 0)
            {
                Destroy(gameObject);
            }
        }

        if (m_bounceTimer > 0)
        {
            m_bounceTimer -= Time.deltaTime;
        }
	}

    void FixedUpdate()
    {
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Player" ||
            collision.collider.tag == "Turret" ||
            collision.collider.tag == "DoorCube" ||
            collision.collider.tag == "ExplodeBullets")
        {
            print("Bullet hit " + collision.collider.name + " with material " + collision.collider.material);
            Explode();
        }
        else
        {
            // The 0.25-second cooldown keeps repeated contacts from replaying the bounce sound.
            if (m_bounceTimer <= 0)
            {
                BounceSound.Play();
                m_bounceTimer = 0.25f;
            }
        }
    }

    void Explode()
    {
        m_audio.Stop();
        // Radius and force follow the rendered size: with a half-width of 1 unit the radius is 4
        // and the force 400, and a player gets a third of that force as both knockback and damage.
        Collider[] colliders = Physics.OverlapSphere(transform.position, renderer.bounds.extents.x*4);
        float explodeForce = renderer.bounds.extents.x * 4 * 100;
        Vector3 position = transform.position;
        float radius = renderer.bounds.extents.x * 4;

        foreach (Collider hit in colliders)
        {
            if (!hit)
                continue;

            if (hit.tag == "Player")
            {
                Vector3 forceDir = (hit.transform.position - position).normalized;

                CharacterImpactReceiver impact = hit.GetComponent<CharacterImpactReceiver>();

                float forceToAdd = explodeForce / 3.0f;

                impact.AddImpact(forceDir, forceToAdd);

                PlayerHealth playerHealth = hit.GetComponent<PlayerHealth>();
                playerHealth.TakeDamage(forceToAdd);
            }
            else if (hit.tag == "Turret")
            {
                Turret turret = hit.GetComponent<Turret>();
                turret.Die(explodeForce, position, radius);
            }
            else if (hit.tag == "DoorCube")
            {
                DoorCube door = hit.GetComponent<DoorCube>();
                door.Explode();
            }
            else if (hit.rigidbody)
            {
                hit.rigidbody.AddExplosionForce(explodeForce, position, radius, 3.0f);
            }
        }
        print("Bullet exploded.");
        renderer.enabled = false;
        collider.enabled = false;
        if (m_vfx)
        {
            // The burst effect is scaled by the bullet's size at the moment it exploded.
            m_vfx.startSize *= 0.5f + m_scale;
            m_vfx.startSpeed *= 0.5f + m_scale;
            m_vfx.Play();
        }
        if (ExplodeSound)
        {
            ExplodeSound.Play();
        }
        m_deathTimer = 5.0f;
    }
}
