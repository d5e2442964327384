// Stand-in for the Everyplay SDK (gameplay recording and sharing, not rebuilt): recording is
// supported; it keeps the recording and paused state and raises the recording events.
public static class Everyplay
{
	public delegate void RecordingStartedDelegate();
	public delegate void RecordingStoppedDelegate();
	public delegate void ReadyForRecordingDelegate(bool enabled);
	public static event RecordingStartedDelegate RecordingStarted;
	public static event RecordingStoppedDelegate RecordingStopped;
	static ReadyForRecordingDelegate readyForRecording;
	/// <summary>Recording is ready on this machine: a new handler hears so at once.</summary>
	public static event ReadyForRecordingDelegate ReadyForRecording
	{
		add { readyForRecording += value; value(true); }
		remove { readyForRecording -= value; }
	}

	static bool recording, paused;
	/// <summary>How often the sharing view was opened.</summary>
	public static int SharingModalShown { get; private set; }
	static Everyplay() { UnityEngine.Host.Resetting += () => { recording = paused = false; SharingModalShown = 0; RecordingStarted = null; RecordingStopped = null; readyForRecording = null; }; }

	public static bool IsSupported() { return true; }
	public static bool IsRecordingSupported() { return true; }
	public static bool IsRecording() { return recording; }
	public static bool IsPaused() { return paused; }
	public static void StartRecording()
	{
		if (recording) return;
		recording = true; paused = false;
		RecordingStarted?.Invoke();
	}
	public static void StopRecording()
	{
		if (!recording && !paused) return;
		recording = paused = false;
		RecordingStopped?.Invoke();
	}
	public static void PauseRecording() { if (recording) { recording = false; paused = true; } }
	public static void ResumeRecording() { if (paused) { paused = false; recording = true; } }
	public static void ShowSharingModal() { SharingModalShown++; }
}
