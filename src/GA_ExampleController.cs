using UnityEngine;

public class GA_ExampleController : MonoBehaviour
{
    public  float Speed             = 1;
    public  float MaxVelocityChange = 10;

	void Update ()
    {
        // Calculate how fast we should be moving
        Vector3 targetVelocity = new Vector3(Input.GetAxis("Horizontal"), 0, 0);
        targetVelocity *= Speed;

        // Apply a force that attempts to reach our target velocity
        Vector3 velocity = rigidbody.velocity;
        Vector3 velocityChange = (targetVelocity - velocity);
        // Caps the change per frame. For example, target 5 and current -8 give 13, clamped to 10.
        velocityChange.x = Mathf.Clamp(velocityChange.x, -MaxVelocityChange, MaxVelocityChange) ;
        // Only x is driven; y and z are left to gravity and collisions.
        velocityChange.y = 0;
        velocityChange.z = 0;

        // VelocityChange ignores mass, so this is a direct velocity change.
        rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);
    }
}
