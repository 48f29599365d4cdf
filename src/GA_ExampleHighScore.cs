using UnityEngine;

public class GA_ExampleHighScore : MonoBehaviour
{
    /// <summary>
    /// The score is the time the ball stayed up; it is sent with where the ball fell.
    /// </summary>
    public static void GameOver(Vector3 position)
    {
        GA.API.Design.NewEvent("GameOver: " + position, Time.time);
    }
}
