using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine {
	/// <summary>
	/// This class defines a speed Bonus, which will temporarily increase the speed of the player 
	/// </summary>
	public class SpeedBonus : PickableObject {

        /// <summary>
        /// These are private like EffectDuration, so every bonus passes the same fixed 1.2 and 3
        /// seconds to TemporarilyMultiplySpeed.
        /// </summary>
        private float SpeedFactor = 1.2f;
        private float EffectDuration = 3f;

        /// <summary>
        /// Triggered when the speed Bonus gets picked
        /// </summary>
        protected override void ObjectPicked ()
		{
			// With no LevelManager the speed stays unchanged, but TriggerEnter still deactivates
			// the bonus, so it is used up anyway.
			if (LevelManager.Instance==null)
			{
				return;
			}
			LevelManager.Instance.TemporarilyMultiplySpeed(SpeedFactor, EffectDuration);
			Debug.Log(SpeedFactor);
			Debug.Log(EffectDuration);
		}

		/// <summary>
		/// Triggered when something collides with the speed Bonus
		/// </summary>
		/// <param name="collidingObject">Colliding object.</param>
		protected override void TriggerEnter(GameObject collidingObject)
		{
			// if the object is not the player, we do nothing and exit
			if (collidingObject.GetComponent<PlayableCharacter>()==null)
			{
				return;
			}
				
			// we instantiate the particle system
			if (PickEffect != null)
			{
				Instantiate(PickEffect, transform.position, transform.rotation);
			}
			
			// we play a sound			
			if ((PersistentSingleton<SoundManager>.Instance != null) && (PickSoundFx != null))
			{
                AudioManagerController.GetAudioManagerInstance().PlaySpeedBoost();
			}
			
			// we use it
			ObjectPicked();
			
			gameObject.SetActive(false);
		}



	}
}
