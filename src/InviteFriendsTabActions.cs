/*
 * A tab handler for the invite-friends screen. It looks up the view and the dispatcher in Awake,
 * and DoActions reports every tab name as handled without acting on it.
 */
using UnityEngine;
using TeenPatti.Friends;

public class InviteFriendsTabActions : NGUITabActions
{
    private InviteFriendsView inviteFriendsView = null;
    private EventDispatcher eventDispatcher = null;

    void Awake()
    {
        inviteFriendsView = FindObjectOfType<InviteFriendsView>();
        eventDispatcher = FindObjectOfType<EventDispatcher>();
    }

    public override bool DoActions (string name)
	{
	    bool responded = true;
        return responded;

	}
}
