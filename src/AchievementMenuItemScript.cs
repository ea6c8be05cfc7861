/*
 * Achievement list row that copies a completion ratio onto a meter and shows either the real
 * description and instruction, or placeholder text while a hidden achievement is unfinished.
 */
using UnityEngine;

public class AchievementMenuItemScript : MonoBehaviour
{
	public float fAchievementRatio = 0.0f;
	
	public TextMesh DescriptionTextMesh = null;
	public MenuMeterScript AchievementMeter = null;
	public TextMesh InstructionTextMesh = null;
	
	public bool hiddenUntilComplete = false;
	// Use this for initialization
	
	void Start ()
	{
		// Pushes the ratio set in the inspector to the meter at startup.
		SetAchievementRatio(fAchievementRatio);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void SetAchievementRatio(float fRatio)
	{
		fAchievementRatio = fRatio;
		AchievementMeter.fTargetRatio = fAchievementRatio;
	}
	
	public void SetText(string sDescription, string sInstruction)
	{
		// SetText reads the stored ratio, so call SetAchievementRatio before it; a ratio of 1 or
		// more reveals the real text.
		if (fAchievementRatio < 1.0f && hiddenUntilComplete)
		{
			DescriptionTextMesh.text = "Hidden Achievement";
			InstructionTextMesh.text = "Complete this achievement to reveal";
		}
		else
		{
			DescriptionTextMesh.text = sDescription;
			InstructionTextMesh.text = sInstruction;
		}
	}
}
