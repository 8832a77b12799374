// Stand-in for the MobileMovieTexture video plugin: playing prints the movie's path, which then plays for m_length seconds.
using UnityEngine;

public class MobileMovieTexture : MonoBehaviour
{
	public string m_path;
	public float m_length = 4f;
	float mLeft;
	bool mPlaying;

	public bool isPlaying { get { return mPlaying; } }

	public void Play()
	{
		mPlaying = true;
		mLeft = m_length;
		EngineLoop.Print("VIDEO: " + m_path);
	}

	public void Stop()
	{
		mPlaying = false;
	}

	void Update()
	{
		if (!mPlaying) return;
		mLeft -= Time.unscaledDeltaTime;
		if (mLeft <= 0f) mPlaying = false;
	}
}
