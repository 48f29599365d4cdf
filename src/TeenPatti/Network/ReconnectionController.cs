/*
 * Keeps a Connection alive: it polls every frame for the moment the link comes up or drops, and on
 * a drop starts a TryReconnect loop. That loop retries every 0.5 s and escalates to a warning
 * after repeated failures. Reconnecting also starts from LateUpdate, 8 s into an outage or when
 * reachability reports no network. It starts too from SetConnectionBlocked(false) while the link
 * is down. Pausing the app drops the link on purpose and resuming reconnects. Nothing runs until
 * Initialize supplies the connection, and pause handling waits for the first observed connection.
 */
using System;
using System.Collections;

using UnityEngine;

using BranoVex.Network;
using BranoVex.Network.Packets;

using TeenPatti.Notification;
using TeenPatti.Network;

namespace TeenPatti.Network
{
    public class ReconnectionController : MonoBehaviour
    {
        /// <summary>
        /// Seconds without a connection before LateUpdate starts its own reconnect loop.
        /// </summary>
        private const float DC_TIME_TO_SHOW_POPUP = 8f;
        /// <summary>
        /// Interval between reachability checks while the connection reports connected.
        /// </summary>
        private const float WAIT_TIME_TO_CHECK_CONNECTION = 8f;
        /// <summary>
        /// Seconds after a pause-driven disconnect before the loading screen offers a retry button.
        /// </summary>
        private const float DELAY_SECONDS_SHOW_LOADING_RETRY_BUTTON = 20f;

		/// <summary>
		/// Becomes true on the first observed connection; until then OnApplicationPause does
		/// nothing.
		/// </summary>
		private bool initialized;
        private Connection connection;
        private PacketReceivedService packetReceivedService;

        /// <summary>
        /// Last state seen by DetectDisconnection; comparing it with connection.Connected finds the
        /// frame the link came up or dropped.
        /// </summary>
        private bool connected;
        private bool paused;

        /// <summary>
        /// When set, a disconnect shows a popup that quits the application instead of reconnecting.
        /// </summary>
        public bool IsAccountInUse = false;

        private GameView gameView;
        private EventDispatcher eventDispatcher;
        private TeenPattiSceneManager sceneManager;

        public bool IsReconnectBlocked { get; private set; }

        private bool disconnectedPopupVisible;
        private bool hasShownCheckInternetPopup;
        private bool hasBegunTryingToReconnect;
        /// <summary>
        /// Counts reconnect attempts in one outage; reset only when DetectDisconnection sees a new
        /// connection.
        /// </summary>
        private int disconnectedPopupCount = 0;
		private float dcTime=0;
		private float timeToCheckConnection=0;

		void Awake()
		{
			gameView = FindObjectOfType<GameView>();
			eventDispatcher = FindObjectOfType<EventDispatcher>();
			sceneManager = FindObjectOfType<TeenPattiSceneManager>();
		}

        public void SetConnectionBlocked(bool blocked)
        {
            IsReconnectBlocked = blocked;
            if(!blocked)
            {
                // Unblocking while disconnected starts reconnecting at once rather than waiting
                // for the next detected drop.
                if(!connection.Connected)
                {
                    StartCoroutine(TryReconnect());
                }
            }
        }

        public void Initialize(Connection connection, PacketReceivedService packetReceivedService)
        {
            this.connection = connection;
            this.packetReceivedService = packetReceivedService;

            // Polls every frame from now on; LateUpdate skips its checks until this has set the
            // connection.
            StartCoroutine(ReconnectionKeeperLoop());
        }

        void OnApplicationPause(bool paused)
        {
			if(!initialized) return;
			
            // Stored first, so any running TryReconnect loop stops while paused.
            this.paused = paused;

            if(paused && connected)
            {
                Debug.Log("Game paused. Disconnecting from server");
                // connected is cleared before disconnecting, so DetectDisconnection does not see
                // this as a drop and rerun its disconnect path.
                connected = false;
                connection.Disconnect();
                eventDispatcher.StoreDisconnectionTime();
				gameView.Loading=true;
				
				Helper.ExecuteAfter(DELAY_SECONDS_SHOW_LOADING_RETRY_BUTTON, () => 
				{
					gameView.ShowLoadingRetryButton();
				});
            }
            else
            {
                // Also reached when pausing while already disconnected; paused is then true, so
                // the TryReconnect loop started by OnDisconnected exits after its first wait
                // without trying.
                Debug.Log("Game resumed, reconnecting");
                OnDisconnected();
            }
        }

        private IEnumerator ReconnectionKeeperLoop()
        {
            while (true)
            {
                DetectDisconnection();

                yield return 0;
            }
        }

