/*
 * Shows the level number and an experience bar whose fill is experience within the level divided
 * by the span from experience_prev to experience_next. Player experience and level events replay a
 * sprite animation. Experience changes tween the fill from the old fraction to the new one.
 */
using UnityEngine;

public class ExperienceControl : MonoBehaviour 
{
	public SpriteAnimation animation;
	public UI2DSprite progress;
	public UILabel levelText;

	private void Awake()
	{
		Player.OnPlayerExperienceChanged += OnExperienceChange;
		Player.OnPlayerLevelChanged += OnLevelChange;
		
		float expForLevel = Player.current.experience_next - Player.current.experience_prev;
		// With prev 100, next 300 and current 50, the fill is 50 / 200 = 0.25.
		SetProgress(Player.current.experience_current / expForLevel);
		
		OnLevelChange(Player.current.level);	
	}
	
	private void OnDestroy()
	{
		Player.OnPlayerExperienceChanged -= OnExperienceChange;
		Player.OnPlayerLevelChanged -= OnLevelChange;
	}
	
	private void OnExperienceChange(float oldExp, float newExp)
	{
		animation.Play();
		
		// Both old and new values are divided by the current level span, so the tween runs from
		// oldExp/span to newExp/span over 0.6 s.
		float expForLevel = Player.current.experience_next - Player.current.experience_prev;
		float oldPerc = oldExp / expForLevel;
		float newPerc = newExp / expForLevel;
		
		TweenValue tw = TweenValue.Begin(gameObject, 0.6f, oldPerc, newPerc);
		tw.OnValueChange = SetProgress;
	}

	private void OnLevelChange(int newLevel)
	{
		animation.Play();	
		levelText.text = newLevel.ToString();
	}
	
	// Use this for initialization
	private void Start () 
	{
	
	}
	
	// Update is called once per frame
	private void Update () 
	{
	
	}
	
	private void SetProgress(float value)
	{
		progress.fillAmount = value;		
	}
}
