using UnityEngine;

/// <summary>
/// The zombie: runs the current state each frame and builds the state for the id it returns.
/// Ids: 0 idle, 1 action, 2 dance, 3 joke, 4 listening, 5 money, 6 sleep, 7 chest game, 8 talking,
/// 12 itch, 14 left slap, 15 right slap.
/// </summary>
public class Zombie : MonoBehaviour
{
	public static Zombie Instance;
	public Animator animator;
	public float time;
	public AnimatorStateInfo currentBaseState;
	public GameObject model;
	public GameObject[] Tools;
	public GameObject PlayButton;
	public GameObject StopButton;

	private BasicState state;

	void Awake()
	{
		Instance = this;
	}

	void OnEnable()
	{
		VoiceRecorderAndroidManager.OnStartRecordingVoiceEvent += OnStartRecordingVoice;
		VoiceRecorderAndroidManager.OnStopRecordingVoiceEvent += OnStopRecordingVoice;
		VoiceRecorderAndroidManager.OnVoiceSavedEvent += OnVoiceSaved;
	}

	void OnDisable()
	{
		VoiceRecorderAndroidManager.OnStartRecordingVoiceEvent -= OnStartRecordingVoice;
		VoiceRecorderAndroidManager.OnStopRecordingVoiceEvent -= OnStopRecordingVoice;
		VoiceRecorderAndroidManager.OnVoiceSavedEvent -= OnVoiceSaved;
	}

	void Start()
	{
		state = new StateIdle(this, 0);
	}

	void Update()
	{
		currentBaseState = animator.GetCurrentAnimatorStateInfo(0);
		int next = state.Update();
		if (next != state.id)
		{
			SetState(next);
		}
	}

	public void SetState(int id)
	{
		Debug.Log("Zombie state " + id);
		switch (id)
		{
			case 0: state = new StateIdle(this, id); break;
			case 1: state = new StateAction(this, id); break;
			case 2: state = new StateDance(this, id); break;
			case 3: state = new StateJoke(this, id); break;
			case 4: state = new StateListening(this, id); break;
			case 5: state = new StateMoney(this, id); break;
			case 6: state = new StateSleep(this, id); break;
			case 7: state = new StateSunduk(this, id); break;
			case 8: state = new StateTalking(this, id); break;
			case 12: state = new StateItch(this, id); break;
			case 14: state = new StateSlapLeft(this, id); break;
			case 15: state = new StateSlapRight(this, id); break;
		}
	}

	/// <summary>
	/// Animation events send their action here; the current state handles it.
	/// </summary>
	public void DoAction(string action)
	{
		state.DoAction(action);
	}

	private void OnStartRecordingVoice()
	{
		SetState(4);
	}

	private void OnStopRecordingVoice()
	{
		animator.SetBool("listening", false);
	}

	/// <summary>
	/// The recorded voice is played back at a raised pitch while the zombie talks.
	/// </summary>
	private void OnVoiceSaved(string file)
	{
		StartCoroutine(VoiceRecorderAndroid.loadAudioFileAtPath(file, error => Debug.LogError(error), clip =>
		{
			MusicController.Instance.Source.clip = clip;
			MusicController.Instance.Source.loop = false;
			MusicController.Instance.Source.pitch = 1.5f;
			MusicController.Instance.Source.Play();
			SetState(8);
		}));
	}
}