        private void DetectDisconnection()
        {
            // Nothing is detected while paused; the resume branch of OnApplicationPause handles
            // reconnecting.
            if(!paused)
            {
                if (JustConnected())
                {
					initialized = true;
                    connected = true;
					
					dcTime = 0;
					
					if(disconnectedPopupVisible) {
						disconnectedPopupVisible = false;
						gameView.HideDisconnectedPopup();
					}
					
                    hasShownCheckInternetPopup = false;
                    disconnectedPopupCount = 0;
                }

                if (JustDisconnected())
                {
                    connected = false;
                    connection.Disconnect();
                    eventDispatcher.StoreDisconnectionTime();

                    Debug.Log("Detected disconnection step 1 running packets");
                    // Packets that arrived before the drop are processed before the disconnect
                    // event and any reconnect start.
                    packetReceivedService.ExecuteReceivedPacketTask();

                    Debug.Log("Detected disconnection step 2, checking for reconnection.");
                    OnDisconnected();
                }
            }
        }
        
        private void OnDisconnected()
        {
            eventDispatcher.OnDisconnected();
			
            if (IsAccountInUse)
            {
                disconnectedPopupVisible=true;

				gameView.ShowDisconnectedPopup(
					"Disconnected" , 
					"Your account has been logged in from another device" , 
					true , 
					new Action(() =>
                    {
						Application.Quit();
                    })
                );
            }
            else if(!IsReconnectBlocked)
            {
                StartCoroutine(TryReconnect());
            }
            else
            {
                Debug.Log("Reconnection is blocked!!");
            }
        }


        private IEnumerator TryReconnect()
        {
            yield return new WaitForSeconds(0.1f);

            while (!connection.Connected && !paused && !IsReconnectBlocked)
            {
                // The post-increment compares the old count, so the warning comes on the fifth
                // started attempt, and hasShownCheckInternetPopup limits it to once per outage.
                if (!connection.Connecting)
                {
                    // Show disconnect popup after repeated failed connection attempts
                    if(disconnectedPopupCount++ > 3 && !hasShownCheckInternetPopup)
                    {
                        // If in login or play now screen then show check internet Connection view as disconnect popup will be hidden in these scenes
                        if(sceneManager.IsScreenActive<LoginScreenView>() || (sceneManager.IsScreenActive<PlayNowScreenView>() && sceneManager.GetScreenView<PlayNowScreenView>().isCurrentlyJoiningAGame))
                        {
                            GameNotificationPopupView.instance.ShowNotification("[FF0000]Connection Issues", "[FF0000]Poor internet connection detected.  It may take some time to load the game. Please wait.");
                        }
                        else
                        {
                            // Checked again because a block can be set while this coroutine waits.
                            if(!IsReconnectBlocked)
                            {
                                // Show disconnected popup
                                disconnectedPopupVisible = true;
                                gameView.ShowDisconnectedPopup("Disconnected", "You have been disconnected, attempting to reconnect...\n[FF0000]Please check your internet connection.", false);
                            }
                        }

                        // Reported once per outage to the analytics services.
                        GA.API.Design.NewEvent("Long_Disconnect_Event");
                        LocalyticsManager.TagEvent("Long_Disconnect_Event");
                        hasShownCheckInternetPopup = true;
                    }

                    connection.ConnectToLastEndPoint();
                }

                yield return new WaitForSeconds(0.5f);
            }
        }

        private bool JustDisconnected()
        {
            // True only on the first check after the drop, since DetectDisconnection clears
            // connected right away.
            return connected && !connection.Connected;
        }

        private bool JustConnected()
        {
            return !connected && connection.Connected;
        }

		void LateUpdate()
		{
			// Start re-establishing connection after 8 seconds
			if(connection != null && !connection.Connected)
			{
				dcTime += Time.deltaTime;
				// Runs once per outage, because hasBegunTryingToReconnect is cleared only on
				// reconnect; with dcTime reset on connect, the loop starts 8 s after this method
				// first sees the link down.
				if(dcTime >= DC_TIME_TO_SHOW_POPUP && !hasBegunTryingToReconnect)
				{
					StartCoroutine(TryReconnect());
					hasBegunTryingToReconnect = true;
				}
			}
			// If client thinks is connected, consistently check network availability 
			else 
			{
				// Check for network availability after WAIT_TIME_TO_CHECK_CONNECTION
				if(timeToCheckConnection < Time.time)
				{
					// Schedules the next check first, so checks happen at most once every 8 s.
					timeToCheckConnection = Time.time + WAIT_TIME_TO_CHECK_CONNECTION;						
					
					// If network is not available after WAIT_TIME_TO_CHECK_CONNECTION then try reconnecting
					if(Application.internetReachability == NetworkReachability.NotReachable)
					{
						// TryReconnect only tries while Connected is false, so if the connection
						// still reports connected after its 0.1 s wait the coroutine ends without
						// an attempt.
						StartCoroutine(TryReconnect());
						hasBegunTryingToReconnect = true;
					}
				}
			}
			
			// Hide disconnect popup when connected
			if(connection != null && connection.Connected)
			{
				// Runs every frame while connected, so the popup is hidden and the outage flags
				// reset however the connection was restored.
				gameView.HideDisconnectedPopup();
				disconnectedPopupVisible = false;
				
				hasBegunTryingToReconnect = false;
				hasShownCheckInternetPopup = false;
				
				dcTime = 0;
			}
		}
    }
}
