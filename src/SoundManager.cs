using UnityEngine;

public class SoundManager : MonoBehaviour {

	[SerializeField]
	private AudioClip music;

	// Use this for initialization
	public void Start () {
	
	}

	// Update is called once per frame
	public void Update () {
	
	}

	/// <summary>
	/// Needs an AudioSource on this object; calling again restarts the clip from the beginning.
	/// </summary>
	public void PlayMusic(){
		this.audio.clip = music;
		this.audio.loop = true;
		this.audio.Play();
	}
}
