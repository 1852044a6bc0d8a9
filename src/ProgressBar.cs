/*
 * Drives a masked fill image from a value held between a minimum and a maximum. Because the script
 * also runs in edit mode, the bar redraws every frame in the editor as well as in play.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
	[SerializeField]
	private int maximum;
	[SerializeField]
	private int minimum;
	[SerializeField]
	private int minimumOffset;
	[SerializeField]
	private float current;
	[SerializeField]
	private Image mask;
	[SerializeField]
	private Image fill;
	[SerializeField]
	private Color color;

	private void Update()
	{
		UpdateProgressBar();
	}

	public void UpdateProgressBar()
	{
		// With a minimum of 0, a maximum of 100, a current value of 50 and a minimumOffset of 0,
		// the fill is 50/100 = 0.5. The minimumOffset adds a fixed amount to the current offset
		// before dividing.
		float currentOffset = current - minimum;
		float maximumOffset = maximum - minimum;
		float fillAmount = (currentOffset + minimumOffset) / maximumOffset;
		mask.fillAmount = fillAmount;
		fill.color = color;    
	}

	public void UpdateCurrentFillValue(float value)
	{
		current = value;
	}

	public void ResetFillValue()
	{
		// Resetting sets the value to the maximum, which gives a full bar, not an empty one.
		current = maximum;
	}

	public int GetMaximumColorFill()
	{
		return maximum;
	}

	public float GetCurrentFillAmount()
	{
		return current;
	}

	public void ChangeFillColor(Color color)
	{
		this.color = color;
	}

	public void SetMaximumFillValue(int maximumValue)
	{
		maximum = maximumValue;
	}
}
