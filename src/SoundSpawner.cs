/// <summary>
/// Plays the sound effects and the music by resource path ("Sound/..."). Nothing is heard in this
/// build: there is no audio, so it keeps no sound and each call ends at once.
/// </summary>
public static class SoundSpawner
{
	public static void	PlaySound(string path, bool loop)
	{
	}

	//! Changes the music playing on channel id to the clip at path.
	public static void	FadeToSound(int id, string path)
	{
	}

	public static void	StopSound(int id)
	{
	}
}
