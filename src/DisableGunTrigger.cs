/*
 * When the player enters, deactivates the assigned gun, disables its health component and turns
 * this trigger off so it fires once.
 */
using UnityEngine;

public class DisableGunTrigger : MonoBehaviour
{
    public GameObject Gun;
    public PlayerHealth Health;
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            Gun.SetActiveRecursively(false);
            Health.enabled = false;
            collider.enabled = false;
        }
    }
}
