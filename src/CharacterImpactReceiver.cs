/*
 * Pushes a CharacterController away from blasts: AddImpact adds a velocity divided by mass, and
 * Update moves the character by it while it decays.
 */
using UnityEngine;

public class CharacterImpactReceiver : MonoBehaviour
{
    private CharacterController character;
    public float mass = 3.0f;
    private Vector3 impact = Vector3.zero;
    private Gun m_gun;

    void Start()
    {
        character = GetComponent<CharacterController>();
        m_gun = GetComponentInChildren<Gun>();
    }
    public void AddImpact(Vector3 dir, float force)
    {
        dir.Normalize();
        // A downward blast direction is flipped upward so the push never drives the character
        // down.
        if (dir.y < 0) dir.y = -dir.y;
        if (m_gun.armed)
        {
            impact += dir.normalized * force / mass;
        }
        else
        {
            // When the gun is not armed, only a quarter of the force is applied.
            impact += dir.normalized * (force * 0.25f) / mass;
        }
    }
    void Update()
    {
        if (impact.magnitude > 0.2f) character.Move(impact * Time.deltaTime);
        impact = Vector3.Lerp(impact, Vector3.zero, 5 * Time.deltaTime);
    }
}
