// Stand-in for the runner engine under MoreMountains.Tools and MoreMountains.InfiniteRunnerEngine: only what
// the game's scripts call, written from those calls, on the Unity stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MoreMountains.Tools
{
    /// <summary>
    /// Instance is the live instance set in Awake, else one found in the scene, else null.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        /// <summary>
        /// The engine's own singleton adds a new object carrying T when none is found; this one
        /// returns null then.
        /// </summary>
        public static T Instance => _instance != null ? _instance : (_instance = FindObjectOfType<T>());

        protected virtual void Awake()
        {
            _instance = this as T;
        }
    }

    /// <summary>
    /// A singleton kept across scene loads; a later copy destroys itself.
    /// </summary>
    public class PersistentSingleton<T> : Singleton<T> where T : Component
    {
        protected override void Awake()
        {
            if (_instance != null && _instance != this)
            {
                Destroy(gameObject);
                return;
            }
            _instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }

    public static class MMEventManager
    {
        public static event Action<string> EventTriggered;

        public static void TriggerEvent(string eventName) => EventTriggered?.Invoke(eventName);
    }
}

namespace MoreMountains.InfiniteRunnerEngine
{
    public class GameManager : Singleton<GameManager>
    {
        public enum GameStatus { BeforeGameStart, GameInProgress, GameOver, LifeLost }

        protected float _pointsPerSecond;

        public float Points { get; protected set; }
        public int CurrentLives { get; protected set; }
        public GameStatus Status { get; protected set; }

        public void AddPoints(float pointsToAdd) => Points += pointsToAdd;
        public void SetPointsPerSecond(float newPointsPerSecond) => _pointsPerSecond = newPointsPerSecond;
        public void SetLives(int lives) => CurrentLives = lives;
        public void SetStatus(GameStatus newStatus) => Status = newStatus;

        protected virtual void Update()
        {
            if (Status == GameStatus.GameInProgress)
            {
                Points += _pointsPerSecond * Time.deltaTime;
            }
        }
    }

    public class GUIManager : Singleton<GUIManager>
    {
        public GameObject GameOverScreen;
        public GameObject Fader;
        public GameObject PopUp;

        public void SetGameOverScreen(bool state) => GameOverScreen.SetActive(state);
        // Nothing is drawn, so the fader is shown or hidden at once.
        public void FaderOn(bool state, float duration) => Fader.SetActive(state);
        public void PopUpText() => PopUp.SetActive(true);
    }

    /// <summary>
    /// Hands the buttons' presses to the level's characters while the game is in progress.
    /// </summary>
    public class InputManager : Singleton<InputManager>
    {
        public void LeftButtonDown() => ToCharacters(character => character.LeftStart());
        public void RightButtonDown() => ToCharacters(character => character.RightStart());
        public void UpButtonDown() => ToCharacters(character => character.UpStart());
        public void DownButtonDown() => ToCharacters(character => character.DownStart());

        void ToCharacters(Action<PlayableCharacter> action)
        {
            if (GameManager.Instance.Status != GameManager.GameStatus.GameInProgress)
            {
                return;
            }
            foreach (PlayableCharacter character in LevelManager.Instance.CurrentPlayableCharacters)
            {
                if (character != null)
                {
                    action(character);
                }
            }
        }
    }

    public class LevelManager : Singleton<LevelManager>
    {
        public List<PlayableCharacter> PlayableCharacters = new List<PlayableCharacter>();
        public List<PlayableCharacter> CurrentPlayableCharacters = new List<PlayableCharacter>();
        public Vector3 StartingPosition;
        public float InitialSpeed;
        public float Speed;
        public float DistanceTraveled;
        public float IntroFadeDuration;
        public float PointsPerSecond;
        /// a character below this height dies
        public float LowerBound = -20;
        public GameObject LifeLostExplosion;
        public int CookiesCollected;

        protected float _savedPoints;
        protected DateTime _started;

        protected virtual void Start() => ResetLevel();

        protected virtual void InstantiateCharacters()
        {
            foreach (PlayableCharacter character in PlayableCharacters)
            {
                CurrentPlayableCharacters.Add(Instantiate(character, StartingPosition, Quaternion.identity));
            }
        }

        // Touch is the only control scheme, read by InputMobileController.
        protected virtual void ManageControlScheme() { }

        public virtual void LevelStart() => GameManager.Instance.SetStatus(GameManager.GameStatus.GameInProgress);

        public virtual void ResetLevel()
        {
            Speed = InitialSpeed;
            DistanceTraveled = 0;
            CurrentPlayableCharacters.ForEach(character => { if (character != null) Destroy(character.gameObject); });
            CurrentPlayableCharacters.Clear();
            InstantiateCharacters();
            GameManager.Instance.SetStatus(GameManager.GameStatus.BeforeGameStart);
        }

        /// <summary>
        /// Starts the level once the intro is over, then moves on and watches the characters.
        /// </summary>
        public virtual void Update()
        {
            if (GameManager.Instance.Status == GameManager.GameStatus.BeforeGameStart)
            {
                if (Time.timeSinceLevelLoad >= IntroFadeDuration)
                {
                    LevelStart();
                }
                return;
            }
            if (GameManager.Instance.Status == GameManager.GameStatus.GameInProgress)
            {
                DistanceTraveled += Speed * Time.deltaTime;
            }
            if (CurrentPlayableCharacters.TrueForAll(character => character == null))
            {
                AllCharactersAreDead();
            }
        }

        protected virtual void AllCharactersAreDead() => GameManager.Instance.SetStatus(GameManager.GameStatus.GameOver);

        public virtual void TemporarilyMultiplySpeed(float factor, float duration) => StartCoroutine(MultiplySpeed(factor, duration));

        IEnumerator MultiplySpeed(float factor, float duration)
        {
            Speed *= factor;
            yield return new WaitForSeconds(duration);
            Speed /= factor;
        }

        public virtual void CollectCookie() => CookiesCollected++;
    }

    public class PlayableCharacter : MonoBehaviour
    {
        // Without an animator or physics there is nothing to set up.
        protected virtual void Initialize() { }

        protected virtual void Awake() => Initialize();

        protected virtual void Update()
        {
            UpdateAnimator();
            CheckDeathConditions();
        }

        // Nothing to animate without a renderer.
        protected virtual void UpdateAnimator() { }

        protected virtual void CheckDeathConditions()
        {
            if (transform.position.y < LevelManager.Instance.LowerBound)
            {
                Die();
            }
        }

        public virtual void UpStart() { }
        public virtual void DownStart() { }
        public virtual void LeftStart() { }
        public virtual void RightStart() { }
        protected virtual void OnTriggerEnter(Collider other) { }
        protected virtual void OnTriggerExit(Collider other) { }

        public virtual void Die() => Destroy(gameObject);
    }

    public class PickableObject : MonoBehaviour
    {
        public GameObject PickEffect;
        public AudioClip PickSoundFx;

        protected virtual void OnTriggerEnter(Collider other) => TriggerEnter(other.gameObject);

        protected virtual void TriggerEnter(GameObject collidingObject)
        {
            ObjectPicked();
            gameObject.SetActive(false);
        }

        protected virtual void ObjectPicked() { }
    }

    public class SoundManager : PersistentSingleton<SoundManager> { }

    public class Map : Singleton<Map>
    {
        public virtual void GoToLevel(string levelName) => SceneManager.LoadScene(levelName);
    }
}
