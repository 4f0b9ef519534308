/*
 * A destructible door block that jitters its texture offset and scale every frame; Explode hides
 * it, stops its collisions and plays a particle effect created at Start.
 */
using UnityEngine;

public class DoorCube : MonoBehaviour
{
    public ParticleSystem ExplodeFX;
    private ParticleSystem m_vfx;
    private Material m_material;
    private Transform m_transform;
    private Vector3 m_baseScale;

	// Use this for initialization
	void Start()
    {
        if (ExplodeFX)
        {
            // The effect is spawned up front at the block's position and rotation, so Explode only
            // needs to play it.
            m_vfx = Instantiate(ExplodeFX, transform.position, transform.rotation) as ParticleSystem;
        }
        m_material = renderer.material;
        m_transform = transform;
        m_baseScale = m_transform.localScale;
	}

    public void Explode()
    {
        renderer.enabled = false;
        collider.enabled = false;
        if (m_vfx)
            m_vfx.Play();
    }
	
	// Update is called once per frame
	void Update()
    {
        m_material.mainTextureOffset = new Vector2(Random.value * 10, Random.value * 10);
        m_transform.localScale = m_baseScale * Random.Range(0.98f, 1.02f);
	}
}
