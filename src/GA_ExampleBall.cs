using UnityEngine;

public class GA_ExampleBall : MonoBehaviour
{
    public float Speed = 1;

	/// <summary>
	/// Starts mostly downward with a random sideways part in [-0.1, 0.1), scaled by Speed.
	/// </summary>
	void Start ()
    {
        // Setup initial velocity
        rigidbody.velocity = (new Vector3(Random.value * 0.2f - 0.1f, -1, 0) * Speed);
    }
	
	/// <summary>
	/// Speed is reset every frame, so the tiny downward force only bends the direction.
	/// </summary>
	void Update ()
    {
        // Apply a small force based on all other physics to make the game a little more fun
        rigidbody.AddForce(Vector3.down * 0.0001f);
        // Keep the ball going at the same speed it always does
        rigidbody.velocity = rigidbody.velocity.normalized * Speed;
    }
}
