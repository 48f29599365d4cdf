/*
 * Loads a particle prefab from Resources at start; on each fixed step that sees A pressed, clones
 * it as a child at unit scale, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MySpriteParticleSystem : MonoBehaviour
{
    private GameObject _particle;

    // Use this for initialization
    private void Start ()
    {
        _particle = Resources.Load("Game/Game/MyParticle") as GameObject;
    }

    private void FixedUpdate ()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            var newParticle = Instantiate(_particle) as GameObject;
            newParticle.transform.localScale = Vector3.one;
            newParticle.transform.parent = transform;
        }
    }
}
