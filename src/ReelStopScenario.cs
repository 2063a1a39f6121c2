/// <summary>
/// How one reel stops after a spin. Built for each reel from the current spin mode;
/// MessageSpinResult changes it for anticipation and SlotGame marks a stop-button stop.
/// </summary>
public class ReelStopScenario {

	public bool byStopButton = false;
	public bool anticipationActive = false;
	public bool canUseStopSingleSound = true;
	public float spinStopDelay;
	// Extra spinning time and speed before the stop; anticipation sets them.
	public float addTimeRotation = 0f;
	public float reelSpeed = 0f;
	public int[] activateSymbols = new int[0];

	float m_bounceDuration;
	float m_bounceImpositionPxl;
	float m_bounceStopDuration;
	float m_bounceStopImpositionPxl;

	public ReelStopScenario(int reel_id) {
		SpinMode mode = SlotGame.CurrentSpinMode;
		spinStopDelay = mode.spinStopDelay[reel_id];
		m_bounceDuration = mode.bounceDuration;
		m_bounceImpositionPxl = mode.bounceImpositionPxl;
		m_bounceStopDuration = mode.bounceStopDuration;
		m_bounceStopImpositionPxl = mode.bounceStopImpositionPxl;
	}

	/// <summary>
	/// A reel stopped by the stop button bounces with the mode's stop values.
	/// </summary>
	public float bounceDuration {
		get { return byStopButton ? m_bounceStopDuration : m_bounceDuration; }
	}

	public float bounceImpositionPxl {
		get { return byStopButton ? m_bounceStopImpositionPxl : m_bounceImpositionPxl; }
	}

	/// <summary>
	/// Sets the bounce for both kinds of stop.
	/// </summary>
	public void SetBounceDuration(float duration) {
		m_bounceDuration = duration;
		m_bounceStopDuration = duration;
	}

	public void SetBounceImpositionPxl(float pxl) {
		m_bounceImpositionPxl = pxl;
		m_bounceStopImpositionPxl = pxl;
	}
}
