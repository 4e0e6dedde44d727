using UnityEngine;

//http://wiki.unity3d.com/index.php?title=FramesPerSecond
public class FPSCounter : MonoBehaviour
{
	/// <summary>
	/// Average readings from fewer than 10 samples are not taken as the lowest.
	/// </summary>
	private const int MIN_SAMPLE_COUNT_FOR_LOWEST = 10; // lowest value ever seems misleading for low amounts of samples
	
	private int m_count = 0;
	private int m_frames = 0; // The FPS accumulated over the interval
	private float m_last_interval; // Set to the current time when the interval is reached
	private float m_fps; // The current FPS
	private float m_current_avg_fps; // The current average FPS since testing began
	private float m_update_interval = 0.2f; // How often we want to update the FPS estimate.
	private float m_lowest_fps = float.MaxValue; // The lowest FPS ever recorded
	
	public float FPS { get { return m_fps; } }
	public float AverageFPS { get { return m_current_avg_fps; } }
	public float LowestFPS { get { return m_lowest_fps; } }
	
	private void Update()
	{
		m_frames++;
		float time = Time.realtimeSinceStartup;
		if(time > m_last_interval + m_update_interval)
		{
			m_fps = m_frames / (time - m_last_interval);
			m_last_interval = time;
			m_frames = 0;
            // Running mean: with an average of 60 after 3 samples, a 40 fps sample makes it 60 +
            // (40 - 60) / 4 = 55.
            m_current_avg_fps += (m_fps - m_current_avg_fps) / ++m_count;
            if(m_count >= MIN_SAMPLE_COUNT_FOR_LOWEST && m_current_avg_fps < m_lowest_fps)
            {
                // Tracks the lowest running average, not the lowest single sample.
                m_lowest_fps = m_current_avg_fps;
            }
		}
	}
	
	private void Awake()
	{
		m_last_interval = Time.realtimeSinceStartup;
	}
}
