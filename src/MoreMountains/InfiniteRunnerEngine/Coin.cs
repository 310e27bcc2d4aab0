using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{	
	/// <summary>
	/// This class defines current coin which adds points when taken by the player
	/// </summary>
	public class Coin : PickableObject
	{
		/// <summary>
		/// Private and not serialized, so the Inspector cannot change it, and every coin adds 5
		/// points.
		/// </summary>
		private int PointsToAdd = 5;

		/// <summary>
		/// Triggered when the coin gets picked
		/// </summary>
		protected override void ObjectPicked()
		{
			GameManager.Instance.AddPoints(PointsToAdd);
			GUIManager.Instance.PopUpText();
		}

		/// <summary>
		/// Triggered when something collides with the coin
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
				AudioManagerController.GetAudioManagerInstance().PlayCoin();
			}
			
			// we add points
			ObjectPicked ();
			// Runs last, so points, popup, effect and sound come first. An inactive object gets no
			// more triggers, so each coin counts once.
			gameObject.SetActive(false);		
		}

	}
}
