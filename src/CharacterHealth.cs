/*
 * Holds a character's health, set to 100 on Start and clamped to 0–100 whenever it is assigned.
 */
using UnityEngine;

public class CharacterHealth : MonoBehaviour
{
    private float m_health;
    public float health
    {
        get { return m_health; }
        set { m_health = Mathf.Clamp(value, 0.0f, 100.0f); }
    }
	// Use this for initialization
	void Start()
    {
        m_health = 100.0f;
	}
}
