using MoreMountains.Tools;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// A player character class that handles animations, lane changing and death on collision for a lane runner 
	/// </summary>
	public class LaneRunner : PlayableCharacter
	{

        public GameObject Explosion;
		
		[Space(10)]
		[Header("Lanes")]

		/// the width between lanes
		public float LaneWidth = 3f;
		/// the number of lanes the player can access
		public int NumberOfLanes = 3;
		/// the speed of the player when switching lanes. This is overriden every time you call ChangeLane with a specific speed.
		public float ChangingLaneSpeed=1f;
		
		protected int _currentLane;
		protected bool _isMoving = false;
        /// <summary>
        /// Set only by the trigger callbacks below, and read before a jump or a duck.
        /// </summary>
        bool IsGrounded = true;
		
		protected override void Awake()
		{
			// we perform the base Awake() stuff
			Initialize();
			// we make sure we're in the middle lane
			_currentLane = NumberOfLanes/2;
			// Lanes are numbered 1 to NumberOfLanes. With 3 lanes, 3/2 gives 1 and this bump gives
			// lane 2, the middle one. With 4 lanes it stays at 2, left of centre.
			if (NumberOfLanes % 2 == 1)
			{
				_currentLane ++;
			}
		}

		// Update is called once per frame
		protected override void Update () 
		{
			// every frame we update our animator
			UpdateAnimator();
			// we check if we're dead
			CheckDeathConditions();
		}

		/// <summary>
		/// Called on jump button down, the character jumps if it's on the ground
		/// </summary>

		public override void UpStart()
		{
            // Jumps only while grounded. The sound below plays on every press, grounded or not.
            if (IsGrounded)
            {
                StopCoroutine("GetDown");
                // VelocityChange adds 20 units/s upward whatever the rigidbody's mass.
                GetComponent<Rigidbody>().AddForce(Vector3.up * 20, ForceMode.VelocityChange);
                Debug.Log("force up added");
            }
            AudioManagerController.GetAudioManagerInstance().PlaySpeedBoost();
		}

		/// <summary>
		/// Defines what happens when you hit the down button
		/// </summary>
		public override void DownStart()
		{
            // Ducking is ignored while a lane change is running.
            if (_isMoving)
                {
				return;
			}
            if (IsGrounded)
            {
                StartCoroutine(GetDown(0.5f));
            }
        }

        protected IEnumerator GetDown(float movementDuration)
        {
            // Halves the Y scale for the duck, then restores a fixed 0.02 on every axis, which
            // overwrites any other scale.
            transform.localScale = new Vector3(0.02f, 0.01f, 0.02f);
            yield return new WaitForSeconds(movementDuration);
            transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
        }

		/// <summary>
		/// Defines what happens when you hit the left button
		/// </summary>
		public override void LeftStart()
		{
			// Left is refused at lane 1 or mid-move, so only one MoveTo runs at a time.
			if ((_currentLane<=1) || (_isMoving == true))
			{
				return;
			}

			// Left moves along +Z and right along -Z. The lane index changes as the move starts,
			// not when it ends.
			StartCoroutine(MoveTo(transform.position + Vector3.forward * LaneWidth, ChangingLaneSpeed));
			_currentLane--;
		}

		/// <summary>
		/// Defines what happens when you hit the right button
		/// </summary>
		public override void RightStart()
		{
			if ((_currentLane==NumberOfLanes) || (_isMoving==true))
			{
				return;
			}

			StartCoroutine(MoveTo(transform.position - Vector3.forward * LaneWidth, ChangingLaneSpeed));
			_currentLane++;
		}

		/// <summary>
		/// Moves the character to the required position
		/// </summary>
		/// <returns>The to.</returns>
		/// <param name="destination">Destination.</param>
		/// <param name="movementDuration">Movement duration.</param>

		protected IEnumerator MoveTo(Vector3 destination, float movementDuration)
		{
			// movementDuration is in seconds, so a larger ChangingLaneSpeed means a slower change.
			// With LaneWidth 3 and duration 1, the character is 1.5 units across after 0.5 s.
			float elapsedTime = 0f;
			Vector3 initialPosition = transform.position;

			_isMoving=true;
			float sqrRemainingDistance = (transform.position - destination).sqrMagnitude;
			// Lerp clamps t at 1, so once elapsed time reaches the duration the position lands
			// exactly on the destination and the loop ends.
			while (sqrRemainingDistance > float.Epsilon)
			{
				elapsedTime += Time.deltaTime;
				transform.position = Vector3.Lerp(initialPosition, destination, elapsedTime / movementDuration);
				sqrRemainingDistance = (transform.position - destination).sqrMagnitude;
				yield return null;
			}
			_isMoving=false;

		}

        /// <summary>
        /// Kills the player, adds explosions, and make audio sounds
        /// </summary>
        public override void Die()
        {
            // The explosion is optional and is placed before the character is destroyed.
            if (Explosion != null)
            {
                GameObject instance = Instantiate(Explosion);
                instance.transform.position = transform.position;
            }
            AudioManagerController.GetAudioManagerInstance().PlayDie();
            Destroy(gameObject);
        }

        protected override void OnTriggerExit(Collider coll)
        {

            // Only leaving a "Ground" trigger clears the flag, as only entering one sets it.
            if (coll.CompareTag("Ground"))
            {
                IsGrounded = false;
            }
        }

        protected override void OnTriggerEnter(Collider coll)
        {
            //we hit the ground
            if (coll.CompareTag("Ground"))
            {
                IsGrounded = true;
            }
        }
    }
}
