using UnityEngine;
using MoreMountains.Tools;


namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// Turns a swipe of the first touch into a single button-down message to InputManager per
	/// gesture.
	/// </summary>
	public class InputMobileController : MonoBehaviour 
	{
		/// <summary>
		/// instance is set in Start, so scripts reading this earlier get null.
		/// </summary>
		public static InputMobileController Instance
		{
			get { return instance; }
		}

		private static InputMobileController instance;

		private Vector2 touchPosition = new Vector2();
        
        private bool lockAction; // If currently doing an action we don't wanna another action to be recorded at the same time

        /// <summary>
        /// Thresholds are in screen pixels. A horizontal swipe must move more than 15 and a
        /// vertical one more than 10.
        /// </summary>
        private float swipeResistanceX = 15.0f;

        private float swipeResistanceY = 10.0f;

        public SwipeDirection Direction { get; set; }

        // Use this for initialization
        void Start(){
			instance = this;
            lockAction = false;
        }

        // Update is called once per frame
        void Update()
        {
            //at the beginning of every frame "reset" the swipe
            //meaning no buttons are currently pressed
            Direction = SwipeDirection.None;

            //first we useing the lock in case some action is already happening
            //then we check the amount of touch
            //we record the first touch position
            if (!lockAction && Input.touchCount > 0)
            { // A touch happened.

                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    // Record the first touch position. Record it to calculate the distance which they have swiped
                    touchPosition = Input.GetTouch(0).position;
                }
            }

            // while the touch moves we compare its position with the first one
            // after that we got all the required information ot calculate the swipe delta
            if (!lockAction && Input.touchCount > 0)
            { // A touch happened.

                // The delta is start minus current, so a move to the right gives negative x, and
                // upward gives negative y since screen y grows upward.
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    string methodName;
                    // Calculate the distance which they have swiped
                    Vector2 deltaSwipe = touchPosition - Input.GetTouch(0).position;

                    // The larger axis wins, and equal magnitudes give no direction. For example,
                    // (-20, 5) gives Right, (3, -12) gives Up, and (12, 4) gives nothing because
                    // 12 is not above 15.
                    if (Mathf.Abs(deltaSwipe.x) > Mathf.Abs(deltaSwipe.y))
                    {
                        if (Mathf.Abs(deltaSwipe.x) > swipeResistanceX)
                        {
                            //Swiped in Horizontal direction 
                            Direction |= (deltaSwipe.x < 0) ? SwipeDirection.Right : SwipeDirection.Left;

                            // Locking here means the rest of the same touch sends nothing more
                            // until it ends.
                            lockAction = true;

                            //For realtime balancing of the deltas for the Horizontal axis
                            Debug.Log("\nDeltaSwipeX: " + Mathf.Abs(deltaSwipe.x));
                            Debug.Log("DeltaSwipeY: " + Mathf.Abs(deltaSwipe.y));

                        }
                    }
                    else if (Mathf.Abs(deltaSwipe.y) > Mathf.Abs(deltaSwipe.x) && Mathf.Abs(deltaSwipe.y) > swipeResistanceY)
                    {
                        //Swiped in Vertical direction 
                        Direction |= (deltaSwipe.y < 0) ? SwipeDirection.Up : SwipeDirection.Down;

                        lockAction = true;

                        //For realtime balancing of the deltas for the Vertical axis
                        Debug.Log("\nDeltaSwipeX: " + Mathf.Abs(deltaSwipe.x));
                        Debug.Log("DeltaSwipeY: " + Mathf.Abs(deltaSwipe.y));
                    }

                    //we decided which direction it has been, let's find the corrisponding buttonDown method
                    switch (Direction)
                    {
                        case SwipeDirection.Left:
                            methodName = "LeftButtonDown";
                            break;
                        case SwipeDirection.Right:
                            methodName = "RightButtonDown";
                            break;
                        case SwipeDirection.Up:
                            methodName = "UpButtonDown";
                            break;
                        case SwipeDirection.Down:
                            methodName = "DownButtonDown";
                            break;
                        // None, meaning below threshold, maps to a name that is never sent, so
                        // small moves just keep tracking from the first position.
                        default:
                            methodName = "MainActionButtonDown";
                            break;
                    }

                    if (methodName != "MainActionButtonDown")
                    {
                        Debug.Log("Called: " + methodName);
                        //send the button down to the input manager, which will propagate the event through the game
                        InputManager.Instance.SendMessage(methodName);
                    }
                }
            }

            //If everything has finished let's reset the lock
            if (Input.touchCount > 0)
            { // A touch happened.

                // The lock clears when the first touch ends or is canceled, ready for the next swipe.
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    //Clear the lockAction if touch is ended or canceled to allow another touch
                    lockAction = false;
                }

            }

        }

        /// <summary>
        /// True only in the frame the swipe was detected, because Direction resets every Update.
        /// </summary>
        public bool IsSwiping(SwipeDirection swipeDirection)
        {
            return swipeDirection == this.Direction;
        }

    }
}
