/*
 * Makes one chip hop up and back down over several fixed updates, then calls a callback and
 * returns it to its start position.
 */
using UnityEngine;
using System.Collections;

public class Chip : MonoBehaviour {
	
	private float elapsedTime;

    private System.Action actionComplete;

    private float jumpAmount = 0.0075f;

    public void AddToJumpAmount(float amount)
    {
        // Replaces the step size rather than adding to it.
        jumpAmount = amount;
    }

    IEnumerator JumpCo(Vector3 startPos)
    {
        Vector3 pos = startPos;
        float totalJumpUp = 0;

        // The sum is jumpAmount times 0 to 5, that is 15 times it. E.g. 0.0015 gives a rise of
        // 0.0225 in six equal steps of 0.00375.
        for (int i = 0; i < 6; i++)
        {
            totalJumpUp += jumpAmount * i;
        }

        float increment = totalJumpUp / 6;

        for (int i = 0; i < 6; i++)
        {
            pos = new Vector3(pos.x, pos.y + increment, pos.z);

            transform.position = pos;

            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
         
        // The fall steps are 5, 4 and so on down to 0 times jumpAmount, also 15 times it in total.
        for (int i = 5; i >= 0; i--)
        {
            pos = new Vector3(pos.x, pos.y - jumpAmount * i, pos.z);

            transform.position = pos;

            yield return new WaitForFixedUpdate();
        }

        if (actionComplete != null)
        {
            actionComplete();
        }

        transform.position = startPos;
    }

    public void Jump(System.Action actionComplete)
    {
        this.actionComplete = actionComplete;
        // Unity cannot start a coroutine on an inactive object, so an inactive chip skips the hop
        // and never calls actionComplete.
        if (gameObject.activeInHierarchy != false && gameObject.activeSelf != false)
        {
            StartCoroutine(JumpCo(transform.position));
        }
    }
}
