using System.Collections;
using UnityEngine;

/// <summary>
/// The zombie's speech bubble. A Debug line stands in for drawing the text.
/// </summary>
public class BubbleController : MonoBehaviour
{
	private const float SHOW_TIME = 3.0f;
	public static BubbleController Instance;

	void Awake()
	{
		Instance = this;
	}

	public void Show(string text, bool autoHide)
	{
		gameObject.SetActive(true);
		Debug.Log("Bubble: " + text);
		StopAllCoroutines();
		if (autoHide)
		{
			StartCoroutine(Hide());
		}
	}

	private IEnumerator Hide()
	{
		yield return new WaitForSeconds(SHOW_TIME);
		gameObject.SetActive(false);
	}
}
