/*
 * Callback contract for a TapjoyEvent's lifecycle: send success or failure, content shown or
 * hidden, and action requests.
 */
using UnityEngine;

public interface ITapjoyEvent {

	void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
	void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
	void ContentDidAppear(TapjoyEvent tapjoyEvent);
	void ContentDidDisappear(TapjoyEvent tapjoyEvent);
	void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest tapjoyEventRequest);

}
