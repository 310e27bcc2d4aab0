using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{ 
	/// <summary>
	/// Add this class to an object and it’ll be triggered as the player walks into it.
	/// When such an event occurs, the level manager collects a cookie and the object is deactivated.
	/// </summary>
	public class CollectObjectController : MonoBehaviour 
	{


        /// <summary>
        /// Determines if the collision is with the player
        /// </summary>
        /// <param name="other"></param>
        protected virtual void OnTriggerEnter(Collider other)
        {
            // Needs a 3D trigger collider on this object.
            TriggerEnter(other.gameObject);
        }


        /// <summary>
        /// Both checks must pass, the "Player" tag and a PlayableCharacter component. If either is
        /// missing, nothing is collected.
        /// </summary>
        protected virtual void TriggerEnter(GameObject collidingObject)
        {
            // if the colliding object doesn't have the Player tag, we do nothing and exit
            if (collidingObject.tag != "Player")
            {
                return;
            }

            //check if the collider is the player
            PlayableCharacter character = collidingObject.GetComponent<PlayableCharacter>();
            if (character == null)
            {
                return;
            }

            Singleton<LevelManager>.Instance.CollectCookie();
            // An inactive object gets no more trigger events, so one pickup counts only once.
            this.gameObject.SetActive(false);
        }

		
	}
}
