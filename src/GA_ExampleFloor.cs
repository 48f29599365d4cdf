using UnityEngine;


public class GA_ExampleFloor : MonoBehaviour
{
    void Start ()
    {
        renderer.material.color = Color.red;
    }

    void OnCollisionEnter (Collision collision)
    {
        // needed since on collision enter gets a collision everytime a ball bounces off something
        if (collision.gameObject.name.Equals("Ball"))
        {
            // The position is read before Destroy, while the ball still exists.
            GA_ExampleHighScore.GameOver(collision.transform.position);
            Destroy(collision.gameObject);
        }
    }
}
