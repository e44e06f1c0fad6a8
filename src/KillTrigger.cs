/*
 * Sends Msg_Strike to the PlayerController of any object on the Characters layer that collides
 * with this one.
 */
using UnityEngine;

public class KillTrigger : MonoBehaviour
{

    public void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.gameObject.layer == Layers.characterLayer)
        {
            PlayerController controller = coll.transform.GetComponent<PlayerController>();
            controller.SendMessage("Msg_Strike");

        }
    }
}
