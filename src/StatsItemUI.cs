/*
 * Fills one stats row with a label, a value and an optional rank badge. Ranks 1 to 3 show a tinted
 * image, and other non-negative ranks show the number as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsItemUI : MonoBehaviour
{
	[SerializeField]
	private RectTransform rankContainer;
	
	[SerializeField]
	private Image rankImage;
	
	[SerializeField]
	private Text rankText;
	
	[SerializeField]
	private Text labelText;
	
	[SerializeField]
	private Text valueText;
	
	[Header("RankColors")]
	[SerializeField]
	private Color rankOneColor;
	
	[SerializeField]
	private Color rankTwoColor;
	
	[SerializeField]
	private Color rankThreeColor;
	
	#region Methods
	
	public void Set(string labelText, string valueText)
	{
		this.labelText.text = labelText;
		this.valueText.text = valueText;
	}
	
	public void SetColor(Color color)
	{
		labelText.color = color;
		valueText.color = color;
	}
	
	public void SetRank(int rank)
	{
		// Any negative rank hides the badge. Zero counts as shown and falls to the default case,
		// which displays "0.".
		bool shouldShowRank = rank >= 0;
		
		rankContainer.gameObject.SetActive(shouldShowRank);
		
		if(!shouldShowRank)
		{
			return;
		}
		
		// For example, rank 2 tints the image with rankTwoColor and hides the text, while rank 7
		// hides the image and shows "7.".
		switch(rank)
		{
			case 1:
			rankImage.color = rankOneColor;
			rankImage.gameObject.SetActive(true);
			rankText.gameObject.SetActive(false);
			break;
			case 2:
			rankImage.color = rankTwoColor;
			rankImage.gameObject.SetActive(true);
			rankText.gameObject.SetActive(false);
			break;
			case 3:
			rankImage.color = rankThreeColor;
			rankImage.gameObject.SetActive(true);
			rankText.gameObject.SetActive(false);
			break;
			default:
			rankText.text = rank.ToString() + ".";
			rankImage.gameObject.SetActive(false);
			rankText.gameObject.SetActive(true);
			break;
		}
	}
	#endregion
}
