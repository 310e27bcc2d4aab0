using System;
using MoreMountains.Tools;
using UnityEngine;
using System.Collections.Generic;


namespace MoreMountains.InfiniteRunnerEngine
{	
	/// <summary>
	/// A level manager class that uses the selected character and displays a random background
	/// </summary>
	public class SkyTheoryLevelManager : LevelManager 
	{	
		[Header("Backgrounds")]
		/// the possible backgrounds that should be displayed on this level
		public List<GameObject> Backgrounds;
		public bool IsTest;

        
        
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Awake()
        {
            // In test mode the base Awake and the character override are both skipped.
            if (IsTest)
            {
                return;
            }
            base.Awake();
            // we use the character picked in the menu, if there is one
            if (MasterManager.GetMasterManager() != null)
            {
                // The level's list is replaced, so only the character picked in the menu is
                // instantiated.
                PlayableCharacters = new List<PlayableCharacter> { MasterManager.GetMasterManager().getPupSelected() };
            }
        }

		/// <summary>
		/// Level and game initialization
		/// </summary>
		protected override void Start()
		{		
			// we decide on a background
			RandomizeBackground();
			// we set our current speed equal to the initial speed
			Speed = InitialSpeed;
			// we reset the distance counter
			DistanceTraveled = 0;			
			// we trigger an intro transition
			Singleton<GUIManager>.Instance.FaderOn(false,IntroFadeDuration);

			// instantiates the characters and sets them at the start position
			InstantiateCharacters();
			// we determine what kind of inputs we want for this level
			ManageControlScheme();
			// starts recording time for stats
			_savedPoints = Singleton<GameManager>.Instance.Points;
			// Time baseline for the run's stats.
			_started = DateTime.UtcNow;
			Singleton<GameManager>.Instance.SetStatus(GameManager.GameStatus.BeforeGameStart);
			// sets the points per seconds at the level's value
			Singleton<GameManager>.Instance.SetPointsPerSecond(PointsPerSecond);
			// One life, so the first death ends the run.
			Singleton<GameManager>.Instance.SetLives (1);
			// disable the character
			CurrentPlayableCharacters [0].GetComponent<Rigidbody>().isKinematic=true;
		}

		/// <summary>
		/// Chooses a background to display, and disables the others
		/// </summary>
		protected virtual void RandomizeBackground()
		{
			// With no backgrounds, the scene is left as it is.
			if (Backgrounds.Count==0)
			{
				return;
			}
			
			// Everything is hidden first, so exactly one background ends up active.
			for (int i=0 ; i<Backgrounds.Count; i++)
			{
				Backgrounds[i].SetActive(false);
			}	
			
			// Range with ints excludes the maximum. With 3 backgrounds the index is 0, 1 or 2.
			int RandomIndex = UnityEngine.Random.Range(0,Backgrounds.Count);
			Backgrounds [RandomIndex].SetActive(true);
		}

		/// <summary>
		/// Moves the characters forward while enabling their falling gravity again
		/// </summary>
		public override void LevelStart()
		{
			// Physics is re-enabled only after the base start, which undoes the kinematic lock set
			// in Start.
			base.LevelStart();
			// we enable the character's physic so that it falls
			CurrentPlayableCharacters [0].GetComponent<Rigidbody>().isKinematic=false;
		}
		
		/// <summary>
		/// Instantiates the character
		/// </summary>
		protected override void InstantiateCharacters()
		{	
			base.InstantiateCharacters();
		}	
 
		/// <summary>
		/// Resets the current level.
		/// </summary>
		public override void ResetLevel()
		{	
			base.ResetLevel();
		}

		/// <summary>
		/// Sets up the control scheme for this level.
		/// </summary>
		protected override void ManageControlScheme()
		{
			base.ManageControlScheme();
		}


		/// <summary>
		/// Every update, we run the base level update
		/// </summary>		
		public override void Update()
		{									
			// we call our base update methods
			base.Update();
		}

        protected override void AllCharactersAreDead()
        {
            // Guards against running twice once the game is over or a life is lost.
            if (Singleton<GameManager>.Instance.Status == GameManager.GameStatus.GameOver ||
                Singleton<GameManager>.Instance.Status == GameManager.GameStatus.LifeLost)
            {
                return;
            }
            if (LifeLostExplosion != null)
            {
                GameObject instance = Instantiate(LifeLostExplosion);
                // The explosion is centred on the camera's X and Y at Z 0, not on the character.
                instance.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
            }
            // Show the screen, set the status, raise the "GameOver" event, save the score, then
            // show the ad.
            Singleton<GUIManager>.Instance.SetGameOverScreen(true);

            // we tell the game we're over
            Singleton<GameManager>.Instance.SetStatus(GameManager.GameStatus.GameOver);
            MMEventManager.TriggerEvent("GameOver");
            SaveController.GetInstance().updateScoreList(Singleton<GameManager>.Instance.Points);
            AdsController.GetInstance().ShowInterstitial();
        }
    }
}
